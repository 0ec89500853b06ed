/*
 * Lets a TextBox accept drops and replaces its text with the dropped data, turned into a string
 * according to a DragDropData mode. File and Folder keep only the first dropped path, while Files
 * and Folders join all paths with a separator. Folders pass through IoNames.Backslashed. Data that
 * is not a file drop falls back to a string array joined with spaces, then to plain text. Drops on
 * an instance use that instance's separator. The public static overload uses the static one, which
 * starts as Path.PathSeparator and is overwritten by every constructor call.
 */
namespace Peltaro.Windows.Forms
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Text;


	public class DragDropSupport
	{
		private TextBox _textBox;
		
		private DragDropData _expectedData;
		
		private static string _itemSeparator;

		private string _separatorOfThis;
	
		static DragDropSupport()
		{
			_itemSeparator = Path.PathSeparator.ToString();
		}
		
		public DragDropSupport(TextBox textBox, DragDropData expectedData, string itemSeparator)
		{
			// The static separator serves ExpectsFilesOrFolders; a drop uses the instance's own.
			_itemSeparator = itemSeparator;
			_separatorOfThis = itemSeparator;
			_textBox = textBox;
			_textBox.AllowDrop = true;
			_textBox.DragEnter += new DragEventHandler(TextBox_DragEnter);
			_textBox.DragDrop += new DragEventHandler(TextBox_DragDrop);
			_expectedData = expectedData;
		}

		private void TextBox_DragEnter(object sender, DragEventArgs e)
		{
			// Accepts every drag as a copy, whatever the data holds.
			e.Effect = DragDropEffects.Copy;
		}

		/// <summary>
		/// Replaces the whole text. If no data is found, the text becomes empty, because appending
		/// a null string adds nothing.
		/// </summary>
		private void TextBox_DragDrop(object sender, DragEventArgs e)
		{
			(sender as TextBox).Text = ExpectsFilesOrFolders(e.Data, _expectedData, _separatorOfThis);
		}
			
		public static string ExpectsFilesOrFolders(IDataObject dataObject, DragDropData expectedData)
		{
			return ExpectsFilesOrFolders(dataObject, expectedData, _itemSeparator);
		}

		private static string ExpectsFilesOrFolders(IDataObject dataObject, DragDropData expectedData, string itemSeparator)
		{
			// try FileSystem drag data
			string[] dragData = dataObject.GetData("FileDrop", true) as String[];

			StringBuilder	_sb = new StringBuilder();
			// Empty for the first item and set to the separator afterwards, so two files with ";"
			// give "a;b" with no leading separator.
			string			_separator = string.Empty;

			if(dragData != null && dragData.Length > 0)
			{
				for(int i = 0; i < dragData.Length; i++)
				{
					switch(expectedData)
					{
						case DragDropData.File: {
							// Later paths are still looped over but ignored.
							if(i == 0)_sb.Append(dragData[i]);
						} break;
						
						case DragDropData.Files: {
							_sb.Append(_separator);
							_sb.Append(dragData[i]);
						} break;
						
						case DragDropData.Folder: {
							if(i==0)_sb.Append(IoNames.Backslashed(dragData[i]));
						} break;
						
						case DragDropData.Folders: {
							_sb.Append(_separator);
							_sb.Append(IoNames.Backslashed(dragData[i]));
						} break;
						
						default:
							// Any DragDropData value not listed above throws on the first path.
							throw new UnexpectedException(Because.ThisShouldNeverHappen);
					}
					
					_separator = itemSeparator;
				}
			}
			else
			{	// try some alternation:
				dragData = dataObject.GetData(typeof(string[])) as string[];
				
				if( dragData != null && dragData.Length > 0 )
				{	// we got something
					// Joined with a space rather than the item separator.
					_sb.Append(string.Join(" ", dragData));
				}
				else
				{	// at last, this is text...
					_sb.Append(dataObject.GetData(typeof(string)) as string);
				}
			}
			
			return _sb.ToString();
		}
	}
}
