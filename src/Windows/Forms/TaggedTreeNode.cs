/*
 * A TreeNode whose image key serves both normal and selected states, carrying a tag; its text form
 * is FullPath.
 */
using System.Windows.Forms;

namespace Peltaro.Windows.Forms
{
	public class TaggedTreeNode : TreeNode
	{
		public TaggedTreeNode()
		{
		}

		public TaggedTreeNode(string text, string key, object tag)
			: base(text)
		{
			Tag = tag;
			ImageKey = key;
			SelectedImageKey = ImageKey;
		}

		public override string ToString()
		{
			return FullPath;
		}
	}
}
