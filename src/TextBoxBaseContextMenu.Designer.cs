namespace Peltaro
{
    partial class TextBoxBaseContextMenu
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.myMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);

            this.Undo = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.SelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.WordWrap = new System.Windows.Forms.ToolStripMenuItem();

            this.myMenuStrip.SuspendLayout();

            this.myMenuStrip.Enabled = true;
            this.myMenuStrip.GripMargin = new System.Windows.Forms.Padding(2);
            this.myMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                this.Undo,
                                                                                this.Separator1,
                                                                                this.Cut,
                                                                                this.Copy,
                                                                                this.Paste,
                                                                                this.Delete,
                                                                                this.Separator2,
                                                                                this.SelectAll,
                                                                                this.Separator3,
                                                                                this.WordWrap});
            this.myMenuStrip.Location = new System.Drawing.Point(25, 66);
            this.myMenuStrip.Name = "TextBoxBaseContextMenuStrip";
            this.myMenuStrip.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.myMenuStrip.Size = new System.Drawing.Size(153, 195);

            this.Undo.Name = "Undo";
            this.Undo.Text = "Undo";
            this.Undo.Click += new System.EventHandler(this.Undo_Click);

            this.Separator1.Name = "Separator1";

            this.Cut.Name = "Cut";
            this.Cut.Text = "Cut";
            this.Cut.Click += new System.EventHandler(this.Cut_Click);

            this.Copy.Name = "Copy";
            this.Copy.Text = "Copy";
            this.Copy.Click += new System.EventHandler(this.Copy_Click);

            this.Paste.Name = "Paste";
            this.Paste.Text = "Paste";
            this.Paste.Click += new System.EventHandler(this.Paste_Click);

            this.Delete.Name = "Delete";
            this.Delete.Text = "Delete";
            this.Delete.Click += new System.EventHandler(this.Delete_Click);

            this.Separator2.Name = "Separator2";

            this.SelectAll.Name = "SelectAll";
            this.SelectAll.Text = "Select All";
            this.SelectAll.Click += new System.EventHandler(this.SelectAll_Click);

            this.Separator3.Name = "Separator3";

            this.WordWrap.CheckOnClick = true;
            this.WordWrap.Name = "WordWrap";
            this.WordWrap.Text = "WordWrap";
            this.WordWrap.Click += new System.EventHandler(this.WordWrap_Click);

            this.myMenuStrip.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip myMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem Undo;
        private System.Windows.Forms.ToolStripSeparator Separator1;
        private System.Windows.Forms.ToolStripMenuItem Cut;
        private System.Windows.Forms.ToolStripMenuItem Copy;
        private System.Windows.Forms.ToolStripMenuItem Paste;
        private System.Windows.Forms.ToolStripMenuItem Delete;
        private System.Windows.Forms.ToolStripSeparator Separator2;
        private System.Windows.Forms.ToolStripMenuItem SelectAll;
        private System.Windows.Forms.ToolStripSeparator Separator3;
        private System.Windows.Forms.ToolStripMenuItem WordWrap;
    }
}
