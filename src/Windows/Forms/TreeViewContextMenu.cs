/*
 * Gives a tree view a context menu that is rebuilt on every popup. It offers commands for the node
 * last right-clicked, whole-tree expand and collapse, and one Level item per depth of the tree.
 * Right clicks record clickedNode. Popup walks the tree to find its depth and the clicked node's
 * depth, which decide the Level items and which one is checked, and choosing a Level item walks
 * the tree again to expand down to that depth. Both walks share the level and deepestLevel fields,
 * so they must not interleave.
 */
using System;
using System.Windows.Forms;
using Peltaro.Cistalk;

namespace Peltaro.Windows.Forms
{
    /// <summary>
    /// A ContextMenu which relates to a TreeView
    /// </summary>
    public class TreeViewContextMenu
    {
        /// <summary>
        /// level is the recursion depth, with root nodes at 0. deepestLevel holds the number of
        /// levels after Popup but the chosen target depth after ExpandToLevel. currentLevel is the
        /// clicked node's depth and keeps its old value when that node is not found.
        /// </summary>
        private int level, deepestLevel, currentLevel;
        private TreeView treeView;
        private ContextMenu contextMenu;
        private System.Windows.Forms.TreeNode clickedNode;

        public TreeViewContextMenu(TreeView aTreeView)
        {
            treeView = aTreeView;

            contextMenu = new ContextMenu();
            contextMenu.Popup += new EventHandler(ContextMenuPopup);
            treeView.ContextMenu = contextMenu;
            treeView.MouseClick += new MouseEventHandler(TreeViewMouseClick);
        }

        private void TreeViewMouseClick(object sender, MouseEventArgs e)
        {
            // Only right clicks update clickedNode, and every node action below works on it rather
            // than on the selection. GetNodeAt returns null over empty space, and before any right
            // click it is null too: the node actions then do nothing.
            if (MouseButtons.Right == e.Button)
            {
                clickedNode = treeView.GetNodeAt(e.Location);
            }
        }

        private void ContextMenuPopup(object sender, EventArgs e)
        {
            // Clearing and re-adding the items on each popup keeps the Level entries in step with
            // the tree's current depth.
            contextMenu.MenuItems.Clear();
            contextMenu.MenuItems.Add(new MenuItem("Do It", new EventHandler(DoIt)));
            contextMenu.MenuItems.Add(new MenuItem("Inspect It", new EventHandler(InspectIt)));
            contextMenu.MenuItems.Add(new MenuItem("Inspect Node", new EventHandler(InspectNode)));
            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add(new MenuItem("Expand All", new EventHandler(ExpandAll)));
            contextMenu.MenuItems.Add(new MenuItem("Collapse All", new EventHandler(CollapseAll)));
            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add(new MenuItem("Expand This", new EventHandler(ExpandThis)));
            contextMenu.MenuItems.Add(new MenuItem("Expand All of This", new EventHandler(ExpandAllOfThis)));
            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add(new MenuItem("Collapse This", new EventHandler(CollapseThis)));
            contextMenu.MenuItems.Add(new MenuItem("Collapse All But This", new EventHandler(CollapseAllButThis)));
            contextMenu.MenuItems.Add("-");

            //Get Deepest Level and CurrentLevel
            level = 0;
            deepestLevel = 0;
            foreach (TreeNode node in treeView.Nodes)
            {
                GetDeepestLevel(node);
            }

            //Add a MenuItem for each level available
            for (int index = 0; index < deepestLevel; index++)
            {
                MenuItem menuItem = new MenuItem("Level " + index.ToString(), new EventHandler(ExpandToLevel));
                menuItem.Tag = index;
                if (index == currentLevel)
                {
                    menuItem.Checked = true;
                }
                contextMenu.MenuItems.Add(menuItem);
            }

            contextMenu.MenuItems.Add("-");
            contextMenu.MenuItems.Add(new MenuItem("Delete This", new EventHandler(DeleteThis)));
        }

