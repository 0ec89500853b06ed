/*
 * Shows the latest focus change as text. CistalkSystem_FocusedChanged formats the handle, control
 * and active control from before and after the change, then lists the newly focused control's
 * chain of parents. The whole text is replaced on each event.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Peltaro.Options {
	internal class OptionsFocus : UserControl {
		public TextBox cConsole;
		private System.ComponentModel.IContainer components;
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		private void InitializeComponent() {
			this.cConsole = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// cConsole
			// 
			this.cConsole.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.cConsole.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cConsole.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cConsole.Location = new System.Drawing.Point(0, 0);
			this.cConsole.Multiline = true;
			this.cConsole.Name = "cConsole";
			this.cConsole.Size = new System.Drawing.Size(416, 150);
			this.cConsole.TabIndex = 2;
			// 
			// OptionsFocus
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cConsole);
			this.Name = "OptionsFocus";
			this.Size = new System.Drawing.Size(416, 150);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		internal OptionsFocus() {
			InitializeComponent();
		}
		public void CistalkSystem_FocusedChanged(object sender,
			Cistalk.FocusedChangedEventArgs e) {

			StringBuilder sb = new StringBuilder();

			sb.AppendLine("Before");
			// {0:X4} gives hexadecimal with at least four digits, so a handle of 0x1A2 prints as
			// "01A2".
			sb.AppendFormat("{0:X4} {1}",
				e.HandleBefore.ToInt32(),
				GetControlInfo(e.ControlBefore));
			sb.AppendLine();
			sb.AppendFormat("Active {0}", GetControlInfo(e.ActiveBefore));
			sb.AppendLine();

			sb.AppendLine("Now");
			sb.AppendFormat("{0:X4} {1}",
				e.HandleNow.ToInt32(),
				GetControlInfo(e.ControlNow));
			sb.AppendLine();
			sb.AppendFormat("Active {0}", GetControlInfo(e.ActiveNow));
			sb.AppendLine();

			// Walks from the parent up to the top-level control; a null focused control prints no
			// parent lines.
			for (Control p = e.ControlNow == null ? null : e.ControlNow.Parent; p != null; p = p.Parent) {
				sb.AppendFormat("{0}({1})", p.Name, p.GetType().Name);
				sb.AppendLine();
			}
			cConsole.Text = sb.ToString();
			
		}
		private string GetControlInfo(Control c) {
			// A null control prints "(null)", so a missing side still produces a line.
			if (c == null)
				return "(null)";
			return string.Format("{0}({1}) \"{2}\"", c.Name,
				c.GetType().Name, c.Text);
		}
	}
}
