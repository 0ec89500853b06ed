/*
 * Carries one focus change as event data: the window handle, the focused control and the active
 * control both before and after the change, all set once by the constructor.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Peltaro.Cistalk {
	[DebuggerStepThrough]
	public class FocusedChangedEventArgs : EventArgs {
		public IntPtr HandleBefore;
		public IntPtr HandleNow;

		public Control ControlBefore;
		public Control ControlNow;

		public Control ActiveBefore;
		public Control ActiveNow;

		public FocusedChangedEventArgs(IntPtr hdlBefore, IntPtr hdlNow,
			Control ctlBefore, Control ctlNow,
			Control activeBefore, Control activeNow) {

			ActiveBefore = activeBefore;
			ActiveNow = activeNow;
			ControlBefore = ctlBefore;
			ControlNow = ctlNow;
			HandleBefore = hdlBefore;
			HandleNow = hdlNow;
		}
	}
}
