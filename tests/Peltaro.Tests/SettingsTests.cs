/*
 * Round-trips the persistence helpers: window geometry, tab stops, dock and toolbar layouts,
 * per-id settings files, XML files and inspector settings. Most tests save state from a live
 * object, disturb the object, load the state back and compare. Tests that create forms run their
 * body through Ui.Run. The settings-file test depends on edits reaching disk only when a session
 * is disposed, so its second session reads what the first one left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peltaro.Cistalk.SystemWindows;
using Peltaro.Configuration;
using Peltaro.Windows.Forms;
using Xunit;

namespace Peltaro.Tests
{
	/// <summary>
	/// Public fields and non-null Xml wrappers let the XML serializer round-trip it, and let tests
	/// set Argb or Rect directly.
	/// </summary>
	public class Note
	{
		public string Text;
		public XmlColor Color = new XmlColor();
		public XmlRectangle Area = new XmlRectangle();
	}

	public class SettingsTests
	{
		[Fact]
		public void WindowBoundsAndStateRestoreAForm()
		{
			// One state object carries the geometry from the first form to the second. Load runs
			// before Show and must itself place the form at (10, 20, 300, 200) in Normal state.
			WindowBoundsAndState state = new WindowBoundsAndState();
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					form.StartPosition = FormStartPosition.Manual;
					form.Bounds = new Rectangle(10, 20, 300, 200);
					form.Show();
					state.Save(form);
				}
				using (Form form = new Form())
				{
					state.Load(form);
					form.Show();
					Assert.Equal(new Rectangle(10, 20, 300, 200), form.Bounds);
					Assert.Equal(FormWindowState.Normal, form.WindowState);
				}
			});
			Assert.NotNull(Properties.Settings.Default.OptionsWindow);
			Assert.NotNull(Properties.Settings.Default.LogListTabs);
		}

		[Fact]
		public void TabStopsAddUpTheirDifferences()
		{
			TabStops stops = new TabStops();
			Assert.Equal(32, stops.StandardTab);
			Assert.Equal(64, stops.Tabs[1]);
			string changed = null;
			stops.PropertyChanged += (s, e) => changed = e.PropertyName;
			// The differences become running sums: 10, then 10 + 5 = 15, then 15 + 20 = 35. The
			// change is announced as TabStops and the count stays ten. The untouched defaults are
			// multiples of 32.
			stops.TabDiffs = new[] { 10, 5, 20 };
			Assert.Equal(new[] { 10, 15, 35 }, stops.Tabs.Take(3));
			Assert.Equal("TabStops", changed);
			Assert.Equal(10, stops.Count);
		}

		[Fact]
		public void DockLayoutsRestoreOrderSelectionAndPositions()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					TD.SandDock.SandDockManager docks = new TD.SandDock.SandDockManager();
					TD.SandDock.DocumentContainer container = new TD.SandDock.DocumentContainer();
					TD.SandDock.TabbedDocument[] documents = Enumerable.Range(0, 3).Select(i => new TD.SandDock.TabbedDocument { Guid = Guid.NewGuid(), Text = "d" + i }).ToArray();
					container.Controls.AddRange(documents);
					container.LayoutSystem = new TD.SandDock.SplitLayoutSystem(1, 1, Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] { new TD.SandDock.DocumentLayoutSystem(1, 1, documents, documents[2]) });
					container.Manager = docks;
					form.Controls.Add(container);
					form.Show();
					Assert.Same(documents[2], container.SelectedTab);

					DockWindowLayout layout = new DockWindowLayout();
					// Save records one entry per document, three here. Moving the first tab to the
					// end and selecting index 0 then gives Load both an order and a selection to
					// restore.
					layout.Save(docks);
					Assert.Equal(3, layout.DockCount);
					container.TabPages.Remove(documents[0]);
					container.TabPages.Add(documents[0]);
					container.SelectedIndex = 0;
					layout.Load(docks);
					Assert.Equal(documents, container.TabPages.Cast<TabPage>());
					Assert.Same(documents[2], container.SelectedTab);

					TD.SandBar.SandBarManager bars = new TD.SandBar.SandBarManager { OwnerForm = form };
					ToolStrip bar = new ToolStrip { Name = "bar", Dock = DockStyle.None, AutoSize = false, Bounds = new Rectangle(5, 60, 100, 25) };
					form.Controls.Add(bar);
					DockWindowLayout barLayout = new DockWindowLayout();
					barLayout.Save(bars);
					bar.Bounds = new Rectangle(50, 90, 120, 25);
					barLayout.Load(bars);
					Assert.Equal(new Rectangle(5, 60, 100, 25), bar.Bounds);

					// With an extra strip on the form, the saved set no longer matches, so Load
					// clears DockLayout and leaves the moved strip at Left 70.
					bar.Left = 70;
					form.Controls.Add(new ToolStrip());
					barLayout.Load(bars);
					Assert.Null(barLayout.DockLayout);
					Assert.Equal(70, bar.Left);
				}
			});
		}

		[Fact]
		public void AppSettingsSaveOnDisposeAndDiscard()
		{
			Guid kept = Guid.NewGuid();
			Guid dropped = Guid.NewGuid();
			using (AppSettings settings = new AppSettings("PeltaroTests", "Settings", "1.0"))
			{
				// Load creates the object for a new id and afterwards returns the cached instance,
				// so edits need no explicit Save; they are written when the session is disposed.
				Note note = settings.Load<Note>(kept);
				Assert.Same(note, settings.Load<Note>(kept));
				note.Text = "kept";
				note.Color.Argb = Color.FromArgb(10, 20, 30, 40);
				note.Area.Rect = new Rectangle(1, 2, 3, 4);
				Note other = new Note { Text = "dropped" };
				settings.Save(other, dropped);
				settings.Discard(other);
				Assert.Null(settings.TryLoad<Note>(Guid.NewGuid()));
			}
			string folder = Globals.SettingsFolder;
			// The folder ends with the three constructor arguments and a separator, so each file
			// path is the folder, the id and .xml joined directly.
			Assert.EndsWith(Path.Combine("PeltaroTests", "Settings", "1.0") + Path.DirectorySeparatorChar, folder.Replace('\\', Path.DirectorySeparatorChar));
			Assert.True(File.Exists(folder + kept + ".xml"));
			Assert.False(File.Exists(folder + dropped + ".xml"));

			// A session that loads nothing keeps the index as it is.
			new AppSettings().Dispose();
			// A parameterless session reopens the same store. The untyped TryLoad still yields a
			// Note, with its colour and rectangle restored through the wrappers.
			using (AppSettings settings = new AppSettings())
			{
				Note note = Assert.IsType<Note>(settings.TryLoad(kept));
				Assert.Same(note, settings.TryLoad<Note>(kept));
				Assert.Equal("kept", note.Text);
				Assert.Equal(Color.FromArgb(10, 20, 30, 40), note.Color.Argb);
				Assert.Equal(new Rectangle(1, 2, 3, 4), note.Area.Rect);
				Assert.Null(settings.TryLoad(dropped));
			}
		}

		[Fact]
		public void XmlFileSerializerAndDefaults()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			XmlFileSerializer.Serialize(new Note { Text = "round" }, file);
			Note note = XmlFileSerializer.Deserialize<Note>(file);
			Assert.Equal("round", note.Text);
			Assert.Equal(255, note.Color.Argb.A);
			// A DOCTYPE that declares an external entity must make Deserialize throw an
			// InvalidOperationException instead of returning a Note.
			File.WriteAllText(file, "<!DOCTYPE Note [<!ENTITY x SYSTEM \"/etc/hostname\">]><Note><Text>&x;</Text></Note>");
			Assert.ThrowsAny<InvalidOperationException>(() => XmlFileSerializer.Deserialize<Note>(file));

			// ShortVersion keeps the first two parts, so 3.4.5 gives 3.4, and ProductTitle is the
			// product name, a space and that short version.
			Globals.ProductVersion = "3.4.5";
			Assert.Equal("3.4", Globals.ShortVersion);
			Assert.Equal(Globals.ProductName + " 3.4", Globals.ProductTitle);
			Assert.True(Directory.Exists(Globals.PersonalFolder.Replace('\\', Path.DirectorySeparatorChar)));
		}

		[Fact]
		public void InspectorSettingsKeepTheTestPoint()
		{
			Ui.Run(() =>
			{
				using (Inspector inspector = new Inspector())
				{
					// Mono's settings base asks the owner's site for a settings provider.
					new Container().Add(inspector);
					InspectorSettings settings = new InspectorSettings(inspector);
					Assert.Equal(new Point(100, 200), settings.TestPoint);
					settings.TestPoint = new Point(3, 4);
					Assert.Equal(new Point(3, 4), settings.TestPoint);
				}
			});
		}
	}
}
