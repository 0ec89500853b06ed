using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Peltaro.Cistalk;
using Peltaro.Cmd;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Peltaro.Tests
{
	/// <summary>
	/// The host program's main form: two text boxes, a check box and a toolbar whose items are
	/// named after the Edit commands, registered once shown.
	/// </summary>
	public class HostForm : Form
	{
		public TextBox cFirst = new TextBox();
		public TextBox cSecond = new TextBox();
		public CheckBox cCheck = new CheckBox();
		public ToolStrip cBar = new ToolStrip();
		public TD.SandBar.ButtonItem cEditCopy = new TD.SandBar.ButtonItem();
		public DevComponents.DotNetBar.ButtonItem cEditSelectAll = new DevComponents.DotNetBar.ButtonItem();

		public HostForm()
		{
			Name = "HostForm";
			StartPosition = FormStartPosition.Manual;
			Bounds = new Rectangle(0, 0, 400, 200);
			cFirst.Name = "cFirst";
			cFirst.SetBounds(10, 40, 200, 20);
			cSecond.Name = "cSecond";
			cSecond.SetBounds(10, 70, 200, 20);
			cCheck.Name = "cCheck";
			cCheck.SetBounds(10, 100, 100, 20);
			cEditCopy.Text = "Copy";
			cEditSelectAll.Text = "Select All";
			cBar.Items.AddRange(new ToolStripItem[] { cEditCopy, cEditSelectAll });
			Controls.AddRange(new Control[] { cFirst, cSecond, cCheck, cBar });
			Shown += (s, e) => CommandUis.RegisterControls(this);
		}
	}

	/// <summary>
	/// Runs the host on one UI thread for the whole test run, and acts on it as a user would.
	/// </summary>
	public static class Ui
	{
		static HostForm _host;

		/// <summary>
		/// The running host; a new UI thread starts it when there is none.
		/// </summary>
		public static HostForm Host
		{
			get
			{
				if (_host == null || _host.IsDisposed)
				{
					// The desktop stand-in explorer.exe is found on PATH.
					string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/bin"));
					Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
					ManualResetEvent shown = new ManualResetEvent(false);
					Thread thread = new Thread(() =>
					{
						_host = CistalkSystem.Initialize<HostForm>();
						_host.Shown += (s, e) => shown.Set();
						Application.Run(_host);
					});
					thread.SetApartmentState(ApartmentState.STA);
					thread.IsBackground = true;
					thread.Start();
					shown.WaitOne();
					Idle();
				}
				return _host;
			}
		}

		public static void Run(Action action)
		{
			Host.Invoke(action);
		}

		public static T Get<T>(Func<T> function)
		{
			T result = default(T);
			Run(() => result = function());
			return result;
		}

		/// <summary>
		/// Lets the UI thread go idle, so that CistalkSystem's idle pass runs.
		/// </summary>
		public static void Idle()
		{
			Thread.Sleep(200);
			_host.Invoke(new Action(() => { }));
		}

		/// <summary>
		/// The next modal dialog that opens gets this button clicked; Text then holds what the
		/// dialog showed.
		/// </summary>
		public class Answer
		{
			public string Caption;
			public string Text;
		}

		public static Answer Press(string button, Action<Form> before = null)
		{
			Answer answer = new Answer();
			Run(() => PressOnThisThread(button, answer, before));
			return answer;
		}

		/// <summary>
		/// As Press, from the UI thread itself; unless once, it goes on pressing until disposed.
		/// </summary>
		public static System.Windows.Forms.Timer PressOnThisThread(string button, Answer answer, Action<Form> before, bool once = true)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms)
				{
					Button target = form.Modal ? FindButton(form, button) : null;
					if (target == null)
						continue;
					if (once)
						timer.Dispose();
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					answer.Caption = form.Text;
					answer.Text = text == null ? null : (string)text.GetValue(form);
					if (before != null)
						before(form);
					target.PerformClick();
					return;
				}
			};
			timer.Start();
			return timer;
		}

		static Button FindButton(Control parent, string text)
		{
			foreach (Control control in parent.Controls)
			{
				if (control is Button && control.Visible && control.Text.Replace("&", "") == text)
					return (Button)control;
				Button inner = FindButton(control, text);
				if (inner != null)
					return inner;
			}
			return null;
		}

		/// <summary>
		/// Real input through the X server, e.g. Xdo("key", "F1").
		/// </summary>
		public static void Xdo(params string[] args)
		{
			Process.Start("xdotool", string.Join(" ", args)).WaitForExit();
			Idle();
		}

		/// <summary>
		/// Moves the mouse over a point of the control, given in its client coordinates.
		/// </summary>
		public static void MoveTo(Control control, int x, int y)
		{
			Point p = Get(() => control.PointToScreen(new Point(x, y)));
			Xdo("mousemove", p.X.ToString(), p.Y.ToString());
		}

		/// <summary>
		/// Runs Program as a host process of its own until it ends; returns its log's lines.
		/// </summary>
		public static string[] RunHostProcess(string args)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" " + args);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			Process host = Process.Start(start);
			string log = host.StandardOutput.ReadLine().Replace('\\', '/');
			if (!host.WaitForExit(60000))
				host.Kill();
			return File.ReadAllLines(log);
		}

		/// <summary>
		/// The lines the log file holds, read beside the log's own writer.
		/// </summary>
		public static string[] LogLines()
		{
			using (FileStream stream = new FileStream(Log.Yields, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader reader = new StreamReader(stream))
				return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// A new file where the project's explorer.exe (stubs/bin) records what it was asked to show.
		/// </summary>
		public static string RecordOpened()
		{
			Run(() => { });
			string record = Path.Combine(Path.GetTempPath(), "peltaro-opened-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PELTARO_EXPLORER_RECORD", record);
			return record;
		}

		public static string Opened(string record)
		{
			for (int i = 0; i < 50 && !File.Exists(record); i++)
				Thread.Sleep(100);
			return File.Exists(record) ? File.ReadAllText(record) : "";
		}
	}
}
