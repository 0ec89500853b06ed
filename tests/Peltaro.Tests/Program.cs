using System;
using System.Windows.Forms;
using Peltaro.Cistalk;

namespace Peltaro.Tests
{
	/// <summary>
	/// Run as a process of its own, a host program with an entry assembly: it catches unhandled
	/// exceptions, crashes once while painting when asked to ("crash"), answers every error box,
	/// and then closes its main form so that the UI thread ends. It prints the path of its log, and
	/// logs when the tray icon is disposed.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Log.CatchUnhandledExceptions();
			HostForm host = CistalkSystem.Initialize<HostForm>();
			bool crash = args.Length > 0 && args[0] == "crash";
			host.Paint += (s, e) =>
			{
				if (!crash)
					return;
				crash = false;
				throw new InvalidOperationException("crash while painting");
			};
			host.Shown += (s, e) =>
			{
				Console.WriteLine(Log.Yields);
				Ui.PressOnThisThread("OK", new Ui.Answer(), null, false);
				host.Invalidate();
				Timer close = new Timer();
				close.Interval = 1500;
				close.Tick += (t, a) => host.Close();
				close.Start();
			};
			CistalkSystem.Options.cNotifyIcon.Disposed += (s, e) => Log.Trace("tray icon disposed");
			Application.Run(host);
		}
	}
}
