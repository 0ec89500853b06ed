/*
 * Turns a group box into a single-value selector: each radio button added directly to it reports
 * check changes through one ValueChanged event, and Value reads or sets the selection as the
 * TabIndex of the checked button.
 */
namespace Peltaro.Windows.Forms {
  using System;
  using System.Windows.Forms;

  public class RadioButtonGroupBox : GroupBox {
    /// <summary>
    /// Radio button default ctor.
    /// </summary>
    public RadioButtonGroupBox() {
      ControlAdded += new ControlEventHandler(RadioButtonGroupBox_ControlAdded);
      ControlRemoved += new ControlEventHandler(RadioButtonGroupBox_ControlRemoved);
    }

    /// <summary>
    /// Only direct children are hooked; radio buttons in a nested container raise no ValueChanged
    /// and are ignored by Value.
    /// </summary>
    private void RadioButtonGroupBox_ControlAdded(object sender, ControlEventArgs e) {
      RadioButton radioButton = e.Control as RadioButton;
      if (radioButton == null) {
        return;
      }
      radioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
    }

    private void RadioButtonGroupBox_ControlRemoved(object sender, ControlEventArgs e) {
      RadioButton radioButton = e.Control as RadioButton;
      if (radioButton == null) {
        return;
      }
      // Removing a freshly built delegate works because delegates for the same method and target
      // compare equal.
      radioButton.CheckedChanged -= new EventHandler(RadioButton_CheckedChanged);
    }

    /// <summary>
    /// Raises ValueChanged when a radio button's check state changes.
    /// </summary>
    private void RadioButton_CheckedChanged(object sender, EventArgs e) {
      // Fires once per button whose Checked changes, so moving the selection between two buttons
      // usually raises ValueChanged twice.
      if (ValueChanged == null) {
        return;
      }

      ValueChanged(this, EventArgs.Empty);
    }

    public event EventHandler ValueChanged;

    public int Value {
      get {
        foreach (Control control in Controls) {
          RadioButton radioButton = control as RadioButton;
          if (radioButton != null && radioButton.Checked) {
            // TabIndex serves as the value, so buttons need distinct TabIndex values; the first
            // checked button in Controls order wins.
            return radioButton.TabIndex;
          }
        }
        // none checked
        return -1;
      }
      // Checks each button whose TabIndex equals value and unchecks the rest; a value matching no
      // button, such as -1, clears the selection.
      set {
        foreach (Control control in Controls) {
          RadioButton radioButton = control as RadioButton;
          if (radioButton != null) {
            radioButton.Checked = (radioButton.TabIndex == value);
          }
        }
      }
    }
  }
}
