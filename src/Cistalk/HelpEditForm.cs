/*
 * Fixed dialog for editing a help id, with a read-only full path shown beside it. OK and Cancel
 * close it with their DialogResult, also through Enter and Escape, and OK is enabled only while
 * the help id box holds text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peltaro.Cistalk
{
	public class HelpEditForm : System.Windows.Forms.Form
	{
        #region Variables
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label helpIdLabel;
        private System.Windows.Forms.Button cancelButton;
        /// <summary>
        /// Internal, so other code in the assembly can set and read the values directly.
        /// </summary>
        internal System.Windows.Forms.TextBox helpIdTextBox;
        private System.Windows.Forms.Label fullPathLabel;
        internal System.Windows.Forms.TextBox fullPathTextBox;

        #endregion

        public HelpEditForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // The TextChanged handler is attached only after ApplyResources may have set the box's
            // text, so the initial OK state has to be computed here.
            okButton.Enabled = !String.IsNullOrEmpty(helpIdTextBox.Text);
		}

        private void helpIdTextBox_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = !String.IsNullOrEmpty(helpIdTextBox.Text);
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpEditForm));
            this.okButton = new System.Windows.Forms.Button();
            this.helpIdLabel = new System.Windows.Forms.Label();
            this.helpIdTextBox = new System.Windows.Forms.TextBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.fullPathLabel = new System.Windows.Forms.Label();
            this.fullPathTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // helpIdLabel
            // 
            resources.ApplyResources(this.helpIdLabel, "helpIdLabel");
            this.helpIdLabel.Name = "helpIdLabel";
            // 
            // helpIdTextBox
            // 
            resources.ApplyResources(this.helpIdTextBox, "helpIdTextBox");
            this.helpIdTextBox.Name = "helpIdTextBox";
            this.helpIdTextBox.TextChanged += new System.EventHandler(this.helpIdTextBox_TextChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // fullPathLabel
            // 
            resources.ApplyResources(this.fullPathLabel, "fullPathLabel");
            this.fullPathLabel.Name = "fullPathLabel";
            // 
            // fullPathTextBox
            // 
            resources.ApplyResources(this.fullPathTextBox, "fullPathTextBox");
            this.fullPathTextBox.Name = "fullPathTextBox";
            this.fullPathTextBox.ReadOnly = true;
            // 
            // HelpEditForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.fullPathTextBox);
            this.Controls.Add(this.fullPathLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.helpIdLabel);
            this.Controls.Add(this.helpIdTextBox);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpEditForm";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}
