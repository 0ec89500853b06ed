/*
 * Replaces a tree's contents with a single root, expands every node while painting is suspended,
 * then selects the root after updating ends.
 */
using System.Windows.Forms;

namespace Peltaro.Windows.Forms
{
    public class TreeViewSupport
    {
        public static void FillExpandSelect(TreeView treeView, TreeNode rootNode) {
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            treeView.Nodes.Add(rootNode);
            treeView.ExpandAll();
            treeView.EndUpdate();
            treeView.SelectedNode = rootNode;
        }

    }
}
