/*
 * Shows a modal message box with a read-only multiline text, a system icon, one or two buttons,
 * and a toolbar that opens the log, toggles a Break check or exits the process. showDialog builds
 * a new form on each call and remembers the last location, size and word wrap in static fields. It
 * returns the closed form, so callers can read Answer and Breaked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peltaro {
	public class LogBackdoor : Form {
		private System.ComponentModel.IContainer components;
		private Button myButton1;
		private Button myButton2;
		private TextBox myTextBox;
		private PictureBox myPictureBox;
		private ToolStripButton ShowLog;
		public ToolStripButton Breaked;
		private ToolStripButton Terminate;
		private ToolStrip myToolStrip;
		private TextBoxBaseContextMenu myContextMenuProvider;

		public DialogResult Answer;

        /// <summary>
        /// These are static, so each new dialog reopens where the previous one was closed.
        /// </summary>
        private static Point _location;
        private static Size _size;
		private static bool _wordwrap;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();
			
            base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(
					typeof(LogBackdoor));
			this.myPictureBox = new System.Windows.Forms.PictureBox();
			this.myButton1 = new System.Windows.Forms.Button();
			this.myTextBox = new System.Windows.Forms.TextBox();
			this.myButton2 = new System.Windows.Forms.Button();
			this.myToolStrip = new System.Windows.Forms.ToolStrip();
			this.ShowLog = new System.Windows.Forms.ToolStripButton();
			this.Breaked = new System.Windows.Forms.ToolStripButton();
			this.Terminate = new System.Windows.Forms.ToolStripButton();
			this.myContextMenuProvider =
				new TextBoxBaseContextMenu(this.components);
			((System.ComponentModel.ISupportInitialize)(this.myPictureBox))
				.BeginInit();
			this.myToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// myPictureBox
			// 
			this.myPictureBox.AutoSize = true;
			this.myPictureBox.Location = new System.Drawing.Point(12, 41);
			this.myPictureBox.Name = "myPictureBox";
			this.myPictureBox.Size = new System.Drawing.Size(32, 32);
			this.myPictureBox.SizeMode =
				System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.myPictureBox.TabIndex = 0;
			this.myPictureBox.TabStop = false;
			// 
			// myButton1
			// 
			this.myButton1.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.myButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.myButton1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.myButton1.Location = new System.Drawing.Point(290, 39);
			this.myButton1.Name = "myButton1";
			this.myButton1.Size = new System.Drawing.Size(75, 23);
			this.myButton1.TabIndex = 2;
			this.myButton1.Text = "&OK";
			// 
			// myTextBox
			// 
			this.myTextBox.Anchor = (((AnchorStyles.Top
				| AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right);
			this.myTextBox.Location = new System.Drawing.Point(66, 41);
			this.myTextBox.Multiline = true;
			this.myTextBox.Name = "myTextBox";
			this.myTextBox.ReadOnly = true;
			this.myTextBox.Size = new System.Drawing.Size(203, 76);
			this.myTextBox.TabIndex = 1;
			// 
			// myButton2
			// 
			this.myButton2.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.myButton2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.myButton2.Location = new System.Drawing.Point(290, 68);
			this.myButton2.Name = "myButton2";
			this.myButton2.Size = new System.Drawing.Size(75, 23);
			this.myButton2.TabIndex = 3;
			this.myButton2.Text = "2";
			this.myButton2.Visible = false;
			// 
			// myToolStrip
			// 
			this.myToolStrip.Items.AddRange(new ToolStripItem[] { ShowLog, Breaked, Terminate });
			this.myToolStrip.Location = new System.Drawing.Point(0, 0);
			this.myToolStrip.Name = "myToolStrip";
			this.myToolStrip.Size = new System.Drawing.Size(386, 25);
			this.myToolStrip.TabIndex = 0;
			this.myToolStrip.Text = "toolStrip1";
			// 
			// ShowLog
			// 
			this.ShowLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.ShowLog.Image =
			    ((System.Drawing.Image)(resources.GetObject("ShowLog.Image")));
			this.ShowLog.ImageTransparentColor =
				System.Drawing.Color.Magenta;
			this.ShowLog.Name = "ShowLog";
			this.ShowLog.Text = "ShowLog";
			this.ShowLog.Click += new System.EventHandler(this.ShowLog_Click);
			// 
			// Breaked
			// 
			this.Breaked.CheckOnClick = true;
			this.Breaked.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.Breaked.Image =
			    ((System.Drawing.Image)(resources.GetObject("Breaked.Image")));
			this.Breaked.ImageTransparentColor =
				System.Drawing.Color.Magenta;
			this.Breaked.Name = "Breaked";
			this.Breaked.Text = "Break";
			// 
			// Terminate
			// 
			this.Terminate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.Terminate.Image =
			    ((System.Drawing.Image)(resources.GetObject("Terminate.Image")));
			this.Terminate.ImageTransparentColor =
				System.Drawing.Color.Magenta;
			this.Terminate.Name = "Terminate";
			this.Terminate.Text = "Terminate";
			this.Terminate.Click += new System.EventHandler(this.Terminate_Click);
			// 
			// myContextMenuProvider
			// 
			this.myContextMenuProvider.TextBoxBase = this.myTextBox;
			// 
			// MessageBoxBackdoor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(386, 130);
			this.Controls.Add(this.myToolStrip);
			this.Controls.Add(this.myButton1);
			this.Controls.Add(this.myButton2);
			this.Controls.Add(this.myTextBox);
			this.Controls.Add(this.myPictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle
				.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(300, 130);
			this.Name = "MessageBoxBackdoor";
			this.StartPosition = System.Windows.Forms.FormStartPosition
				.CenterScreen;
			this.Text = "BackdoorMessagebox";
			((System.ComponentModel.ISupportInitialize)(
				this.myPictureBox)).EndInit();
			this.myToolStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		public static LogBackdoor showDialog(
			string text, string caption, MessageBoxButtons buttons,
			MessageBoxIcon icon) {

			LogBackdoor mb = new LogBackdoor();
			
			mb.Text = caption;
			mb.myTextBox.Text = text;
			Icon icondraw = null;
			// Error and Stop share Hand's value, and Warning shares Exclamation's. Any other
			// value, including None, shows the information icon.
			switch (icon) {
				case MessageBoxIcon.Hand: icondraw = SystemIcons.Error;
					break;
				case MessageBoxIcon.Question: icondraw = SystemIcons.Question;
					break;
				case MessageBoxIcon.Exclamation: icondraw = SystemIcons.Exclamation;
					break;
				default: icondraw = SystemIcons.Information;
					break;
			}
#pragma warning disable 612, 618
			// The copy lets the temporary bitmap from ToBitmap be disposed while the picture box
			// keeps its own image.
			using (Bitmap iconBitmap = icondraw.ToBitmap())
				mb.myPictureBox.Image = new Bitmap(iconBitmap);
#pragma warning restore 612, 618
			
			// Only YesNo changes the buttons; any other choice, such as OKCancel, shows the single
			// OK button.
			if (buttons == MessageBoxButtons.YesNo) {
				mb.myButton1.Text = "Yes";
				mb.myButton2.Text = "No";
				mb.myButton1.DialogResult = DialogResult.Yes;
				mb.myButton2.DialogResult = DialogResult.No;
				mb.myButton2.Visible = true;
			}

			// An empty size means no dialog has closed yet, so the first one stays centered on
			// screen.
			if (!_size.IsEmpty) {
				mb.StartPosition = FormStartPosition.Manual;
				mb.Location = _location;
				mb.Size = _size;
				mb.myTextBox.WordWrap = _wordwrap;
			}

			// Blocks until the form closes; closing it through the window frame gives Cancel.
			mb.Answer = mb.ShowDialog();

			_location = mb.Location;
			_size = mb.Size;
			_wordwrap = mb.myTextBox.WordWrap;
			return mb;
		}
		public LogBackdoor() {
			InitializeComponent();
		}
		private void ShowLog_Click(object sender, EventArgs e) {
			System.Diagnostics.Process.Start(Log.Yields);
		}
		private void Terminate_Click(object sender, EventArgs e) {
			// Ends the process at once with exit code -1, so ShowDialog never returns.
			Environment.Exit(-1);
		}
	}
}
