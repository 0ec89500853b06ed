using System;
using System.Windows.Forms;

namespace Peltaro.Windows.Forms
{
	/// <summary>
	/// Raises SelectionChangeCommitted only once the combobox's text
	/// has followed a committed selection.
	/// </summary>
	public class ComboBoxSelectionChangeWorkaraound
    {
        private bool comboBox_SelectionChangeCommitted_workaraound;
        private ComboBox comboBox;

        public ComboBoxSelectionChangeWorkaraound(ComboBox aComboBox)
        {
            comboBox = aComboBox;
            comboBox.SelectionChangeCommitted += new EventHandler(comboBox_SelectionChangeCommitted);
            comboBox.TextChanged += new EventHandler(comboBox_TextChanged);
        }
        
        public event EventHandler SelectionChangeCommitted;

        private void comboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The event fires at once when the text already shows the selection; else the commit is
            // marked and the event fires on the next text change, after the text has followed it.
            if (comboBox.Text == comboBox.GetItemText(comboBox.SelectedItem))
                OnSelectionChangeCommitted();
            else
                comboBox_SelectionChangeCommitted_workaraound = true;
        }

        private void comboBox_TextChanged(object sender, EventArgs e)
        {
            if (comboBox_SelectionChangeCommitted_workaraound)
            {
                OnSelectionChangeCommitted();
            }

            // Cleared on every text change, so typing does not raise the event.
            comboBox_SelectionChangeCommitted_workaraound = false;
        }
        
        private void OnSelectionChangeCommitted()
        {
            if (SelectionChangeCommitted != null) { SelectionChangeCommitted(comboBox, new EventArgs()); }
        }
    }
}
