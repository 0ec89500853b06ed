/*
 * The kinds of dragged data: one or several files or folders.
 */
namespace Peltaro.Windows.Forms
{
	public enum DragDropData
	{
		File,
		Folder,
		Files,
		Folders,
	}
}
