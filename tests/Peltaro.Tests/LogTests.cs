/*
 * Tests the logging facade: how entries are written to the log file and passed to subscribers,
 * which message boxes they raise and what those return, and how the user request dialog formats
 * its text. It also covers the crash report, the resources, the clipboard helpers and the log list
 * control. Message boxes are answered by Ui.Press, which is arranged before the call that shows
 * them. Log lines are read back with Ui.LogLines and checked by their trailing fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peltaro.Design;
using Peltaro.Windows.Forms;
using Xunit;

namespace Peltaro.Tests
{
	public class LogTests
	{
		[Fact]
		public void EntriesGoEscapedToTheLogFileAndToSubscribers()
		{
			List<LogEventArgs> yielded = new List<LogEventArgs>();
			LogEventHandler handler = (s, e) => yielded.Add(e);
			Log.Yield += handler;
			try
			{
				// Log lines are pipe-separated, so a tab is written as backslash-t, a pipe as
				// \0x7C and a backslash doubled, as the expected line below shows.
				Log.Trace("tab\there", "pipe|and\\");
				// A null argument is formatted as '(null)'.
				Log.Audit("{0} of {1}", 1, null);
				// Called on a worker thread, Log.Unit must return within five seconds.
				Assert.True(System.Threading.Tasks.Task.Run(() => Log.Unit("no box")).Wait(5000));
			}
			finally
			{
				Log.Yield -= handler;
			}
			string[] lines = Ui.LogLines();
			// After the category letter come the caller's namespace, class and method, then each
			// message, with every field closed by a pipe.
			Assert.EndsWith("|T|Peltaro.Tests|LogTests|EntriesGoEscapedToTheLogFileAndToSubscribers|tab\\there|pipe\\0x7Cand\\\\|", lines[lines.Length - 3]);
			Assert.EndsWith("|A|Peltaro.Tests|LogTests|EntriesGoEscapedToTheLogFileAndToSubscribers|1 of (null)|", lines[lines.Length - 2]);
			Assert.EndsWith("|no box|", lines[lines.Length - 1]);
			Assert.Equal(new[] { LogCategory.Trace, LogCategory.Audit, LogCategory.UnitTest }, yielded.Select(e => e.Category).ToArray());
			// The counters of consecutive entries differ by one.
			Assert.Equal(yielded[0].Counter + 1, yielded[1].Counter);
		}

		[Fact]
		public void StatusAndProgressGoOnlyToTheirHandlersWhenSubscribed()
		{
			LogEventArgs status = null;
			LogEventHandler handler = (s, e) => status = e;
			Log.YieldStatusInfo += handler;
			try
			{
				// With a status handler subscribed, Status returns OK and the entry reaches only
				// the handler, not the file.
				Assert.Equal(DialogResult.OK, Log.Status("busy"));
			}
			finally
			{
				Log.YieldStatusInfo -= handler;
			}
			Assert.Equal("busy", status.Messages[0]);
			Assert.DoesNotContain(Ui.LogLines(), line => line.EndsWith("|busy|"));

			Log.Progress("unheard");
			// Progress with no handler subscribed is written to the file under category P.
			Assert.EndsWith("|P|Peltaro.Tests|LogTests|StatusAndProgressGoOnlyToTheirHandlersWhenSubscribed|unheard|", Ui.LogLines().Last());
		}

		[Fact]
		public void ThrowLogsBeforeItThrows()
		{
			Exception thrown = null;
			Ui.Answer answer = Ui.Press("OK");
			Ui.Run(() => thrown = Record.Exception(() => Log.Throw("gone")));
			Assert.Equal("Log.Throw", thrown.Message);
			// The message goes to a box and to the X entry, while the thrown exception carries
			// only 'Log.Throw'.
			Assert.Equal("gone", answer.Text);
			string[] lines = Ui.LogLines();
			Assert.Contains("|X|Peltaro.Tests|", lines[lines.Length - 2]);
			// The X entry is second to last because the dialog's answer is logged last, as in the
			// message box test below.
			Assert.EndsWith("|gone|", lines[lines.Length - 2]);
		}

		[Fact]
		public void MessageBoxesAskTheUserAndReturnTheAnswer()
		{
			Ui.Answer answer = Ui.Press("No");
			Assert.Equal(DialogResult.No, Ui.Get(() => Log.MsgBoxYesNo("Delete {0}?", "x")));
			Assert.Equal("Delete x?", answer.Text);
			// Boxes are captioned with the product name and version, and the answer ends the log.
			Assert.Equal(Configuration.Globals.ProductName + " " + Configuration.Globals.ProductVersion, answer.Caption);
			Assert.EndsWith("|No|", Ui.LogLines().Last());

			Ui.Press("Retry");
			Assert.Equal(DialogResult.Retry, Ui.Get(() => Log.MsgBoxAbortRetryIgnore("again?")));
			Ui.Press("Cancel");
			Assert.Equal(DialogResult.Cancel, Ui.Get(() => Log.MsgBoxYesNoCancel("sure?")));
			Ui.Press("OK");
			Assert.Equal(DialogResult.OK, Ui.Get(() => Log.Warning("careful")));
		}

		[Fact]
		public void ExceptionListsTheWholeChain()
		{
			Exception chain = new InvalidOperationException("outer", new ArgumentException("inner"));
			Ui.Answer answer = Ui.Press("OK");
			Ui.Run(() => Log.Exception(chain, "while {0}", "saving"));
			// The format gets the outer message in place of {0}; inner messages follow on their
			// own lines.
			Assert.Equal("while outer" + Environment.NewLine + "inner", answer.Text);
			string[] lines = Ui.LogLines();
			Assert.Contains("System.InvalidOperationException: outer", lines[lines.Length - 4]);
			Assert.Contains("System.ArgumentException: inner", lines[lines.Length - 3]);
			// The file gets one line per exception in the chain, outer first, then the escaped box
			// text.
			Assert.EndsWith("|" + Text.TextString.Escaped(answer.Text) + "|", lines[lines.Length - 2]);
		}

		[Fact]
		public void UserRequestFormatsOnlyWhenTheArgumentsMatchThePlaceholders()
		{
			Func<LogCategory, string[], Ui.Answer> show = (category, messages) =>
			{
				Ui.Answer answer = Ui.Press(category == LogCategory.Todo ? "Ignore" : "OK");
				Ui.Run(() => new LogUserRequest(new LogEventArgs(DateTime.Now, 0, category, "Ns", "Type", "Method", messages)).ShowDialog());
				return answer;
			};
			Assert.Equal("a of b", show(LogCategory.Information, new[] { "{0} of {1:G}", "a", "b" }).Text);
			string nl = Environment.NewLine;
			Assert.Equal("Ns.Type.Method" + nl, show(LogCategory.Warning, null).Text);
			// Two placeholders but only one argument give the caller's full method name, a blank
			// line, then each message numbered and between pipes.
			Assert.Equal("Ns.Type.Method" + nl + nl + "[0] |{0} of {1}|" + nl + "[1] |a|", show(LogCategory.Error, new[] { "{0} of {1}", "a" }).Text);
			Assert.Equal("plain", show(LogCategory.Warning, new[] { "plain" }).Text);
			Ui.Answer todo = show(LogCategory.Todo, new[] { "{0}", "a" });
			Assert.Equal("Ns.Type.Method" + nl + nl + "[0] |{0}|" + nl + "[1] |a|", todo.Text);
			Assert.EndsWith(" - Todo", todo.Caption);
			// The last answer is kept in the static Answer.
			Assert.Equal(DialogResult.Ignore, LogUserRequest.Answer);
		}

		[Fact]
		public void CrashReportIsWrittenBesideTheLog()
		{
			// Runs a separate host process told to crash and returns its log lines.
			string[] lines = Ui.RunHostProcess("crash");
			string error = lines.First(line => line.Contains("|E|Peltaro|Log|FatalExceptionHandling|"));
			// The eighth pipe field holds the message that names the report file.
			string report = error.Split('|')[7].Replace("A fatal error occurred. The report is written to ", "").TrimEnd('.');
			Assert.True(File.Exists(report));
			// The report sits beside the log, and its name ends in Exception plus three digit
			// groups of six, six and three.
			Assert.Matches(@"Exception\.\d{6}\.\d{6}\.\d{3}\.txt$", report);
			string text = File.ReadAllText(report);
			Assert.Contains("Message:\r\ncrash while painting\r\n", text);
			Assert.Contains("System.InvalidOperationException: crash while painting", text);
			Assert.Contains(Path.GetDirectoryName(report), text.Replace('\\', '/'));
		}

		[Fact]
		public void ResourcesHoldEveryTextAndImageTheCodeReads()
		{
			foreach (System.Reflection.PropertyInfo resource in typeof(Properties.Resources).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				if (resource.Name != "Culture")
					Assert.NotNull(resource.GetValue(null));
			Assert.Equal(new Size(120, 20), Properties.Resources.halos.Size);
			string[] values = { "product", "version", "log", "message", "exception", "date", "time" };
			string text = string.Format(Properties.Resources.FatalErrorText, values);
			// The fatal error template uses all seven placeholders, {0} to {6}.
			Assert.All(values, value => Assert.Contains(value, text));
		}

		[Fact]
		public void UnexpectedOffersTheDetailsOnTheClipboard()
		{
			Ui.Answer answer = Ui.Press("Yes");
			Ui.Run(() => Unexpected.Show(new Exception("first fault")));
			Assert.Contains("first fault", answer.Text);
			Ui.Press("Yes");
			Ui.Run(() => Unexpected.Show(new Exception("second fault")));
			string clip = Ui.Get(() => Clipboard.GetText());
			Assert.Contains("first fault", clip);
			// Answering Yes puts the details on the clipboard, and a later fault adds to what is
			// already there.
			Assert.Contains("second fault", clip);
		}

		[Fact]
		public void LogListBoxShowsEntriesAndItsMenuCopiesCollectsDeletesAndShowsTheFolder()
		{
			string record = Ui.RecordOpened();
			Ui.Run(() =>
			{
				Form form = new Form();
				LogListBox list = new LogListBox();
				form.Controls.Add(list);
				form.Show();
				try
				{
					Log.Trace("first|entry");
					Log.Trace("second");
					Assert.Equal(2, list.Items.Count);
					Assert.Equal("second", ((LogEventArgs)list.Items[1]).Messages[0]);

					Menu.MenuItemCollection menu = list.ContextMenu.MenuItems;
					Assert.Equal(new[] { "Timed", "-", "Copy", "Collect", "Delete", "-", "Open in Associated Application (.log, mostly Notepad)", "Open in Windows Explorer", "-", "Tabstops (Inspector)", "Tabstops (PropertyView)" },
						menu.Cast<MenuItem>().Select(item => item.Text));
					list.SelectedIndex = 0;
					menu[2].PerformClick();
					// Copy puts the selected entry's line on the clipboard with its pipe
					// unescaped.
					Assert.EndsWith("first|entry|" + Environment.NewLine, Clipboard.GetText());
					menu[3].PerformClick();
					Assert.Equal(2, Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length);
					// Collect after Copy leaves two lines, and the caption counts them.
					Assert.Equal("Sammeln (2)", menu[3].Text);

					menu[0].PerformClick();
					Assert.True(list.Timed);
					// Timed prefixes each entry with the date.
					Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd|"), list.Items[0].ToString());
					menu[0].PerformClick();
					Assert.False(list.Timed);

					menu[7].PerformClick();
					// Open in Windows Explorer is recorded and checked after the UI run; Delete
					// then empties the list.
					menu[4].PerformClick();
					Assert.Empty(list.Items);
				}
				finally
				{
					form.Close();
				}
			});
			// Log.Yields is the log file's path, and Explorer gets its folder.
			Assert.Equal("/e," + Path.GetDirectoryName(Log.Yields), Ui.Opened(record).Trim());
		}

		[Fact]
		public void BackdoorDialogAnswersAndReopensWhereItWasClosed()
		{
			Ui.Answer answer = Ui.Press("No", dialog => dialog.Location = new Point(40, 50));
			LogBackdoor first = Ui.Get(() => LogBackdoor.showDialog("text", "caption", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
			Assert.Equal(DialogResult.No, first.Answer);
			Assert.Equal("caption", answer.Caption);
			Assert.NotNull(Ui.Get(() => ((PictureBox)first.Controls["myPictureBox"]).Image));

			Point location = Point.Empty;
			Ui.Press("OK", dialog => location = dialog.Location);
			LogBackdoor second = Ui.Get(() => LogBackdoor.showDialog("text", "caption", MessageBoxButtons.OK, MessageBoxIcon.Hand));
			// The first dialog was moved to (40, 50) before it was answered; the second reads its
			// location when shown.
			Assert.Equal(new Point(40, 50), location);
			Assert.Equal(DialogResult.OK, second.Answer);
			Assert.Equal(new[] { "ShowLog", "Break", "Terminate" }, Ui.Get(() => ((ToolStrip)second.Controls["myToolStrip"]).Items.Cast<ToolStripItem>().Select(item => item.Text).ToArray()));
		}

		[Fact]
		public void DesignerVerbCopiesTheLogFileName()
		{
			DesignerVerbCollection verbs = new LogListBoxDesigner().Verbs;
			Assert.Equal("Clipboard Copy Log Filename", Assert.Single(verbs.Cast<DesignerVerb>()).Text);
			Ui.Run(() => verbs[0].Invoke());
			// The single verb copies the log file path, Log.Yields, to the clipboard.
			Assert.Equal(Log.Yields, Ui.Get(() => Clipboard.GetText()));
		}
	}
}
