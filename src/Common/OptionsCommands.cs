/*
 * Options page listing every command from Commands.Items in a sorted list with a gear icon,
 * rebuilt whenever CommandsAdded fires. Double-clicking runs the command stored in the item's tag.
 * The buttons copy the command names to the clipboard or open an inspector on the command
 * collection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peltaro.Cmd;
using Peltaro.Cistalk;
using Peltaro.Windows.Forms;

namespace Peltaro.Common
{
    internal partial class OptionsCommands : UserControl
    {

        /// <summary>
        /// Listens to the static Commands.CommandsAdded event, so the static list holds a reference
        /// to this page until Dispose unsubscribes it.
        /// </summary>
        internal OptionsCommands()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            new Peltaro.Windows.Forms.ListViewContextMenu(cCommandsListView);
            Commands.CommandsAdded += new EventHandler(Commands_CommandsAdded);
            // Calling the handler directly fills the list once, since commands added before
            // subscribing raised no event for this page.
            Commands_CommandsAdded(null, null);
        }

        private void Commands_CommandsAdded(object sender, EventArgs e)
        {
            FillCommandListView();
        }


        private void FillCommandListView()
        {
            cCommandsListView.BeginUpdate();
            // Clearing first keeps the list from doubling on each refill; BeginUpdate holds off
            // redraws until EndUpdate.
            cCommandsListView.Items.Clear();

            ListViewItem commandListViewItem;

            foreach (Command c in Peltaro.Cmd.Commands.Items)
            {
                commandListViewItem = new TaggedListViewItem(c.Name, "gear_run", c);
                this.cCommandsListView.Items.Add(commandListViewItem);
            }
            cCommandsListView.EndUpdate();
        }

        private void cCommandsListView_DoubleClick(object sender, EventArgs e)
        {
            Command command = cCommandsListView.SelectedItems[0].Tag as Command;
            command.Execute();
        }


        private void cCopyCommands_Click(object sender, EventArgs e)
        {
            string[] list = Commands.GetCommandList();
            // One command per line, joined with CRLF; the status line reports how many were
            // copied.
            Clipboard.SetText(string.Join("\r\n", list));
            Log.Status(list.Length, "commands copied");
        }


        private void cInspectCommands_Click(object sender, EventArgs e)
        {
            CistalkSystem.InspectIt(Commands.Items);
        }



    }
}
