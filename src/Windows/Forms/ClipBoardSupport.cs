/*
 * Gives a tree view a two-item context menu. The first item copies the selected node's text, and
 * the second appends it to what was gathered so far. Each click puts the whole gathered text on
 * the clipboard and shows the running count in the second item's label.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Peltaro.Windows.Forms
{
    /// <summary>
    /// Provides a Copy and Collect menu to a TreeView.
    /// </summary>
    /// <example>
    /// <code>
    /// myControl = new ClipBoardSupport(myTreeView);
    /// </code>
    /// </example>
    public class ClipBoardSupport
    {
        private TreeView MyControl;
        StringBuilder clipBuilder = new StringBuilder();
        private int clipCount;

        /// <summary>
        /// See the example.
        /// </summary>
        /// <param name="treeView">The tree view to assign this object to</param>
        public ClipBoardSupport(TreeView treeView)
        {
            MyControl = treeView;
            MyControl.HandleCreated += new EventHandler(MyControl_HandleCreated);
        }

        /// <summary>
        /// The menu is built once, on the first handle creation after construction, so the tree
        /// view's handle must not exist yet; the handler removes itself so a recreated handle does
        /// not rebuild the menu.
        /// </summary>
        void MyControl_HandleCreated(object sender, EventArgs e)
        {
            MyControl.HandleCreated -= MyControl_HandleCreated;
            MyControl.ContextMenu = new ContextMenu(
                new MenuItem[] 
                {
                    new MenuItem("Kopieren", CopyClick), 
                    new MenuItem("Sammeln", CollectClick) 
                } 
                );
        }

        private void CopyClick(object sender, EventArgs e)
        {
            // Copying resets the buffer and the count and then collects; with no selected node
            // only the reset happens, and the clipboard and label stay as they were.
            clipBuilder.Length = 0;
            clipCount = 0;
            CollectClick(sender,e);
        }

        private void CollectClick(object sender, EventArgs e)
        {
            if (MyControl.SelectedNode == null)
                return;

            clipBuilder.Append(MyControl.SelectedNode.Text);
            clipBuilder.Append(Environment.NewLine);
            // Passing true keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(clipBuilder.ToString(), true);
            MyControl.ContextMenu.MenuItems[1].Text = "Sammeln (" + ++clipCount + ")";
        }
    }
}
