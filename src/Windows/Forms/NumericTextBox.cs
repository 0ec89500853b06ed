/*
 * Restricts typing to digits plus an optional decimal comma and minus sign, and makes Enter act as
 * Tab. HandleComma and HandleMinus both default to true, and turning one off makes its keys
 * rejected like any other non-digit.
 */
using System.Windows.Forms;

namespace Peltaro.Windows.Forms
{
    public class NumericTextBox : TextBox
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// When true, '.' becomes ',' and ',' passes, and when false both are rejected.
        /// </summary>
        private bool _handleComma = true;
        private bool _handleMinus = true;

        public NumericTextBox() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool HandleComma {
            get { return _handleComma; }
            set { _handleComma = value; }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool HandleMinus {
            get { return _handleMinus; }
            set { _handleMinus = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Keys are judged one at a time, with no check of position or count, so a minus or
            // comma is accepted anywhere in the text.
            switch (e.KeyChar) {
                case '.':
                    if (_handleComma) {
                        e.KeyChar = ','; // virtually handles MSIL/CLS/Python floating point representation independent to regional settings
                        break;
                    }
                    goto default;
                case '\b':
                    break;          // allow backspace
                case ',':
                    if (_handleComma) {
                        break;
                    }
                    goto default;
                case '-':
                    if (_handleMinus) {
                        break;
                    }
                    goto default;
                case '\r':            // may lead to complete text selection
                    e.KeyChar = '\t'; // Instead move to next/other item in form.
                    break;
                default:
                    // Any other character outside '0' to '9' is rejected, including control
                    // characters other than backspace and Enter. A status message names the
                    // character, and Handled keeps it out of the text.
                    if (e.KeyChar < '0' || e.KeyChar > '9') {
                        Log.Status(Properties.Resources.InvalidInputcharacter, e.KeyChar);
                        e.Handled = true;
                    }
                    break;
            }
            // KeyPress handlers see the key as it was changed or rejected above.
            base.OnKeyPress(e);
        }

    }
}
