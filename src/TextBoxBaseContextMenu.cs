/*
 * Gives one text box a context menu of edit commands. The setter hooks the menu strip onto the
 * box, and Opening enables each item to match the box's current state. Each click handler forwards
 * to the matching TextBoxBase operation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peltaro
{
    /// <summary>
    /// Summary description for TextBoxBaseContextMenu.
    /// </summary>
    public partial class TextBoxBaseContextMenu : Component
    {
        TextBoxBase myTextBoxBase;

        public TextBoxBaseContextMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose it together with the rest.
        /// </summary>
        public TextBoxBaseContextMenu(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        public TextBoxBase TextBoxBase
        {
            set
            {
                // Null is ignored, and a box that already has a strip is refused with an
                // information message and keeps its own menu.
                if (null == value)
                    return;
                if (value.ContextMenuStrip != null)
                {
                    Log.Information("can't yet merge contextmenus...");
                    return;
                }
                myTextBoxBase = value;
                myTextBoxBase.ContextMenuStrip = myMenuStrip;
                // Mono's built-in menu would be shown before the strip; on .NET it is null already.
                myTextBoxBase.ContextMenu = null;
                myMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(myMenuStrip_Opening);
            }

            get
            {
                return myTextBoxBase;
            }
        }

        /// <summary>
        /// Runs before each showing. Cut, Copy and Delete need a non-empty selection, Paste needs
        /// text on the clipboard, Undo follows CanUndo, and the WordWrap check mirrors the box.
        /// </summary>
        private void myMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool bClipboardContainsText = Clipboard.ContainsText();
            bool bTextSelected = 0 != myTextBoxBase.SelectionLength;

            Undo.Enabled = myTextBoxBase.CanUndo;
            Cut.Enabled = bTextSelected;
            Copy.Enabled = bTextSelected;
            Paste.Enabled = bClipboardContainsText;
            Delete.Enabled = bTextSelected;
            WordWrap.Checked = myTextBoxBase.WordWrap;
        }

        private void Undo_Click(object sender, System.EventArgs e)
        {
            myTextBoxBase.Undo();
        }

        private void Cut_Click(object sender, System.EventArgs e)
        {
            myTextBoxBase.Cut();
        }

        private void Copy_Click(object sender, System.EventArgs e)
        {
            myTextBoxBase.Copy();
        }

        private void Paste_Click(object sender, System.EventArgs e)
        {
            myTextBoxBase.Paste();
        }

        private void Delete_Click(object sender, System.EventArgs e)
        {
            // Replacing the selection with an empty string removes it without touching the
            // clipboard.
            myTextBoxBase.SelectedText = string.Empty;
        }

        private void SelectAll_Click(object sender, System.EventArgs e)
        {
            myTextBoxBase.SelectAll();
        }

        private void WordWrap_Click(object sender, System.EventArgs e)
        {
            // CheckOnClick has already toggled Checked before Click is raised, so the new state is
            // what gets copied to the box.
            myTextBoxBase.WordWrap = WordWrap.Checked;
        }
    }
}
