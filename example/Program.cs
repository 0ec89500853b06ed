using System;
using System.Windows.Forms;
using Peltaro;
using Peltaro.Cistalk;

namespace Peltaro.Example
{
	/// <summary>
	/// The host's part: catch crashes, start the system with its main form and run it.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Log.CatchUnhandledExceptions();
			Application.Run(CistalkSystem.Initialize<MainForm>());
		}
	}
}
