/*
 * Checks the text, formatting and small utility helpers: line splitting and reshaping, wrapping
 * and clipboard access, hex dumps, comparers, change notification, and name, type and time
 * helpers. Each test feeds fixed inputs and compares exact results, so the expected values also
 * record each helper's rules. Counted and PluginEntry are minimal subclasses that let base-class
 * behaviour be observed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Peltaro.Text;
using Peltaro.Time;
using Peltaro.Toolkit;
using Peltaro.Windows.Forms;
using Xunit;

namespace Peltaro.Tests
{
	public class Counted : NotifyPropertyChanged
	{
		string _name;

		public string Name
		{
			get { return _name; }
			// Passing the setter's own method lets the base report the change as Name. The field
			// is set, and the event raised, only when the value differs.
			set { CheckPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod(), ref _name, value); }
		}
	}

	public class PluginEntry : AssemblyEntry
	{
	}

	public class TextTests
	{
		[Fact]
		public void TextStringSplitsEscapesAndReshapesText()
		{
			// CRLF, a lone CR and LF each end a line. GetLine(2, 2) starts at column 2 of three,
			// giving ree; a line or column past the end gives an empty string.
			TextString text = new TextString("one\r\ntwo\rthree\n");
			Assert.Equal("two", text.GetLine(1));
			Assert.Equal("ree", text.GetLine(2, 2));
			Assert.Equal("", text.GetLine(3));
			Assert.Equal("", text.GetLine(0, 9));
			Assert.Equal(new[] { "one", "two", "three", "" }, TextString.GetLines("one\r\ntwo\rthree\n"));
			Assert.Empty(TextString.GetLines(""));
			Assert.Equal("a" + Environment.NewLine + "b" + Environment.NewLine, new TextString(new[] { "a", "b" }).Text);
			Assert.Equal("b", new TextString(new[] { "a", "b" }).GetLine(1));

			string raw = "tab\tcr\rlf\nbar|back\\";
			// Tab, CR and LF become backslash letters, a vertical bar becomes \0x7C, and a
			// backslash is doubled; Unescaped reverses each of these.
			string escaped = TextString.Escaped(raw);
			Assert.Equal("tab\\tcr\\rlf\\nbar\\0x7Cback\\\\", escaped);
			Assert.Equal(raw, TextString.Unescaped(escaped));
			Assert.Equal("[TODO:\\0x41]", TextString.Unescaped("\\0x41"));

			// With false, ModifyTabs puts a tab before every line, but not after a final newline.
			// With true, it removes one leading tab or one space per line.
			Assert.Equal("\ta\r\n\tb", TextString.ModifyTabs("a\r\nb", false));
			Assert.Equal("\ta\r\n", TextString.ModifyTabs("a\r\n", false));
			Assert.Equal("\tone\n\ttwo\n", TextString.ModifyTabs("one\ntwo\n", false));
			Assert.Equal("a\r\n b", TextString.ModifyTabs("\ta\r\n  b", true));
			// A lone LF or CR becomes CRLF, so x\r\ry\r gives two line breaks after x.
			Assert.Equal("a\r\nb\r\nc\r\n", TextString.NormalizeCrLf("a\nb\rc\r\n"));
			Assert.Equal("x\r\n\r\ny\r\n", TextString.NormalizeCrLf("x\r\ry\r"));
			Assert.Equal("an Apple", TextString.NounWithArticle("Apple"));
			Assert.Equal("a Pear", TextString.NounWithArticle("Pear"));
			Assert.Equal("x", TextString.TrimWhitespace("\r\n \tx\t"));
			Assert.Equal(new[] { "a", "b", "c" }, TextString.Sort(new[] { "c", "a", "b" }));
			Assert.Equal(1, TextString.GetNewlineCount("a\r\nb\rc"));
			// Offset 4 is the d after the LF at offset 2, so it sits in column 1. A line starts
			// after an LF but not after a lone CR.
			Assert.Equal(1, TextString.GetCharColumn("ab\ncd", 4));
			Assert.True(TextString.IsStartOfLine("ab\ncd", 3));
			Assert.False(TextString.IsStartOfLine("ab\rcd", 3));

			JoinedText joined = new JoinedText(" + ");
			joined.Append("a");
			joined.Append("b");
			Assert.Equal("a + b", joined.ToString());
		}

		[Fact]
		public void CharWrappedBreaksLinesToTheWidthAndClipboardText()
		{
			Ui.Run(() =>
			{
				using (Font font = new Font(FontFamily.GenericMonospace, 10))
				{
					// A 45-pixel width forces the ten letters onto several lines whose pieces join
					// back to the original, while the explicit break keeps xy as the last line.
					string[] lines = TextString.GetLines(TextString.CharWrapped("abcdefghij\nxy", font, 45, Ui.Host.Handle));
					Assert.True(lines.Length > 2);
					Assert.Equal("abcdefghij", string.Concat(lines.Take(lines.Length - 1)));
					Assert.Equal("xy", lines.Last());
				}
				Clipboard.SetText("clipped");
				Assert.Equal("clipped", TextString.FromClipboard());
				Clipboard.Clear();
				Assert.Equal("", TextString.FromClipboard());
			});
		}

		[Fact]
		public void HexDumpsPadTheLastLine()
		{
			byte[] bytes = Enumerable.Range(0x41, 22).Select(b => (byte)b).ToArray();
			bytes[1] = 0x0A;
			string[] lines = Hexer.AsHexDump(bytes).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			// Hex pairs come in groups of four separated by two spaces, then three spaces and the
			// characters, with LF shown as a dot. That is 4 x 11 + 3 x 2 = 50 hex characters plus
			// 3 spaces, so the text starts at column 53.
			Assert.Equal("41 0A 43 44  45 46 47 48  49 4A 4B 4C  4D 4E 4F 50   A.CDEFGHIJKLMNOP", lines[0]);
			// The last line's 18 hex characters are padded with 35 spaces, and 18 + 35 = 53, so
			// its text lines up with the first line's.
			Assert.Equal("51 52 53 54  55 56" + new string(' ', 35) + "QRSTUV", lines[1]);
			Assert.Equal(lines[0].IndexOf("A.C"), lines[1].IndexOf("QRSTUV"));
			Assert.Equal(Environment.NewLine, Hexer.AsHexDump(new byte[0]));

			string dump = Hexer.ToHex(new MemoryStream(new byte[] { 1, 2 }));
			Assert.StartsWith("System.IO.MemoryStream" + Environment.NewLine + Environment.NewLine + "01 02", dump);
			Assert.Contains("StreamWriter" + Environment.NewLine + "53 79", dump);
			Assert.Contains("XmlSerializer" + Environment.NewLine + "<?xml", Hexer.ToHex(new Note()));
			Assert.Contains("BinaryFormatter" + Environment.NewLine, Hexer.ToHex("text"));
		}

		[Fact]
		public void SmallHelpers()
		{
			List<ControlTests.Choice> choices = new[] { "b", "c", "a" }.Select(n => new ControlTests.Choice { Name = n }).ToList();
			PropertyDescriptor name = TypeDescriptor.GetProperties(typeof(ControlTests.Choice))["Name"];
			choices.Sort(new PropertyComparer<ControlTests.Choice>(name, ListSortDirection.Descending));
			Assert.Equal("cba", string.Concat(choices.Select(c => c.Name)));
			choices.Sort(new PropertyComparer<ControlTests.Choice>(name, ListSortDirection.Ascending));
			Assert.Equal("abc", string.Concat(choices.Select(c => c.Name)));

			Counted counted = new Counted();
			List<string> changed = new List<string>();
			counted.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			counted.Name = "x";
			counted.Name = "x";
			counted.Name = null;
			// Setting the same value twice raises the event once, and null counts as a change.
			Assert.Equal(new[] { "Name", "Name" }, changed);

			Assert.Equal("5 Five", new UlongStringPair(5, "Five").ToString());
			Assert.Equal("Five=5", new UlongStringPair(5, "Five", "{1}={0}").ToString());
			// StrokeZero keeps the date and drops the time of day, and a first of January can fall
			// in week 53.
			Assert.Equal(new DateTime(2024, 3, 1), DateTimeUtil.StrokeZero(new DateTime(2024, 3, 1, 13, 14, 15)));
			Assert.Equal(53, DateTimeUtil.GetWeekOfYear(new DateTime(2021, 1, 1)));
			Assert.Null(DateTimeUtil.NullIfNoTicks(new DateTime()));

			char sep = Path.DirectorySeparatorChar;
			// Backslashed appends one separator, even to an empty string. UnBackslashed strips
			// every trailing separator, and UnRooted turns a leading separator into an underscore.
			Assert.Equal("a" + sep, IoNames.Backslashed("a"));
			Assert.Equal("a", IoNames.UnBackslashed("a" + sep + sep));
			Assert.Equal(sep.ToString(), IoNames.Backslashed(""));
			Assert.Equal("_tmp" + sep + "x", IoNames.UnRooted(sep + "tmp" + sep + "x"));
			Assert.True(IoNames.IsInvalidFileName("a\0b"));
			Assert.False(IoNames.IsInvalidFileName("ab"));
			Assert.Matches(@"^f\.\d{6}\.\d{6}\.\d{3}\.bak$", IoNames.TimedBackupName("f"));
			Assert.Equal("plain.txt", IoNames.EnsureFolderExistsForFilename("plain.txt"));

			Assert.IsType<Note>(TypeHelper.CreateInstance(typeof(Note).AssemblyQualifiedName));
			Assert.Null(TypeHelper.CreateInstance("No.Such.Type"));
			Assert.Equal(typeof(CheckBox), TypeHelper.GetCustomAttribute<CommandUiAttribute>(new TestTick()).ControlType);

			TypeConverter converter = TypeDescriptor.GetConverter(typeof(UiDescriptor));
			string topic = converter.ConvertToString(new UiDescriptor(42));
			Assert.Equal("42", topic);
			Assert.Equal(42, ((UiDescriptor)converter.ConvertFromString(topic)).TopicId);

			Assert.Equal("Plugin", new PluginEntry().Name);
		}

		[Fact]
		public void DurationAndTimeCounterMeasureMilliseconds()
		{
			Duration duration = new Duration();
			TimeCounter counter = new TimeCounter();
			Thread.Sleep(50);
			double measured = counter.Duration;
			Assert.InRange(measured, 45, 500);
			// The bounds of 45 to 500 ms allow for scheduling slack. The ms suffix and separators
			// are removed before the duration text is parsed.
			Assert.InRange(int.Parse(duration.Milliseconds.Replace(" ms", "").Replace(",", "").Replace(".", "")), 45, 500);
			Assert.Matches(@"^dt=[\d.,]+ ms$", counter.GetTime());
			counter.Reset();
			Assert.InRange(counter.Duration, 0, 40);
		}
	}
}
