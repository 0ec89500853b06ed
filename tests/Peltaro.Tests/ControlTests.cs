/*
 * Tests the WinForms helper controls and menus on real, shown forms. Setup and assertions run on
 * the UI thread through Ui.Run and Ui.Get. Ui.MoveTo and Ui.Xdo send real mouse and keyboard input
 * from the test thread, so that input is kept outside those calls. The forms built by ShowForm are
 * closed in finally blocks, so a failing test leaves no window behind for the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peltaro.Cistalk;
using Peltaro.Cistalk.SystemWindows;
using Peltaro.Windows;
using Peltaro.Windows.Forms;
using Xunit;

namespace Peltaro.Tests
{
	public class ControlTests
	{
		/// <summary>
		/// Shows a form holding the controls below the host; called on the UI thread.
		/// </summary>
		static Form ShowForm(params Control[] controls)
		{
			Form form = new Form();
			// Manual start position keeps the Bounds set next from being replaced by default
			// placement.
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = new Rectangle(0, 220, 400, 250);
			form.Controls.AddRange(controls);
			form.Show();
			return form;
		}

		/// <summary>
		/// Runs the action on the UI thread with a shown form holding the controls.
		/// </summary>
		static void OnForm(Action<Form> action, params Control[] controls)
		{
			Ui.Run(() =>
			{
				Form form = ShowForm(controls);
				try
				{
					action(form);
				}
				finally
				{
					form.Close();
				}
			});
		}

		[Fact]
		public void TreeViewMenuOffersOneLevelPerDepthAndActsOnTheClickedNode()
		{
			TreeView tree = new TreeView();
			tree.Dock = DockStyle.Fill;
			TreeNode root = new TreeNode("root");
			root.Tag = "root tag";
			root.Nodes.Add(new TreeNode("child", new[] { new TreeNode("grandchild") }));
			tree.Nodes.Add(root);
			// The menu attaches itself to the tree, which is why the object is not kept.
			new TreeViewContextMenu(tree);
			Form form = Ui.Get(() => ShowForm(tree));
			try
			{
				Rectangle bounds = Ui.Get(() => tree.Nodes[0].Bounds);
				Ui.MoveTo(tree, bounds.X + 5, bounds.Y + bounds.Height / 2);
				// A right click on the root row makes it the clicked node. Escape then closes the
				// real menu, and its items are clicked from code instead.
				Ui.Xdo("click", "3");
				Ui.Xdo("key", "Escape");
				object asked = null;
				EventHandler request = (s, e) => asked = s;
				CistalkSystem.DoItRequest += request;
				Ui.Run(() =>
				{
					Menu.MenuItemCollection items = tree.ContextMenu.MenuItems;
					MenuItem[] levels = items.Cast<MenuItem>().Where(item => item.Text.StartsWith("Level ")).ToArray();
					// One level per tree depth: root, child and grandchild give Level 0 to Level
					// 2, with Level 0 checked while the tree is collapsed.
					Assert.Equal(new[] { "Level 0", "Level 1", "Level 2" }, levels.Select(item => item.Text));
					Assert.True(levels[0].Checked);
					// Level 1 expands the root only, so the child stays collapsed until 'Expand
					// All of This'.
					levels[1].PerformClick();
					Assert.True(tree.Nodes[0].IsExpanded);
					Assert.False(tree.Nodes[0].Nodes[0].IsExpanded);
					items.Cast<MenuItem>().Single(item => item.Text == "Expand All of This").PerformClick();
					Assert.True(tree.Nodes[0].Nodes[0].IsExpanded);
					// Do It raises DoItRequest with the clicked node's Tag as the sender.
					items.Cast<MenuItem>().Single(item => item.Text == "Do It").PerformClick();
				});
				CistalkSystem.DoItRequest -= request;
				Assert.Equal("root tag", asked);

				bounds = Ui.Get(() => tree.Nodes[0].Nodes[0].Bounds);
				Ui.MoveTo(tree, bounds.X + 5, bounds.Y + bounds.Height / 2);
				Ui.Xdo("click", "3");
				Ui.Xdo("key", "Escape");
				Ui.Run(() =>
				{
					tree.ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Delete This").PerformClick();
					Assert.Empty(tree.Nodes[0].Nodes);
				});

				// Over empty space no node is clicked, and the node actions do nothing.
				Ui.Run(() => new TreeViewContextMenu(tree));
				// This point is 5 pixels above the bottom edge, below the only row left after the
				// child was deleted.
				Ui.MoveTo(tree, 5, Ui.Get(() => tree.Height) - 5);
				Ui.Xdo("click", "3");
				Ui.Xdo("key", "Escape");
				Ui.Run(() => tree.ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Delete This").PerformClick());
				// Delete This with no clicked node leaves the root in place.
				Assert.Equal(1, Ui.Get(() => tree.Nodes.Count));
			}
			finally
			{
				Ui.Run(() => form.Close());
			}
		}

		[Fact]
		public void ListViewMenuSwitchesTheViewAndInspects()
		{
			ListView list = new ListView();
			OnForm(form =>
			{
				list.Items.Add(new TaggedListViewItem("item", null, "its tag"));
				new ListViewContextMenu(list);
				ToolStripItemCollection items = list.ContextMenuStrip.Items;
				// Empty texts are the separators, and the indexes below count them, so 4 is
				// Details and 9 is Show Groups.
				Assert.Equal(new[] { "Inspect It", "Inspect Item", "", "LargeIcon", "Details", "SmallIcon", "List", "Tile", "", "Show Groups" }, items.Cast<ToolStripItem>().Select(item => item.Text));
				items[4].PerformClick();
				Assert.Equal(View.Details, list.View);
				bool groups = list.ShowGroups;
				items[9].PerformClick();
				Assert.NotEqual(groups, list.ShowGroups);
				// Show Groups flips the list's ShowGroups, and its check mark follows.
				Assert.Equal(list.ShowGroups, ((ToolStripMenuItem)items[9]).Checked);

				list.FocusedItem = list.Items[0];
				// Inspect It opens an Inspector on the focused item's tag, a string, and the
				// caption names its type with an article; Last picks the window just opened.
				items[0].PerformClick();
				Inspector inspector = Application.OpenForms.OfType<Inspector>().Last();
				Assert.Equal("a String", inspector.Text);
				inspector.Close();
			}, list);
		}

		[Fact]
		public void TextBoxMenuEditsTheTextAndRefusesASecondMenu()
		{
			TextBox box = new TextBox();
			Form form = null;
			ContextMenuStrip strip = null;
			Ui.Run(() =>
			{
				form = ShowForm(box);
				// Setting TextBoxBase attaches the menu strip to the box.
				new TextBoxBaseContextMenu().TextBoxBase = box;
				strip = box.ContextMenuStrip;
				box.Text = "some words";
			});
			try
			{
				Ui.MoveTo(box, 5, 5);
				Ui.Xdo("click", "3");
				Ui.Run(() =>
				{
					Assert.True(strip.Visible);
					strip.Close();
					box.Select(0, 4);
					// The strip is shown again so its items' Enabled state follows the current
					// selection, then closed before its items are clicked from code.
					strip.Show(box, 0, 0);
					Assert.True(strip.Items["Copy"].Enabled);
					strip.Close();
					strip.Items["Copy"].PerformClick();
					strip.Items["Delete"].PerformClick();
					// Selecting 0 to 4 takes 'some', and Copy then Delete leaves ' words'. Paste
					// at the caret restores 'some words', whose ten characters Select All then
					// takes.
					Assert.Equal(" words", box.Text);
					box.Select(0, 0);
					strip.Show(box, 0, 0);
					Assert.False(strip.Items["Copy"].Enabled);
					// With nothing selected, Copy is off, while Paste is on because the clipboard
					// holds 'some'.
					Assert.True(strip.Items["Paste"].Enabled);
					strip.Close();
					strip.Items["Paste"].PerformClick();
					Assert.Equal("some words", box.Text);
					strip.Items["SelectAll"].PerformClick();
					Assert.Equal(10, box.SelectionLength);

					TextBox other = new TextBox();
					other.ContextMenuStrip = new ContextMenuStrip();
					Ui.Answer answer = new Ui.Answer();
					// This box already has a strip, so attaching the menu is refused with a
					// message box raised on this UI thread; its answer is arranged here first.
					Ui.PressOnThisThread("OK", answer, null);
					new TextBoxBaseContextMenu().TextBoxBase = other;
					Assert.Equal("can't yet merge contextmenus...", answer.Text);
				});
			}
			finally
			{
				Ui.Run(() => form.Close());
			}
		}

		[Fact]
		public void ClipBoardSupportCopiesAndCollectsSelectedNodes()
		{
			TreeView tree = new TreeView();
			new ClipBoardSupport(tree);
			OnForm(form =>
			{
				tree.Nodes.Add("alpha");
				tree.Nodes.Add("beta");
				Menu.MenuItemCollection items = tree.ContextMenu.MenuItems;
				tree.SelectedNode = tree.Nodes[0];
				items[0].PerformClick();
				// Items 0 and 1 copy the selected node and collect it. After 'alpha' is copied,
				// collecting 'beta' leaves both lines and the caption counts 2.
				Assert.Equal("alpha" + Environment.NewLine, Clipboard.GetText());
				tree.SelectedNode = tree.Nodes[1];
				items[1].PerformClick();
				Assert.Equal("alpha" + Environment.NewLine + "beta" + Environment.NewLine, Clipboard.GetText());
				Assert.Equal("Sammeln (2)", items[1].Text);
			}, tree);
		}

		[Fact]
		public void NumericTextBoxLetsOnlyNumbersThrough()
		{
			NumericTextBox box = new NumericTextBox();
			NumericTextBox strict = new NumericTextBox();
			strict.HandleComma = false;
			strict.HandleMinus = false;
			strict.Top = 30;
			int pressed = 0;
			box.KeyPress += (s, e) => pressed++;
			Form form = Ui.Get(() => ShowForm(box, strict));
			try
			{
				Ui.MoveTo(box, 5, 5);
				Ui.Xdo("click", "1");
				// Into the default box, '1a.5,x-' becomes '1,5,-': letters are dropped, both '.'
				// and ',' give a comma, and the minus stays.
				Ui.Xdo("type", "--delay", "50", "1a.5,x-");
				Ui.MoveTo(strict, 5, 5);
				Ui.Xdo("click", "1");
				// With comma and minus handling off, '1,2-3.4' keeps only the digits '1234', and
				// the dot is dropped too.
				Ui.Xdo("type", "--delay", "50", "1,2-3.4");
				Assert.Equal("1,5,-", Ui.Get(() => box.Text));
				// The test's own KeyPress handler still sees all seven typed keys, the rejected
				// ones included.
				Assert.Equal(7, pressed);
				Assert.Equal("1234", Ui.Get(() => strict.Text));
			}
			finally
			{
				Ui.Run(() => form.Close());
			}
		}

		[Fact]
		public void RadioButtonGroupBoxValueIsTheCheckedTabIndex()
		{
			RadioButtonGroupBox group = new RadioButtonGroupBox();
			RadioButton three = new RadioButton();
			three.TabIndex = 3;
			RadioButton five = new RadioButton();
			five.TabIndex = 5;
			five.Top = 20;
			group.Controls.AddRange(new Control[] { three, five });
			int changes = 0;
			group.ValueChanged += (s, e) => changes++;
			OnForm(form =>
			{
				Assert.Equal(-1, group.Value);
				group.Value = 5;
				Assert.True(five.Checked);
				Assert.Equal(5, group.Value);
				group.Value = 3;
				Assert.Equal(3, group.Value);
				Assert.False(five.Checked);
				// Setting 5 checks one button; setting 3 checks three and unchecks five, which
				// makes three ValueChanged events in all.
				Assert.Equal(3, changes);
				group.Controls.Remove(three);
				three.Checked = false;
				// A button removed from the group no longer raises ValueChanged.
				Assert.Equal(3, changes);
				group.Value = 9;
				// No button has tab index 9 and none is checked, so Value reads -1.
				Assert.Equal(-1, group.Value);
			}, group);
		}

		[Fact]
		public void HoverButtonShowsTheFrameOfTheMouseState()
		{
			Bitmap strip = new Bitmap(48, 16);
			using (Graphics g = Graphics.FromImage(strip))
			{
				g.Clear(Color.White);
				g.FillRectangle(Brushes.Red, 16, 0, 16, 16);
				// Three 16-pixel frames side by side: white, red and blue.
				g.FillRectangle(Brushes.Blue, 32, 0, 16, 16);
			}
			HoverButton button = new HoverButton();
			button.ImageStrip = strip;
			// Draws the button into a bitmap on the UI thread and samples its center pixel.
			Func<Color> shown = () => Ui.Get(() =>
			{
				using (Bitmap bitmap = new Bitmap(16, 16))
				{
					button.DrawToBitmap(bitmap, new Rectangle(0, 0, 16, 16));
					return bitmap.GetPixel(8, 8);
				}
			});
			Form form = Ui.Get(() => ShowForm(button));
			try
			{
				// The button takes the size of one frame of the strip.
				Assert.Equal(new Size(16, 16), Ui.Get(() => button.Size));
				Ui.MoveTo(button, 8, 8);
				Assert.Equal(Color.Red.ToArgb(), shown().ToArgb());
				Ui.Xdo("mousedown", "1");
				Assert.Equal(Color.Blue.ToArgb(), shown().ToArgb());
				Ui.Xdo("mouseup", "1");
				Ui.MoveTo(form, 150, 50);
				// Once the mouse has left, the hover frame is no longer shown.
				Assert.NotEqual(Color.Red.ToArgb(), shown().ToArgb());
			}
			finally
			{
				Ui.Run(() => form.Close());
			}
		}

		public class Choice
		{
			public string Name { get; set; }
		}

		public class Row
		{
			public Choice Pick { get; set; }
			public List<Choice> NameFiltered { get; set; }
		}

		[Fact]
		public void FilteredComboCellShowsTheDisplayMemberOfItsValue()
		{
			Choice[] all = { new Choice { Name = "one" }, new Choice { Name = "two" } };
			DataGridView grid = new DataGridView();
			grid.AutoGenerateColumns = false;
			DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
			column.CellTemplate = new DataGridViewComboBoxCellFiltered();
			column.DataPropertyName = "Pick";
			column.DisplayMember = "Name";
			column.ValueMember = "Name";
			column.DataSource = all;
			grid.Columns.Add(column);
			OnForm(form =>
			{
				grid.DataSource = new List<Row> { new Row { Pick = all[1], NameFiltered = new List<Choice> { all[0] } } };
				DataGridViewComboBoxCellFiltered cell = (DataGridViewComboBoxCellFiltered)grid.Rows[0].Cells[0];
				Assert.Equal("two", cell.FormattedValue);
				// The row's NameFiltered list holds only 'one', yet the value 'two' still formats
				// by its Name, and the cell keeps the column's full array as its DataSource.
				Assert.Same(all, cell.DataSource);
			}, grid);
		}

		[Fact]
		public void ComboWorkaroundRaisesOnlyAfterACommittedSelection()
		{
			ComboBox combo = new ComboBox();
			combo.Items.AddRange(new object[] { "first", "second" });
			int raised = 0;
			new ComboBoxSelectionChangeWorkaraound(combo).SelectionChangeCommitted += (s, e) => raised++;
			Form form = Ui.Get(() => ShowForm(combo));
			try
			{
				Ui.MoveTo(combo, 5, 5);
				Ui.Xdo("click", "1");
				Ui.Xdo("type", "--delay", "50", "typed");
				// Typing into the box is not a committed selection.
				Assert.Equal(0, raised);
				// The user picks "second" from the drop-down list. Mono commits the selection
				// after the text has followed it, so the event comes at once, and typing after it
				// raises nothing.
				Ui.MoveTo(combo, Ui.Get(() => combo.Width) - 8, 5);
				// A click near the right edge drops the list down.
				Ui.Xdo("click", "1");
				// Then a click inside the open list below the box, where the second item lies.
				Ui.MoveTo(combo, 20, Ui.Get(() => combo.Height) + 22);
				Ui.Xdo("click", "1");
				Assert.Equal("second", Ui.Get(() => combo.Text));
				Assert.Equal(1, raised);
				Ui.Xdo("type", "--delay", "50", "ab");
				Assert.Equal(1, raised);
			}
			finally
			{
				Ui.Run(() => form.Close());
			}
		}

		[Fact]
		public void DragDropTakesFilesFoldersOrText()
		{
			char sep = Path.DirectorySeparatorChar;
			DataObject files = new DataObject(DataFormats.FileDrop, new[] { "/a", "/b" + sep });
			TextBox box = new TextBox();
			new DragDropSupport(box, DragDropData.Files, ";");
			Assert.True(box.AllowDrop);
			Assert.Equal("/a", DragDropSupport.ExpectsFilesOrFolders(files, DragDropData.File));
			// File takes the first path only; Files joins all the paths with ';'.
			Assert.Equal("/a;/b" + sep, DragDropSupport.ExpectsFilesOrFolders(files, DragDropData.Files));
			Assert.Equal("/a" + sep, DragDropSupport.ExpectsFilesOrFolders(files, DragDropData.Folder));
			// Folder and Folders add a trailing separator where one is missing, so '/b' plus a
			// separator is not doubled.
			Assert.Equal("/a" + sep + ";/b" + sep, DragDropSupport.ExpectsFilesOrFolders(files, DragDropData.Folders));
			Assert.Throws<UnexpectedException>(() => DragDropSupport.ExpectsFilesOrFolders(files, (DragDropData)9));
			Assert.Equal("x y", DragDropSupport.ExpectsFilesOrFolders(new DataObject(new[] { "x", "y" }), DragDropData.File));
			Assert.Equal("plain", DragDropSupport.ExpectsFilesOrFolders(new DataObject("plain"), DragDropData.File));
			// Without file names, a string array is joined with spaces, plain text comes back as
			// it is, and an empty data object gives ''.
			Assert.Equal("", DragDropSupport.ExpectsFilesOrFolders(new DataObject(), DragDropData.File));
		}

		[Fact]
		public void FormHelpersWorkOnTheWorldView()
		{
			HostForm host = Ui.Host;
			string record = Ui.RecordOpened();
			Ui.Run(() =>
			{
				Assert.True(GuiHelper.BelongsTo(host, host.cFirst));
				Assert.False(GuiHelper.BelongsTo(host.cFirst, host));
				Assert.Contains(host.cCheck, GuiHelper.GetVisibleControls());
				using (new WaitCursor())
					Assert.True(host.UseWaitCursor);
				Assert.False(host.UseWaitCursor);

				host.cFirst.Text = "12x";
				// Text that is not wholly a number parses as 0.
				Assert.Equal(0, GuiHelper.TryParseInt(host.cFirst));
				host.cFirst.Text = "12";
				Assert.Equal(12, GuiHelper.TryParseInt(host.cFirst));
				Assert.Equal("", GuiHelper.AsString(null));

				Panel panel = new Panel();
				Label hidden = new Label { Visible = false };
				panel.Controls.Add(hidden);
				Label shown = new Label();
				panel.Controls.Add(shown);
				// The hidden label is passed over for the visible one.
				Assert.Same(shown, GuiHelper.GetActiveControl(panel));
				Form demoted = GuiHelper.ReplaceControlCollection(panel, new Form());
				Assert.Same(demoted, panel.Controls.Cast<Control>().Single());
				Assert.False(demoted.TopLevel);
				// Replacing disposes the old children and adds the new control; a Form is made
				// non-top-level so it can sit inside the panel.
				Assert.True(hidden.IsDisposed && shown.IsDisposed);
				Label added = new Label();
				panel.Controls.Add(added);
				GuiHelper.ReplaceControlCollection(panel, new Label());
				Assert.True(demoted.IsDisposed && added.IsDisposed);

				SplitContainer split = new SplitContainer { Width = 200, Panel1MinSize = 30, Panel2MinSize = 40 };
				GuiHelper.TrySetSplitterDistance(split, 5);
				// 5 is below Panel1MinSize, so the distance ends at 30.
				Assert.Equal(30, split.SplitterDistance);

				DataGridView grid = new DataGridView();
				grid.Columns.Add("a", "a");
				grid.Columns.Add("b", "b");
				GuiHelper.SetColumnLayout(grid, "70, 80");
				// Column widths round-trip as a comma-and-space list.
				Assert.Equal("70, 80", GuiHelper.GetColumnLayout(grid));

				TreeNode root = new TaggedTreeNode("root", "key", 1);
				root.Nodes.Add(new TaggedTreeNode("leaf", "key", 2));
				TreeView tree = new TreeView();
				TreeViewSupport.FillExpandSelect(tree, root);
				Assert.Same(root, tree.SelectedNode);
				Assert.True(root.IsExpanded);
				// A TaggedTreeNode's text form is its full path, joined with the tree's
				// PathSeparator.
				Assert.Equal("root" + tree.PathSeparator + "leaf", root.Nodes[0].ToString());
				Assert.Equal("item SubItems:1", new TaggedListViewItem("item", "key", null).ToString());
				Assert.Equal(3, new TaggedMenuItem("menu", null, null, 3).Tag);

				host.cFirst.Focus();
				host.cFirst.SelectAll();
				Assert.True(NativeFunctions.IsCopyPasteKey(Keys.Control | Keys.C));
				// Ctrl+C is handled as a copy of the selected '12'; Ctrl+B and a plain C are not
				// copy-paste keys.
				Assert.Equal("12", Clipboard.GetText());
				Assert.False(NativeFunctions.IsCopyPasteKey(Keys.Control | Keys.B));
				Assert.False(NativeFunctions.IsCopyPasteKey(Keys.C));

				GuiHelper.OpenWindowsExplorer("/some/folder");
			});
			// RecordOpened and Opened capture what would be launched; Explorer receives '/e,' and
			// the folder.
			Assert.Equal("/e,/some/folder", Ui.Opened(record).Trim());

			Form child = Ui.Get(() => ChildActivator.openInWorld(host, typeof(PropertyView).FullName, true, true));
			Assert.IsType<PropertyView>(child);
			// Asking again for the same type while that window is open returns the same window.
			Assert.Same(child, Ui.Get(() => ChildActivator.openInWorld(host, typeof(PropertyView).FullName, true, true)));
			Ui.Run(() => child.Close());
			Form another = Ui.Get(() => ChildActivator.openInWorld(host, typeof(PropertyView).FullName, true, true));
			// Once the first window is closed, a new one is made.
			Assert.NotSame(child, another);
			Ui.Run(() => another.Close());
		}
	}
}
