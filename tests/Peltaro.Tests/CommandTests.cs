/*
 * Exercises the command framework through small Command subclasses: lookup and execution by type,
 * full name and UI name, the naming rule, the choice among same-named commands, binding to a
 * visible control, refusal of re-entry, the Edit commands and the enabling of toolbar items. Most
 * calls run on the UI thread through Ui.Run or Ui.Get. Static counters are read before and after
 * each action, so earlier runs don't matter.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Peltaro.Cistalk;
using Peltaro.Cmd;
using Xunit;

namespace Peltaro.Tests
{
	public class TestPing : Command
	{
		/// <summary>
		/// Counts runs across the whole process; the test reads it first and checks the difference.
		/// </summary>
		public static int Runs;

		public override void Execute()
		{
			Runs++;
			// Echoing the arguments lets the test check what Execute<TestPing>(1, "two") handed
			// over.
			Result = Arguments;
		}
	}

	public class TestAgain : Command
	{
		public static int Runs;
		/// <summary>
		/// Starts non-null, so a null afterwards proves the nested call ran and returned without an
		/// exception.
		/// </summary>
		public static Exception Inner = new Exception("not run");

		public override void Execute()
		{
			Runs++;
			// Runs the same command again while it is still executing; the test expects this inner
			// call to be refused and logged, so Runs rises only once.
			Inner = Commands.Execute<TestAgain>();
		}
	}

	[CommandUi(typeof(CheckBox))]
	public class TestTick : Command
	{
		CheckBox _box;

		public CheckBox CheckBox
		{
			set { _box = value; }
		}

		public override bool CanExecute()
		{
			// The command can run only while its bound check box is enabled; the test disables the
			// box to get the refusal.
			return _box.Enabled;
		}

		public override void Execute()
		{
			_box.Checked = !_box.Checked;
		}
	}

	/// <summary>
	/// An abstract step of a command hierarchy: no command of its own, and the host still starts.
	/// </summary>
	public abstract class TestAbstractPick : Command
	{
	}

	public class TestPick : TestAbstractPick
	{
		public static string Ran;

		public override void Execute()
		{
			// Records the runtime type, so the test learns which of the same-named Pick classes
			// ran.
			Ran = GetType().FullName;
		}
	}

	namespace Deeper
	{
		public class TestPick : Tests.TestPick
		{
		}
	}

	namespace A
	{
		public class TestTie : Command
		{
			public static int Runs;

			public override void Execute()
			{
				Runs++;
			}
		}
	}

	namespace B
	{
		/// <summary>
		/// Unlike the Pick pair, both Tie classes sit at the same namespace depth, and the test
		/// expects them to tie even though B derives from A.
		/// </summary>
		public class TestTie : A.TestTie
		{
		}
	}

	public class CommandTests
	{
		[Fact]
		public void CommandsAreFoundAndRunByTypeFullNameAndUiName()
		{
			HostForm host = Ui.Host;
			Command ping = Commands.GetCommand<TestPing>();
			Assert.Equal("Test.Ping", ping.Name);
			Assert.Contains(ping, Commands.FindCommands("Test.Ping"));
			int runs = TestPing.Runs;
			// Execute returns null on success; its params arguments reach the command as one
			// object array.
			Assert.Null(Ui.Get(() => Commands.Execute<TestPing>(1, "two")));
			Assert.Equal(new object[] { 1, "two" }, (object[])ping.Result);
			Ui.Run(() => Commands.ExecuteFullName(typeof(TestPing).FullName));
			Ui.Run(() => Commands.TryExecute("Test.Ping", new object[0]));
			// Three runs above: generic, by full name and by UI name.
			Assert.Equal(runs + 3, TestPing.Runs);

			// The answer is arranged before the call, which shows a message box for the unknown
			// name and then returns the exception.
			Ui.Answer answer = Ui.Press("OK");
			Exception missing = Ui.Get(() => Commands.ExecuteFullName("No.Such.Command"));
			Assert.Equal("NotImplemented", Assert.IsType<UnexpectedException>(missing).Why);
			Assert.Equal("Command 'No.Such.Command' not found.", answer.Text);

			string[] list = Commands.GetCommandList();
			Assert.Contains("Edit.Copy\tPeltaro.Cmd.EditCopy", list);
			Assert.Contains("Edit.SelectAll\tPeltaro.Cmd.EditSelectAll", list);
			// Lines read 'UiName<tab>FullName' and come sorted by current culture.
			Assert.Equal(list.OrderBy(line => line, StringComparer.CurrentCulture), list);
		}

		[Fact]
		public void BuildCommandNameSplitsAtTheSecondCapitalAndStopsAtAnUnderscore()
		{
			// The name splits before the second capital: 'OpenFileDialog' gives 'Open' + '.' +
			// 'FileDialog'. A leading lowercase prefix is skipped and an underscore ends the name.
			// With one capital or none, the missing parts stay empty.
			Assert.Equal("Open.FileDialog", Command.BuildCommandName("OpenFileDialog"));
			Assert.Equal("Edit.Copy", Command.BuildCommandName("cEditCopy"));
			Assert.Equal("Edit.Undo", Command.BuildCommandName("EditUndo_Click"));
			Assert.Equal("File.", Command.BuildCommandName("File"));
			Assert.Equal(".", Command.BuildCommandName("lower"));
		}

		[Fact]
		public void TryExecuteRunsTheMostSpecificCommandAndRefusesATie()
		{
			Ui.Run(() => Commands.TryExecute("Test.Pick", new object[0]));
			Assert.Equal(typeof(Deeper.TestPick).FullName, TestPick.Ran);

			int runs = A.TestTie.Runs;
			Ui.Answer answer = Ui.Press("OK");
			Ui.Run(() => Commands.TryExecute("Test.Tie", new object[0]));
			// The tie is refused with a message box and neither class runs, so the counter stays
			// put.
			Assert.Equal("command target not resolved (Test.Tie)", answer.Text);
			Assert.Equal(runs, A.TestTie.Runs);
		}

		[Fact]
		public void ACommandIsBoundToAVisibleControlAndRefusedWhenItCannotRun()
		{
			HostForm host = Ui.Host;
			bool before = Ui.Get(() => host.cCheck.Checked);
			Assert.Null(Ui.Get(() => Commands.Execute<TestTick>()));
			Assert.NotEqual(before, Ui.Get(() => host.cCheck.Checked));

			// A hidden check box on the form is passed over for the visible one in a panel.
			CheckBox inPanel = new CheckBox();
			Panel panel = new Panel();
			panel.Controls.Add(inPanel);
			Ui.Run(() =>
			{
				host.Controls.Add(panel);
				host.cCheck.Visible = false;
			});
			try
			{
				Assert.Null(Ui.Get(() => Commands.Execute<TestTick>()));
				Assert.True(inPanel.Checked);
				// The form's own box keeps the state from the first run, so it was not toggled
				// again.
				Assert.NotEqual(before, host.cCheck.Checked);
			}
			finally
			{
				Ui.Run(() =>
				{
					host.Controls.Remove(panel);
					host.cCheck.Visible = true;
				});
			}

			Ui.Run(() => host.cCheck.Enabled = false);
			try
			{
				Ui.Answer answer = Ui.Press("OK");
				Exception refused = Ui.Get(() => Commands.Execute<TestTick>());
				Assert.Equal("Command Peltaro.Tests.TestTick can't execute.", refused.Message);
				// The refusal is returned, kept as the command's Exception and shown to the user.
				Assert.Same(refused, Commands.GetCommand<TestTick>().Exception);
				Assert.Equal("Command Peltaro.Tests.TestTick can't execute.", answer.Text);
			}
			finally
			{
				Ui.Run(() => host.cCheck.Enabled = true);
			}
		}

		[Fact]
		public void ARunningCommandRefusesToBeEnteredAgain()
		{
			int runs = TestAgain.Runs;
			Assert.Null(Ui.Get(() => Commands.Execute<TestAgain>()));
			Assert.Equal(runs + 1, TestAgain.Runs);
			Assert.Null(TestAgain.Inner);
			// The refused inner call leaves its trace in the last log line.
			Assert.EndsWith("|already executing|Peltaro.Tests.TestAgain|", Ui.LogLines().Last());
		}

		[Fact]
		public void EditCommandsActOnTheFocusedTextBox()
		{
			HostForm host = Ui.Host;
			Ui.Run(() =>
			{
				host.cFirst.Text = "hello";
				host.cSecond.Text = "";
				host.cFirst.Focus();
				Commands.Execute<EditSelectAll>();
				Assert.Equal(5, host.cFirst.SelectionLength);
				Commands.Execute<EditCopy>();
				Assert.Equal("hello", Clipboard.GetText());
				Commands.Execute<EditCut>();
				Assert.Equal("", host.cFirst.Text);
				Commands.Execute<EditUndo>();
				Assert.Equal("hello", host.cFirst.Text);
			});
			Ui.Run(() =>
			{
				host.cSecond.Focus();
				Commands.Execute<EditPaste>();
				Assert.Equal("hello", host.cSecond.Text);
			});
		}

		[Fact]
		public void ToolbarItemsRunTheirCommandsAndAreEnabledOnlyWhenTheyCan()
		{
			HostForm host = Ui.Host;
			Ui.Run(() => host.cCheck.Focus());
			// Ui.Idle lets pending idle work run before the items' Enabled state is read.
			Ui.Idle();
			Assert.False(Ui.Get(() => host.cEditCopy.Enabled));
			Assert.False(Ui.Get(() => host.cEditSelectAll.Enabled));
			Assert.Contains("Edit.Copy", CistalkSystem.CommandUis.CmdUiNames);

			Ui.Run(() =>
			{
				host.cFirst.Text = "toolbar";
				host.cFirst.Focus();
			});
			Ui.Idle();
			Assert.True(Ui.Get(() => host.cEditCopy.Enabled));
			Assert.True(Ui.Get(() => host.cEditSelectAll.Enabled));
			Ui.Run(() =>
			{
				host.cEditSelectAll.PerformClick();
				Assert.Equal(7, host.cFirst.SelectionLength);
				host.cEditCopy.PerformClick();
				Assert.Equal("toolbar", Clipboard.GetText());
				host.cCheck.Focus();
				// Update refreshes the items at once, without waiting for idle.
				CommandUis.Update();
				Assert.False(host.cEditCopy.Enabled);
			});
		}
	}
}
