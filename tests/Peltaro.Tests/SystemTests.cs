/*
 * Drives the running host form and the system windows around it: focus and mouse tracking, Do It
 * dispatch, the tray console, the inspector, halos and help. Most steps run on the UI thread
 * through Ui.Run or Ui.Get. Real input comes from xdotool, with waits in between so the UI thread
 * can handle it. Static state is shared across tests, so handlers are removed and windows closed
 * in finally blocks. Message boxes the code raises are answered ahead of time with Ui.Press or
 * Ui.PressOnThisThread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Peltaro.Cistalk;
using Peltaro.Cistalk.SystemWindows;
using Peltaro.Cmd;
using Xunit;

namespace Peltaro.Tests
{
	public class SystemTests
	{
		/// <summary>
		/// Single makes the lookup fail unless exactly one control below parent, searched
		/// recursively, has that name.
		/// </summary>
		static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		static Form OpenForm(Func<Form, bool> match)
		{
			return Application.OpenForms.Cast<Form>().LastOrDefault(match);
		}

		static int _calls;

		/// <summary>
		/// Must stay public, because GetMethod with a name alone finds only public members.
		/// </summary>
		public static void CountCall()
		{
			_calls++;
		}

		/// <summary>
		/// Does It on a static method, which every inspector that receives Do It runs once; returns
		/// how many did.
		/// </summary>
		static int InspectorsDoingIt()
		{
			// Reads the shared counter before and after one DoIt on the UI thread. For example, 3
			// before and 5 after means two inspectors ran the method.
			return Ui.Get(() =>
			{
				int before = _calls;
				CistalkSystem.DoIt(typeof(SystemTests).GetMethod("CountCall"));
				return _calls - before;
			});
		}

		[Fact]
		public void SystemWatchesFocusAndMouseOfTheWorldView()
		{
			HostForm host = Ui.Host;
			Assert.Same(host, CistalkSystem.WorldView);
			Assert.True(CistalkSystem.Initialized);

			List<FocusedChangedEventArgs> changes = new List<FocusedChangedEventArgs>();
			FocusedChangedEventhandler focused = (s, e) => changes.Add(e);
			List<MouseEventEventArgs> mice = new List<MouseEventEventArgs>();
			MouseEventEventHandler mouse = (s, e) => mice.Add(e);
			// Both events are static and outlive the test, so the handlers are removed in the
			// finally block.
			CistalkSystem.FocusedChanged += focused;
			CistalkSystem.MouseEvent += mouse;
			try
			{
				Ui.Run(() => host.cFirst.Focus());
				// Idle lets each queued focus change be handled before the next one, so the last
				// event is the move from cFirst to cSecond.
				Ui.Idle();
				Ui.Run(() => host.cSecond.Focus());
				Ui.Idle();
				// Two moves inside cFirst ensure at least one mouse event names cFirst as both
				// sender and control under the pointer.
				Ui.MoveTo(host.cFirst, 5, 5);
				Ui.MoveTo(host.cFirst, 8, 6);
			}
			finally
			{
				CistalkSystem.FocusedChanged -= focused;
				CistalkSystem.MouseEvent -= mouse;
			}
			FocusedChangedEventArgs last = changes.Last();
			Assert.Same(host.cSecond, last.ControlNow);
			Assert.Same(host.cFirst, last.ControlBefore);
			Assert.Same(host.cSecond, CistalkSystem.FocusedControl);
			Assert.Equal(Ui.Get(() => host.cSecond.Handle), last.HandleNow);
			MouseEventEventArgs moved = mice.Last();
			Assert.Same(host.cFirst, moved.Sending);
			Assert.Same(host.cFirst, moved.UnderMouse);
		}

		[Fact]
		public void SettingsAreSavedWhenTheUiThreadEnds()
		{
			// Starts the host program in a new process without the crash argument and reads its
			// log. After its main form closes, the settings-saving handler and the tray icon
			// disposal must both appear, and no error line.
			string[] lines = Ui.RunHostProcess("");
			Assert.Contains(lines, line => line.Contains("|Settings|SettingsSavingEventHandler|False|"));
			Assert.Contains(lines, line => line.EndsWith("|tray icon disposed|"));
			Assert.DoesNotContain(lines, line => line.Contains("|E|"));
		}

		[Fact]
		public void DoItAndFriendlyNamesAndMessageTrace()
		{
			HostForm host = Ui.Host;
			object asked = null;
			EventHandler request = (s, e) => asked = s;
			CistalkSystem.DoItRequest += request;
			CistalkSystem.DoIt("target");
			CistalkSystem.DoItRequest -= request;
			Assert.Equal("target", asked);

			// Friendly names choose a or an from the type name and add the control name in angle
			// brackets; null shows as nil.
			Assert.Equal("a TextBox<cFirst>", CistalkSystem.GetFriendlyName(host.cFirst));
			Assert.Equal("an Object", CistalkSystem.GetFriendlyName(new object()));
			Assert.Equal("nil", CistalkSystem.GetFriendlyName(null));

			CistalkSystem.MessageTrace = true;
			try
			{
				Ui.Run(() => host.cSecond.Focus());
				Ui.Run(() => host.cFirst.Focus());
				Ui.Idle();
			}
			finally
			{
				CistalkSystem.MessageTrace = false;
			}
			Assert.Contains(Ui.LogLines(), line => line.Contains("|CistalkSystem|PreFilterMessage|msg=0x"));
		}

		[Fact]
		public void ConsoleOpensFromTheTrayMenuAndHidesWhenClosed()
		{
			HostForm host = Ui.Host;
			Cistalk.Options options = CistalkSystem.Options;
			Assert.NotNull(options.cNotifyIcon.Icon);
			Assert.True(options.cNotifyIcon.Visible);
			Assert.Same(options.cOpenConsole, options.cNotifyIcon.ContextMenuStrip.Items[0]);
			int runs = TestPing.Runs;
			// The first tray menu item opens the console on the Commands tab. The run count taken
			// above lets the double click below be checked as exactly one run.
			Ui.Run(() => options.cOpenConsole.PerformClick());
			try
			{
				Ui.Idle();
				TabControl tabs = Ui.Get(() => options.Controls.OfType<TabControl>().Single());
				Assert.Equal(new[] { "Log", "Commands", "Flags", "Focused" }, Ui.Get(() => tabs.TabPages.Cast<TabPage>().Select(page => page.Text).ToArray()));
				Assert.Equal("Commands", Ui.Get(() => tabs.SelectedTab.Text));

				ListView commands = Ui.Get(() => Find<ListView>(options, "cCommandsListView"));
				ListViewItem ping = Ui.Get(() => commands.Items.Cast<ListViewItem>().Single(item => item.Text == "Test.Ping"));
				Rectangle bounds = Ui.Get(() => ping.Bounds);
				Ui.MoveTo(commands, bounds.X + 10, bounds.Y + bounds.Height / 2);
				// Two clicks of button 1, 80 ms apart, make a double click on the Test.Ping row,
				// which must run the command once.
				Ui.Xdo("click", "--repeat", "2", "--delay", "80", "1");
				Assert.Equal(runs + 1, TestPing.Runs);

				Ui.Run(() => Find<Button>(options, "cCopyCommands").PerformClick());
				// Copy writes one line per command: its name, a tab, and the full name of the
				// implementing type.
				Assert.Contains("Edit.Copy\tPeltaro.Cmd.EditCopy", Ui.Get(() => Clipboard.GetText()));

				Ui.Run(() =>
				{
					options.cMessageTrace.Checked = true;
					Assert.True(CistalkSystem.MessageTrace);
					options.cMessageTrace.Checked = false;
					options.cAlwaysOnTop.Checked = true;
					Assert.True(options.TopMost);
					options.cAlwaysOnTop.Checked = false;
					host.cSecond.Focus();
				});
				Ui.Idle();
				Assert.Contains("cSecond(TextBox)", Ui.Get(() => Find<TextBox>(options, "cConsole").Text));

				Ui.Run(() => options.Bounds = new Rectangle(30, 40, 500, 300));
			}
			finally
			{
				// Closing only hides the console. It stays undisposed, and its last bounds, 30,
				// 40, 500, 300, are saved into OptionsWindow.
				Ui.Run(() => options.Close());
			}
			Assert.False(Ui.Get(() => options.Visible));
			Assert.False(options.IsDisposed);
			Peltaro.Windows.Forms.WindowBoundsAndState saved = Properties.Settings.Default.OptionsWindow;
			Assert.Equal(new[] { 30, 40, 500, 300 }, new[] { saved._x, saved._y, saved._w, saved._h });

			Ui.Run(() => options.cOpenConsole.PerformClick());
			Assert.True(Ui.Get(() => options.Visible));
			Ui.Run(() => options.Close());

			// The application's exit is not cancelled by the console.
			FormClosingEventArgs exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
			// OnFormClosing is protected, so it is called through reflection with an
			// application-exit reason. Unlike a user close, this must leave Cancel false.
			Ui.Run(() => typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(options, new object[] { exit }));
			Assert.False(exit.Cancel);

			Peltaro.Common.OptionsCommands commandsPage = Ui.Get(() => new Peltaro.Common.OptionsCommands());
			Ui.Run(() => commandsPage.Dispose());
			// Disposing a commands page must also take its handler off the private static
			// CommandsAdded event, which is read through reflection.
			Delegate added = (Delegate)typeof(Commands).GetField("CommandsAdded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.DoesNotContain(added.GetInvocationList(), handler => handler.Target == commandsPage);
		}

		[Fact]
		public void InspectorShowsMembersOutlineValuesAndFinds()
		{
			HostForm host = Ui.Host;
			Ui.Run(() => host.cFirst.Text = "inspected");
			Inspector inspector = Ui.Get(() => Inspector.show(host.cFirst));
			try
			{
				Ui.Run(() =>
				{
					Assert.Equal("a TextBox<cFirst>", inspector.Text);
					TreeView members = Find<TreeView>(inspector, "cMemberTree");
					TreeNode self = members.Nodes[0];
					Assert.Equal("self", self.Text);
					Assert.Same(host.cFirst, self.Tag);
					// Member nodes are grouped under Properties and Methods and keyed by member
					// name. Selecting Text fills the info box with its value and puts the node's
					// tag into the property grid.
					TreeNode text = self.Nodes.Cast<TreeNode>().Single(n => n.Text == "Properties").Nodes["Text"];
					members.SelectedNode = text;
					RichTextBox info = Find<RichTextBox>(inspector, "cInfo");
					Assert.Contains("P: \"inspected\"", info.Text);
					Assert.Same(text.Tag, Find<PropertyGrid>(inspector, "cPropertyGrid").SelectedObject);
					Assert.Equal("TextBox <cFirst>", Find<TreeView>(inspector, "cDocumentOutline").Nodes[0].Nodes[0].Text);

					TreeNode method = self.Nodes.Cast<TreeNode>().Single(n => n.Text == "Methods").Nodes["Clear"];
					members.SelectedNode = method;
					Assert.Contains("CustomAttributes", info.Text);
					// Every other inspector that was never closed tries the method on its own
					// object and reports a mismatch; those reports are answered.
					System.Windows.Forms.Timer others = Ui.PressOnThisThread("OK", new Ui.Answer(), null, false);
					// Do It on the tag of the Clear node runs the method on cFirst and empties its
					// text.
					CistalkSystem.DoIt(method.Tag);
					others.Dispose();
					Assert.Equal("", host.cFirst.Text);

					BindingNavigator bar = Find<BindingNavigator>(inspector, "cToolStrip");
					((ToolStripTextBox)bar.Items["myFindBox"]).Text = "[";
					// The find box holds [, which is not a valid pattern, so Find shows an error
					// box that is answered in advance, and no nodes are found.
					Ui.Answer invalid = new Ui.Answer();
					Ui.PressOnThisThread("OK", invalid, null);
					bar.Items["sFind"].PerformClick();
					Assert.NotNull(invalid.Caption);
					Assert.Empty(inspector.FoundNodes);
					((ToolStripTextBox)bar.Items["myFindBox"]).Text = "^Text$";
					// ^Text$ matches members on both aspect tabs, 0 and 1, and the first hit
					// becomes the selected member node.
					bar.Items["sFind"].PerformClick();
					Assert.Equal(new[] { 0, 1 }, inspector.FoundNodes.Select(n => n.aTabPage).Distinct());
					Assert.Same(inspector.FoundNodes[0].aTreeNode, members.SelectedNode);
					// Moving to the last hit switches to aspect tab 1 and selects that node in its
					// own tree.
					bar.Items["bindingNavigatorMoveLastItem"].PerformClick();
					TabControl aspects = Find<TabControl>(inspector, "cAspectsTabControl");
					Assert.Equal(1, aspects.SelectedIndex);
					Assert.Same(inspector.FoundNodes.Last().aTreeNode, inspector.FoundNodes.Last().aTreeNode.TreeView.SelectedNode);

					host.cFirst.Text = "again";
					// Refresh rebuilds the trees, resets the selection to self and clears the
					// hits, so the following move back has nothing to move to.
					bar.Items["sRefresh"].PerformClick();
					Assert.Equal("self", members.SelectedNode.Text);
					Assert.Empty(inspector.FoundNodes);
					bar.Items["bindingNavigatorMovePreviousItem"].PerformClick();
					inspector.Bounds = new Rectangle(20, 30, 450, 420);
				});
			}
			finally
			{
				// The count is taken before and after closing. The closed inspector stops
				// answering Do It, and an inspector that is created and disposed without being
				// shown leaves the count unchanged.
				int open = InspectorsDoingIt();
				Ui.Run(() => inspector.Close());
				Assert.Equal(open - 1, InspectorsDoingIt());
				Ui.Run(() => new Inspector().Dispose());
				Assert.Equal(open - 1, InspectorsDoingIt());
			}
			Peltaro.Windows.Forms.WindowBoundsAndState saved = Properties.Settings.Default.InspectorWindow;
			Assert.Equal(new[] { 20, 30, 450, 420 }, new[] { saved._x, saved._y, saved._w, saved._h });
		}

		[Fact]
		public void PropertyViewShowsTheObject()
		{
			Point point = new Point(1, 2);
			PropertyView view = Ui.Get(() => new PropertyView(point));
			Assert.True(Ui.Get(() => view.Visible));
			Assert.Equal(point, Ui.Get(() => ((PropertyGrid)view.Controls[0]).SelectedObject));
			Ui.Run(() => view.Close());
		}

		[Fact]
		public void AltClickOpensAHaloWhoseEditorEditsTheControl()
		{
			HostForm host = Ui.Host;
			Ui.Run(() =>
			{
				host.cFirst.Text = "halo";
				host.cFirst.Focus();
			});
			Ui.Idle();
			Point click = Ui.Get(() => host.cFirst.PointToScreen(new Point(20, 5)));
			Rectangle editor = Rectangle.Empty;
			Color closeHandle = Color.Empty;
			Halo halo = null;
			Ui.Run(() =>
			{
				// While a halo is open the system swallows every other message, so it is watched
				// from a timer on the UI thread.
				System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
				watch.Interval = 50;
				watch.Tick += (s, e) =>
				{
					// The halo is shown by the window system alone, so it is not among the open forms.
					object system = typeof(CistalkSystem).GetField("_myself", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
					halo = (Halo)system.GetType().GetField("_halo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
					if (halo == null)
						return;
					watch.Dispose();
					editor = halo.editor.RectangleToScreen(halo.editor.ClientRectangle);
					// The close handle sits in the middle of the top-left of the halo's 5x5 cells.
					using (Bitmap shot = new Bitmap(1, 1))
					using (Graphics screen = Graphics.FromImage(shot))
					{
						// The grid area is Height minus the editor's height, split into 5x5 cells,
						// so Width / 10 and gridHeight / 10 give the centre of the first cell. For
						// a Width of 200 that is x = 20.
						screen.CopyFromScreen(halo.PointToScreen(new Point(halo.Width / 10, (halo.Height - halo.editor.Height) / 10)), Point.Empty, shot.Size);
						closeHandle = shot.GetPixel(0, 0);
					}
				};
				watch.Start();
			});
			// Each xdotool call is waited for and followed by a pause, so the UI thread handles
			// the input before the next step.
			Action<string> xdo = args =>
			{
				System.Diagnostics.Process.Start("xdotool", args).WaitForExit();
				Thread.Sleep(300);
			};
			xdo("mousemove " + click.X + " " + click.Y);
			xdo("keydown alt");
			xdo("click 1");
			xdo("keyup alt");
			// Waits up to 50 x 100 ms, five seconds, for the timer to find the halo and fill
			// editor.
			for (int i = 0; i < 50 && editor.IsEmpty; i++)
				Thread.Sleep(100);
			Assert.False(editor.IsEmpty);
			Assert.NotEqual(halo.TransparencyKey.ToArgb(), closeHandle.ToArgb());
			// A click 3 pixels inside the editor's top-right corner puts the caret after the text,
			// so typing appends XY. Return commits, closes the halo and writes haloXY back to
			// cFirst.
			xdo("mousemove " + (editor.X + editor.Width - 3) + " " + (editor.Y + 3));
			xdo("click 1");
			xdo("type --delay 50 XY");
			xdo("key Return");
			Thread.Sleep(500);
			Assert.True(Ui.Get(() => halo.IsDisposed));
			Assert.Same(host.cFirst, halo.InnerControl);
			Assert.Equal("haloXY", Ui.Get(() => host.cFirst.Text));
		}

		[Fact]
		public void F1ShowsHelpAndEditModeSavesTheTopicIndex()
		{
			HostForm host = Ui.Host;
			string folder = Path.Combine(Path.GetTempPath(), "peltaro-help-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			HelpManager help = CistalkSystem.HelpManager;
			help.HelpNamespace = Path.Combine(folder, "app.chm");
			help.EditMode = true;
			try
			{
				Ui.Run(() => host.cFirst.Focus());
				Ui.Idle();
				string path = null;
				// The edit dialog is answered before F1 opens it. It reports the focused control's
				// path, and the padded id entered here is stored trimmed as 42.
				Ui.Press("OK", dialog =>
				{
					path = Find<TextBox>(dialog, "fullPathTextBox").Text;
					Find<TextBox>(dialog, "helpIdTextBox").Text = " 42 ";
				});
				Ui.Xdo("key", "F1");
				Ui.Idle();
				Assert.Equal("HostForm.cFirst", path);
			}
			finally
			{
				help.EditMode = false;
			}
			Assert.True(File.Exists(Path.Combine(folder, "app.cix")));

			HelpManager reader = new HelpManager();
			reader.HelpNamespace = help.HelpNamespace;
			// Another reader holds the index open and shares it with readers only.
			using (new FileStream(Path.Combine(folder, "app.cix"), FileMode.Open, FileAccess.Read, FileShare.Read))
				reader.ShowHelpIndex(null);
			// The reader loads the index even while the file is open for reading elsewhere, and
			// finds the trimmed id under the control's path.
			Assert.Equal("42", reader.HelpRelations["HostForm.cFirst"]);
			Ui.Run(() => reader.ShowHelpTopic(host.cFirst));
			reader.ShowHelpFind(null);
		}

		[Fact]
		public void HelpEditFormEnablesOkOnlyWithATopic()
		{
			Ui.Run(() =>
			{
				using (HelpEditForm form = new HelpEditForm())
				{
					Button ok = Find<Button>(form, "okButton");
					Assert.False(ok.Enabled);
					form.helpIdTextBox.Text = "7";
					Assert.True(ok.Enabled);
					Assert.Equal(new[] { "Control:", "Topic id:", "OK", "Cancel" }, new[] { "fullPathLabel", "helpIdLabel", "okButton", "cancelButton" }.Select(n => Find<Control>(form, n).Text));
					Assert.Same(ok, form.AcceptButton);
				}
			});
		}
	}
}
