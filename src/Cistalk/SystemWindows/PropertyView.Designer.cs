namespace Peltaro.Cistalk.SystemWindows
{
    partial class PropertyView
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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // cPropertyGrid
            // 
            this.cPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cPropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.cPropertyGrid.Name = "cPropertyGrid";
            this.cPropertyGrid.Size = new System.Drawing.Size(330, 473);
            this.cPropertyGrid.TabIndex = 0;
            // 
            // PropertyView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 473);
            this.Controls.Add(this.cPropertyGrid);
            this.Name = "PropertyView";
            this.Text = "PropertyView";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PropertyGrid cPropertyGrid;
    }
}
