namespace Peltaro.Common
{
    partial class OptionsCommands
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                Peltaro.Cmd.Commands.CommandsAdded -= new System.EventHandler(Commands_CommandsAdded);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsCommands));
            this.cCommandsListView = new System.Windows.Forms.ListView();
            this.cLargeImageList = new System.Windows.Forms.ImageList(this.components);
            this.cSmallImageList = new System.Windows.Forms.ImageList(this.components);
            this.cPanel = new System.Windows.Forms.Panel();
            this.cInspectCommands = new System.Windows.Forms.Button();
            this.cCopyCommands = new System.Windows.Forms.Button();
            this.cPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cCommandsListView
            // 
            this.cCommandsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cCommandsListView.LargeImageList = this.cLargeImageList;
            this.cCommandsListView.Location = new System.Drawing.Point(0, 0);
            this.cCommandsListView.Name = "cCommandsListView";
            this.cCommandsListView.Size = new System.Drawing.Size(462, 227);
            this.cCommandsListView.SmallImageList = this.cSmallImageList;
            this.cCommandsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.cCommandsListView.TabIndex = 1;
            this.cCommandsListView.UseCompatibleStateImageBehavior = false;
            this.cCommandsListView.View = System.Windows.Forms.View.List;
            this.cCommandsListView.DoubleClick += new System.EventHandler(this.cCommandsListView_DoubleClick);
            // 
            // cLargeImageList
            // 
            this.cLargeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cLargeImageList.ImageStream")));
            this.cLargeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.cLargeImageList.Images.SetKeyName(0, "gear_run");
            // 
            // cSmallImageList
            // 
            this.cSmallImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cSmallImageList.ImageStream")));
            this.cSmallImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.cSmallImageList.Images.SetKeyName(0, "gear_run");
            // 
            // cPanel
            // 
            this.cPanel.Controls.Add(this.cInspectCommands);
            this.cPanel.Controls.Add(this.cCopyCommands);
            this.cPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cPanel.Location = new System.Drawing.Point(0, 227);
            this.cPanel.Name = "cPanel";
            this.cPanel.Size = new System.Drawing.Size(462, 28);
            this.cPanel.TabIndex = 3;
            // 
            // cInspectCommands
            // 
            this.cInspectCommands.Location = new System.Drawing.Point(103, 3);
            this.cInspectCommands.Name = "cInspectCommands";
            this.cInspectCommands.Size = new System.Drawing.Size(107, 23);
            this.cInspectCommands.TabIndex = 13;
            this.cInspectCommands.Text = "Inspect Commands";
            this.cInspectCommands.UseVisualStyleBackColor = true;
            this.cInspectCommands.Click += new System.EventHandler(this.cInspectCommands_Click);
            // 
            // cCopyCommands
            // 
            this.cCopyCommands.Location = new System.Drawing.Point(2, 2);
            this.cCopyCommands.Name = "cCopyCommands";
            this.cCopyCommands.Size = new System.Drawing.Size(95, 23);
            this.cCopyCommands.TabIndex = 12;
            this.cCopyCommands.Text = "Copy Commands";
            this.cCopyCommands.UseVisualStyleBackColor = true;
            this.cCopyCommands.Click += new System.EventHandler(this.cCopyCommands_Click);
            // 
            // OptionsCommands
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cCommandsListView);
            this.Controls.Add(this.cPanel);
            this.Name = "OptionsCommands";
            this.Size = new System.Drawing.Size(462, 255);
            this.cPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView cCommandsListView;
        private System.Windows.Forms.ImageList cLargeImageList;
        private System.Windows.Forms.ImageList cSmallImageList;
        private System.Windows.Forms.Panel cPanel;
        private System.Windows.Forms.Button cCopyCommands;
        private System.Windows.Forms.Button cInspectCommands;
    }
}
