/*
 * Provides a tray-icon console that CistalkSystem creates hidden at startup. The tray menu's Open
 * Console item shows it. The console holds Log, Commands, Flags and Focused tabs. The Flags
 * checkboxes write CistalkSystem.MessageTrace and the form's TopMost. The focus tab follows focus
 * through CistalkSystem.FocusedChanged. Window placement is read from
 * Settings.Default.OptionsWindow on first load and written back on every close attempt. A user
 * close only hides the form, so it can be reopened from the tray.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Peltaro;
using Peltaro.Text;
using Peltaro.Configuration;
using Peltaro.Cistalk;
using Peltaro.Windows.Forms;
using Peltaro.Properties;
using Peltaro.Cistalk.Htm;

namespace Peltaro.Cistalk {
	internal class Options : Form {
		IContainer components;
		ContextMenuStrip cMenu;
		public ToolStripMenuItem cOpenConsole;
		public NotifyIcon cNotifyIcon;
		TD.SandDock.SandDockManager cSandDockManager;
		Peltaro.Windows.Forms.LogListBox cLogListBox;
		TD.SandDock.TabbedDocument cLogDocument;
		TD.SandDock.TabbedDocument cFocusStateDocument;
		TD.SandDock.TabbedDocument cFlagsDocument;
		TD.SandDock.TabbedDocument cCommandsDocument;
		public CheckBox cMessageTrace;
		Peltaro.Common.OptionsCommands cOptionsCommands;
		public CheckBox cAlwaysOnTop;
		Peltaro.Options.OptionsFocus cOptionsFocus;

	    #region InitializeComponent
	    private void InitializeComponent() {
			this.components=new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(Options));
			cLogDocument=new TD.SandDock.TabbedDocument();
			cLogListBox=new Peltaro.Windows.Forms.LogListBox();
			cCommandsDocument=new TD.SandDock.TabbedDocument();
			cOptionsCommands=new Peltaro.Common.OptionsCommands();
			cFlagsDocument=new TD.SandDock.TabbedDocument();
			cAlwaysOnTop=new System.Windows.Forms.CheckBox();
			cMessageTrace=new System.Windows.Forms.CheckBox();
			cFocusStateDocument=new TD.SandDock.TabbedDocument();
			cOptionsFocus=new Peltaro.Options.OptionsFocus();
			cSandDockManager=new TD.SandDock.SandDockManager();
			cNotifyIcon=new System.Windows.Forms.NotifyIcon(this.components);
			cMenu=new System.Windows.Forms.ContextMenuStrip(this.components);
			cOpenConsole=new System.Windows.Forms.ToolStripMenuItem();
			TD.SandDock.DocumentContainer cDocumentContainer=new TD.SandDock.DocumentContainer();
			cDocumentContainer.SuspendLayout();
			cLogDocument.SuspendLayout();
			cCommandsDocument.SuspendLayout();
			cFlagsDocument.SuspendLayout();
			cFocusStateDocument.SuspendLayout();
			cMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// cDocumentContainer
			// 
			cDocumentContainer.Controls.Add(cLogDocument);
			cDocumentContainer.Controls.Add(cCommandsDocument);
			cDocumentContainer.Controls.Add(cFlagsDocument);
			cDocumentContainer.Controls.Add(cFocusStateDocument);
			cDocumentContainer.LayoutSystem=new TD.SandDock.SplitLayoutSystem(502, 170, System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
									new TD.SandDock.DocumentLayoutSystem(502, 170,
									new TD.SandDock.DockControl[] {
									cLogDocument,
									cCommandsDocument,
									cFlagsDocument,
									cFocusStateDocument},
									cCommandsDocument)});
			cDocumentContainer.Location=new System.Drawing.Point(0, 0);
			cDocumentContainer.Manager=this.cSandDockManager;
			cDocumentContainer.Name="cDocumentContainer";
			cDocumentContainer.Size=new System.Drawing.Size(506, 174);
			cDocumentContainer.TabIndex=2;
			// 
			// cLogDocument
			// 
			cLogDocument.BackColor=System.Drawing.Color.Khaki;
			cLogDocument.Controls.Add(cLogListBox);
			cLogDocument.FloatingSize=new System.Drawing.Size(550, 400);
			cLogDocument.Guid=new System.Guid("cb42d5e8-4e50-4ebb-b33f-674f3d295915");
			cLogDocument.Location=new System.Drawing.Point(6, 34);
			cLogDocument.Name="cLogDocument";
			cLogDocument.Size=new System.Drawing.Size(764, 134);
			cLogDocument.TabIndex=0;
			cLogDocument.Text="Log";
			// 
			// cLogListBox
			// 
			cLogListBox.BackColor=System.Drawing.SystemColors.Info;
			cLogListBox.Dock=System.Windows.Forms.DockStyle.Fill;
			cLogListBox.Font=new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			cLogListBox.HorizontalScrollbar=true;
			cLogListBox.IntegralHeight=false;
			cLogListBox.ItemHeight=14;
			cLogListBox.Name="cLogListBox";
			cLogListBox.SelectionMode=System.Windows.Forms.SelectionMode.MultiExtended;
			cLogListBox.Size=new System.Drawing.Size(764, 134);
			cLogListBox.TabIndex=0;
			cLogListBox.Timed=false;
			// 
			// cCommandsDocument
			// 
			cCommandsDocument.BackColor=System.Drawing.Color.PaleGreen;
			cCommandsDocument.Controls.Add(cOptionsCommands);
			cCommandsDocument.FloatingSize=new System.Drawing.Size(550, 400);
			cCommandsDocument.Guid=new System.Guid("00e593d9-98e9-4ed6-9062-686c292a3b0d");
			cCommandsDocument.Location=new System.Drawing.Point(6, 34);
			cCommandsDocument.Name="cCommandsDocument";
			cCommandsDocument.Size=new System.Drawing.Size(494, 134);
			cCommandsDocument.TabIndex=3;
			cCommandsDocument.Text="Commands";
			// 
			// cOptionsCommands
			// 
			cOptionsCommands.Dock=System.Windows.Forms.DockStyle.Fill;
			cOptionsCommands.Location=new System.Drawing.Point(0, 0);
			cOptionsCommands.Name="cOptionsCommands";
			cOptionsCommands.Size=new System.Drawing.Size(494, 134);
			cOptionsCommands.TabIndex=0;
			// 
			// cFlagsDocument
			// 
			cFlagsDocument.BackColor=System.Drawing.Color.LightSalmon;
			cFlagsDocument.Controls.Add(cAlwaysOnTop);
			cFlagsDocument.Controls.Add(cMessageTrace);
			cFlagsDocument.FloatingSize=new System.Drawing.Size(550, 400);
			cFlagsDocument.Guid=new System.Guid("4ad0ff43-b9e6-4492-8bcf-a8f97dadc4c7");
			cFlagsDocument.Location=new System.Drawing.Point(6, 34);
			cFlagsDocument.Name="cFlagsDocument";
			cFlagsDocument.Size=new System.Drawing.Size(494, 134);
			cFlagsDocument.TabIndex=2;
			cFlagsDocument.Text="Flags";
			// 
			// cAlwaysOnTop
			// 
			cAlwaysOnTop.AutoSize=true;
			cAlwaysOnTop.Location=new System.Drawing.Point(20, 47);
			cAlwaysOnTop.Name="cAlwaysOnTop";
			cAlwaysOnTop.Size=new System.Drawing.Size(98, 17);
			cAlwaysOnTop.TabIndex=2;
			cAlwaysOnTop.Text="Always On Top";
			cAlwaysOnTop.UseVisualStyleBackColor=true;
			cAlwaysOnTop.CheckedChanged+=new EventHandler(cAlwaysOnTop_CheckedChanged);
			// 
			// cMessageTrace
			// 
			cMessageTrace.AutoSize=true;
			cMessageTrace.Location=new System.Drawing.Point(20, 24);
			cMessageTrace.Name="cMessageTrace";
			cMessageTrace.Size=new System.Drawing.Size(100, 17);
			cMessageTrace.TabIndex=1;
			cMessageTrace.Text="Message Trace";
			cMessageTrace.UseVisualStyleBackColor=true;
			cMessageTrace.CheckedChanged+=new EventHandler(cMessageTrace_CheckedChanged);
			// 
			// cFocusStateDocument
			// 
			cFocusStateDocument.BackColor=System.Drawing.Color.Pink;
			cFocusStateDocument.Controls.Add(cOptionsFocus);
			cFocusStateDocument.FloatingSize=new System.Drawing.Size(550, 400);
			cFocusStateDocument.Guid=new System.Guid("46693ed8-450a-437b-984f-5b4c8f9b1bed");
			cFocusStateDocument.Location=new System.Drawing.Point(6, 34);
			cFocusStateDocument.Name="cFocusStateDocument";
			cFocusStateDocument.Size=new System.Drawing.Size(494, 134);
			cFocusStateDocument.TabIndex=1;
			cFocusStateDocument.Text="Focused";
			// 
			// cOptionsFocus
			// 
			cOptionsFocus.Dock=System.Windows.Forms.DockStyle.Fill;
			cOptionsFocus.Location=new System.Drawing.Point(0, 0);
			cOptionsFocus.Name="cOptionsFocus";
			cOptionsFocus.Size=new System.Drawing.Size(494, 134);
			cOptionsFocus.TabIndex=0;
			// 
			// cSandDockManager
			// 
			this.cSandDockManager.BorderStyle=TD.SandDock.Rendering.BorderStyle.FlatNoDockingBorders;
			this.cSandDockManager.DockSystemContainer=this;
			this.cSandDockManager.OwnerForm=this;
			this.cSandDockManager.Renderer=new TD.SandDock.Rendering.Office2003Renderer();
			// 
			// cNotifyIcon
			// 
			cNotifyIcon.ContextMenuStrip=cMenu;
			cNotifyIcon.Icon=((System.Drawing.Icon)(resources.GetObject("cNotifyIcon.Icon")));
			cNotifyIcon.Visible=true;
			// 
			// cMenu
			// 
			cMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			cOpenConsole});
			cMenu.Name="cMenu";
			cMenu.Size=new System.Drawing.Size(153, 26);
			// 
			// cOpenConsole
			// 
			cOpenConsole.Name="cOpenConsole";
			cOpenConsole.Size=new System.Drawing.Size(152, 22);
			cOpenConsole.Text="Open Console";
			cOpenConsole.Click+=new System.EventHandler(cOpenConsole_Click);
			// 
			// Options
			// 
			AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
			BackColor=System.Drawing.SystemColors.AppWorkspace;
			ClientSize=new System.Drawing.Size(506, 174);
			Controls.Add(cDocumentContainer);
			FormBorderStyle=FormBorderStyle.SizableToolWindow;
			Icon=((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			Location=new System.Drawing.Point(100, 200);
			Name="Options";
			ShowIcon=false;
			ShowInTaskbar=false;
			Text="Options";
			FormClosing+=new FormClosingEventHandler(Options_FormClosing);
			cDocumentContainer.ResumeLayout(false);
			cLogDocument.ResumeLayout(false);
			cCommandsDocument.ResumeLayout(false);
			cFlagsDocument.ResumeLayout(false);
			cFlagsDocument.PerformLayout();
			cFocusStateDocument.ResumeLayout(false);
			cMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
        internal Options() {
			InitializeComponent();
			// Must follow InitializeComponent, which creates cOptionsFocus.
			CistalkSystem.FocusedChanged+=cOptionsFocus.CistalkSystem_FocusedChanged;
		}
		private void cOpenConsole_Click(object sender, EventArgs e) {
			// The first time the form becomes visible, OnLoad runs and restores the saved
			// placement.
			Visible=true;
			BringToFront();
		}
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			Peltaro.Properties.Settings.Default.OptionsWindow.Load(this);
		}
		private void Options_FormClosing(object sender, FormClosingEventArgs e) {
			Log.Trace(e.CloseReason);
			// Placement is saved before hiding, while the form still has its on-screen bounds.
			Peltaro.Properties.Settings.Default.OptionsWindow.Save(this);
			Visible=false;
			// Only the user's close just hides the form so it can be reopened from the tray; a close
			// that the owner, the application's exit or Windows' shutdown asks for really closes it.
			if(e.CloseReason==CloseReason.UserClosing)
				e.Cancel=true;
		}
		protected override void OnClosing(CancelEventArgs e) {
			base.OnClosing(e);
		}
		protected override void Dispose(bool disposing) {	
			if(disposing&&components!=null) 
				components.Dispose();
			// Mono's NotifyIcon(IContainer) does not join the container; disposing it twice is harmless.
			if(disposing)
				cNotifyIcon.Dispose();
			base.Dispose(disposing);
		}
		private void cMessageTrace_CheckedChanged(object sender, EventArgs e) {
			CistalkSystem.MessageTrace=cMessageTrace.Checked;
		}
		private void cAlwaysOnTop_CheckedChanged(object sender, EventArgs e) {
			TopMost=cAlwaysOnTop.Checked;
		}
	}
}
