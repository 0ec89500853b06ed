/*
 * Shows log output as a ListBox. It subscribes to Log.Yield and adds each LogEventArgs as an item,
 * marshaling calls onto the UI thread and scrolling to the newest entry. Tab stops come from a
 * shared settings object and are sent to the window whenever that object changes and whenever a
 * handle is created. The context menu is rebuilt with each handle. It toggles time stamps, copies
 * or accumulates selected lines on the clipboard, clears the list, opens the log file or its
 * folder, and inspects the tab stops. Dispose removes both subscriptions.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;

namespace Peltaro.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using System.ComponentModel;


	/// <summary>
	/// A ListBox for use as LogPanel.
	/// </summary>
	[System.ComponentModel.Designer(typeof(Peltaro.Design.LogListBoxDesigner))]
	public class LogListBox : ListBox
	{
		private int _clipCount;
		private StringBuilder _clipBuilder = new StringBuilder();
		private TabStops _tabStopsRef;

		/// <summary>
		/// Reads and writes a static on LogEventArgs, so it affects every log list at once.
		/// </summary>
		public bool Timed
		{
			set { LogEventArgs.PrintTime = value; }
			get { return LogEventArgs.PrintTime; }
		}

		public LogListBox() : base()
		{
			// Required designer variable.
			InitializeComponent();

			// A separate delegate for Invoke. The removal in Dispose still works because delegates
			// compare equal by target and method.
			myThreadSaveMaker = new LogEventHandler(Log_Output);
			Log.Yield += new LogEventHandler(Log_Output);

			_tabStopsRef = Peltaro.Properties.Settings.Default.LogListTabs;
			_tabStopsRef.PropertyChanged += new PropertyChangedEventHandler(TabStops_PropertyChanged);
		}

		private void TabStops_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Resends the whole tab-stop count and array to the window.
			NativeFunctions.SendMessage(this.Handle, 0x192, _tabStopsRef.Count, _tabStopsRef.Tabs);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				_tabStopsRef.PropertyChanged -= new PropertyChangedEventHandler(TabStops_PropertyChanged);
				Log.Yield -= new LogEventHandler(Log_Output);
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.BackColor = System.Drawing.SystemColors.Info;
			this.Font = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HorizontalScrollbar = true;
			this.IntegralHeight = false;
			this.ItemHeight = 14;
			this.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ResumeLayout(false);
		}

		protected override void CreateHandle()
		{
			// Runs first so a handle exists before tab stops are sent below. The new menu takes
			// its check mark from the current static setting.
			base.CreateHandle();

			MenuItem timed = new MenuItem("Timed", new EventHandler(TimedClick));
			timed.Checked = LogEventArgs.PrintTime;

			this.ContextMenu = new ContextMenu(
				new MenuItem[]
				{
					timed,
					new MenuItem("-"),
					new MenuItem("Copy", new EventHandler(CopyClick)),
					new MenuItem("Collect", new EventHandler(CollectClick)),
					new MenuItem("Delete", new EventHandler(DeleteClick)),
					new MenuItem("-"),
					new MenuItem("Open in Associated Application (.log, mostly Notepad)", new EventHandler(OpenClick)),
					new MenuItem("Open in Windows Explorer", new EventHandler(ExplorerClick)),
					new MenuItem("-"),
					new MenuItem("Tabstops (Inspector)", (s, e)=> Peltaro.Cistalk.CistalkSystem.InspectIt(_tabStopsRef)), 
					new MenuItem("Tabstops (PropertyView)", (s,e)=>new Peltaro.Cistalk.SystemWindows.PropertyView(_tabStopsRef)) 
				});
				
			// A newly created window has no tab stops yet, so they are applied here.
			TabStops_PropertyChanged(null, null);
		}

		private LogEventHandler myThreadSaveMaker;

		/// <summary>
		/// Writes log messages to the list
		/// </summary>
		[DebuggerStepThrough]
		private void Log_Output(object sender, LogEventArgs e)
		{
			// Log.Yield may fire on any thread. Invoke blocks that thread until the item is added.
			// Items.Add returns the new index, and assigning it to TopIndex scrolls to it.
			if(this.InvokeRequired)
				this.Invoke(myThreadSaveMaker, new object[] { sender, e });
			else // scroll to the new item
				TopIndex = Items.Add(e);
		}
		
		private void ExplorerClick(object sender, EventArgs e)
		{
			GuiHelper.OpenWindowsExplorer(System.IO.Path.GetDirectoryName(Log.Yields));
		}
	
		private void OpenClick(object sender, EventArgs e)
		{
			Process.Start(Log.Yields);
		}
		
		private void TimedClick(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			menuItem.Checked = !menuItem.Checked;
			LogEventArgs.PrintTime = menuItem.Checked;
			// Redisplays the existing items so they are formatted again with the new setting.
			this.RefreshItems();
		}
		
		private void CopyClick(object sender, EventArgs e)
		{
			// Copy empties the buffer first, so the clipboard gets only the current selection;
			// Collect appends to earlier ones. The counter is not reset.
			_clipBuilder.Length = 0;
			CollectClick(sender, e);
		}
		
		private void CollectClick(object sender, EventArgs e)
		{
			foreach(object o in this.SelectedItems)
			{
				LogEventArgs args = (LogEventArgs)o;
				_clipBuilder.Append(Peltaro.Text.TextString.Unescaped(args.ToString()));
				_clipBuilder.Append(Environment.NewLine);
			}
		
			// Passing true keeps the text on the clipboard after the application exits.
			Clipboard.SetDataObject(_clipBuilder.ToString(), true);
			// Index 3 is the Collect item, so it is relabeled with a running count.
			this.ContextMenu.MenuItems[3].Text = "Sammeln (" + ++_clipCount + ")";
		}
		
		private void DeleteClick(object sender, EventArgs e)
		{
			// Removes only the displayed items; the clipboard buffer and counter stay.
			Items.Clear();
		}
	}
}
