/*
 * Provides an exception that carries a Because reason as text, and a dialog that reports fatal
 * errors. Show asks, in German, whether to put the error details on the clipboard. A static
 * counter makes the first report replace the clipboard contents and later reports append to them.
 */
using System;
using System.Windows.Forms;

namespace Peltaro
{
	public class UnexpectedException : Exception
	{
		string _why;
		private UnexpectedException()
		{
		}

		public UnexpectedException(Because because)
		{
			// For example, Because.NotImplemented gives the text "NotImplemented".
			_why = because.ToString();
		}

		public UnexpectedException(Because because, string someExtraInfo)
		{
			_why = because.ToString();
		}

		public string Why
		{
			get { return _why; }
			set { _why = value; }
		}
	}

	public class Unexpected
	{
		static int _countOfUnexpectedExceptions = 0;

		public static void Show(Exception ex)
		{
			// Counts every call, whatever the answer, so only the first call asks to copy and
			// later calls ask to append.
			_countOfUnexpectedExceptions++;
			string dialog = 1 == _countOfUnexpectedExceptions
				? "Ausführliche Fehlerbeschreibung in die Zwischenablage kopieren?"
				: "Ausführliche Fehlerbeschreibung an die Zwischenablage anhängen?";
			string message = string.Format
				(
				"FATALER FEHLER: {0}\n" +
				"\n" +
				"Bitte nicht erschrecken, wenn sich {1} nach Verschwinden\n" +
				"dieses Fensters verabschiedet. Sorry.\n" +
				"\n" +
				"ACHTUNG: Diese Fehlermeldung landet nicht im Log.\n" +
				"\n" +
				"Wenn Sie uns helfen möchten, {1} noch fehlerresistenter\n" +
				"zu machen, setzen Sie sich bitte mit unserem Support in Verbindung.\n" +
				"\n" +
				"Übernehmen Sie dazu die Fehlermeldung in die Zwischenablage\n" +
				"und fügen sie diese dann in die Mail an unseren Support ein.\n" +
				"Bitte schicken Sie auch das letzte Logfile mit.\n" +
				"\n" +
				"{2}",
					ex.Message,
					Application.ProductName,
					dialog);
			DialogResult dr = MessageBox.Show(
				message,
				Application.ProductName,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Exclamation);
			// Any answer other than Yes leaves the clipboard untouched.
			if (DialogResult.Yes != dr)
				return;
			DateTime now = DateTime.Now;
			string newText = string.Format(
				"Fatal Error in {0} ({1})" +
				Environment.NewLine +
				"{2}, {3}" +
				Environment.NewLine +
				"{4}" +
				Environment.NewLine,
				Application.ProductName,
				Application.ProductVersion,
				now.ToLongDateString(),
				now.ToLongTimeString(),
				ex.ToString());
			if (1 == _countOfUnexpectedExceptions)
			{
				// Passing true keeps the text on the clipboard after the application exits.
				Clipboard.SetDataObject(newText, true);
			}
			else
			{
				string oldText = "";
				try
				{
					// A failing read leaves oldText empty, and a null result concatenates as
					// empty.
					oldText = (string)Clipboard.GetDataObject().GetData(typeof(string));
				}
				catch { }
				// Two line breaks separate the earlier reports from the new one.
				Clipboard.SetDataObject(oldText + Environment.NewLine + Environment.NewLine + newText, true);
			}
		}
	}
}
