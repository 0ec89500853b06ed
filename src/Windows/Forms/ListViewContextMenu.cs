/*
 * Attaches a context menu strip to a list view with two inspect commands, one item per View value
 * that switches the display mode, and a Show Groups toggle; every command acts on the list view
 * given at construction.
 */
using System;
using System.Windows.Forms;
using Peltaro.Cistalk;

namespace Peltaro.Windows.Forms
{
    /// <summary>
    /// A ContextMenu which relates to a ListView
    /// </summary>
    public class ListViewContextMenu
    {
        public ListViewContextMenu(ListView aListView)
        {
            myListView = aListView;

            myContextMenu = new ContextMenuStrip();
            myListView.ContextMenuStrip = myContextMenu;

            myContextMenu.Items.Add(new ToolStripMenuItem("Inspect It", null, InspectIt));
            myContextMenu.Items.Add(new ToolStripMenuItem("Inspect Item", null, InspectItem));
            myContextMenu.Items.Add("-");

            foreach (View viewMode in System.Enum.GetValues(typeof(View)))
            {
                ToolStripMenuItem viewMenuItem = new ToolStripMenuItem(viewMode.ToString());
                viewMenuItem.Click += new EventHandler(ViewMode_Click);
                // The Tag carries the View value that ViewMode_Click reads back and casts.
                viewMenuItem.Tag = viewMode;
                myContextMenu.Items.Add(viewMenuItem);
            }

            myContextMenu.Items.Add("-");
            // The check mark starts from the list view's current setting; CheckOnClick is not set,
            // so ShowGroups flips the mark by hand and copies it to the list view.
            myContextMenu.Items.Add(new ToolStripMenuItem("Show Groups", null, ShowGroups) { Checked = myListView.ShowGroups });
        }

        /// <summary>
        /// Inspects the focused item's Tag, while InspectItem inspects the ListViewItem itself;
        /// both use the focused item, not the selection, and do nothing without one.
        /// </summary>
        private void InspectIt( Object sender, EventArgs e )
        {
            if (myListView.FocusedItem != null)
                CistalkSystem.InspectIt(myListView.FocusedItem.Tag);
        }

        private void InspectItem( Object sender, EventArgs e )
        {
            if (myListView.FocusedItem != null)
                CistalkSystem.InspectIt(myListView.FocusedItem);
        }

        private void ViewMode_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem senderMenuItem = (ToolStripMenuItem)sender;
            View senderView = (View)senderMenuItem.Tag;
            myListView.View = senderView;
        }

        private void ShowGroups(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            item.Checked = !item.Checked;
            myListView.ShowGroups = item.Checked;
        }


        private ListView myListView;
        private ContextMenuStrip myContextMenu;
    }
}