        /// <summary>
        /// Removes the clicked node with its subtree; BeginUpdate and EndUpdate here and in the
        /// handlers below keep the tree from repainting between steps.
        /// </summary>
        private void DeleteThis(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.BeginUpdate();
            clickedNode.Remove();
            treeView.EndUpdate();
        }

        /// <summary>
        /// Selects the clicked node and then hands its Tag to CistalkSystem; InspectIt does the
        /// same for inspection, while InspectNode passes the TreeNode itself.
        /// </summary>
        private void DoIt(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.SelectedNode = clickedNode;
            CistalkSystem.DoIt(clickedNode.Tag);
        }

        private void InspectIt(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.SelectedNode = clickedNode;
            CistalkSystem.InspectIt(clickedNode.Tag);
        }

        private void InspectNode(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.SelectedNode = clickedNode;
            CistalkSystem.InspectIt(clickedNode);
        }

        private void ExpandToLevel(object sender, EventArgs e)
        {
            // The chosen depth is stored in deepestLevel, which ExpandToLevel(TreeNode) compares
            // against; the next Popup recomputes the real depth.
            deepestLevel = (int)((MenuItem)sender).Tag;
            level = 0; //Reset level
            treeView.BeginUpdate();
            foreach (TreeNode node in treeView.Nodes)
            {
                ExpandToLevel(node);
            }
            treeView.EndUpdate();
        }

        private void ExpandAll(object sender, EventArgs e)
        {
            treeView.BeginUpdate();
            treeView.ExpandAll();
            treeView.EndUpdate();
        }

        private void CollapseAll(object sender, EventArgs e)
        {
            treeView.BeginUpdate();
            treeView.CollapseAll();
            treeView.EndUpdate();
        }

        private void ExpandThis(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.BeginUpdate();
            // Expand opens only this node; its children keep their own state.
            clickedNode.Expand();
            treeView.SelectedNode = clickedNode;
            treeView.EndUpdate();
        }

        private void CollapseThis(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.BeginUpdate();
            clickedNode.Collapse();
            treeView.SelectedNode = clickedNode;
            treeView.EndUpdate();
        }

        /// <summary>
        /// Collapses everything, expands each ancestor so the node is visible, then expands the
        /// node's whole subtree.
        /// </summary>
        private void CollapseAllButThis(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.BeginUpdate();
            treeView.CollapseAll();
            TreeNode parent = clickedNode.Parent;
            while (parent != null)
            {
                parent.Expand();
                parent = parent.Parent;
            }
            clickedNode.ExpandAll();
            treeView.SelectedNode = clickedNode;
            treeView.EndUpdate();
        }

        private void ExpandAllOfThis(object sender, EventArgs e)
        {
            if (clickedNode == null) return;
            treeView.BeginUpdate();
            clickedNode.ExpandAll();
            treeView.EndUpdate();
        }

        private void GetDeepestLevel(TreeNode node)
        {
            // Matching by reference records the clicked node's depth during the same walk that
            // finds the deepest level.
            if (node == clickedNode)
            {
                currentLevel = level;
            }
            level++;
            deepestLevel = Math.Max(deepestLevel, level);
            foreach (TreeNode childNode in node.Nodes)
            {
                GetDeepestLevel(childNode);
            }
            level--;
        }

        /// <summary>
        /// Nodes above the target depth are expanded and descended into, and nodes at the target
        /// depth are collapsed with their children left alone. Level 0 collapses every root, and
        /// Level 1 expands the roots and collapses their children.
        /// </summary>
        private void ExpandToLevel(TreeNode node)
        {
            if (level == deepestLevel)
            {
                node.Collapse();
            }
            else
            {
                level++;
                node.Expand();
                foreach (TreeNode childNode in node.Nodes)
                {
                    ExpandToLevel(childNode);
                }
                level--;
            }
        }
    }
}
