/*
 * Event data that pairs the control under the mouse and the sending control with the raw window
 * message.
 */
using System;
using System.Windows.Forms;

namespace Peltaro.Cistalk {
	public class MouseEventEventArgs :EventArgs {
		public Control UnderMouse;
		public Control Sending;
		public Message Message;
	}
}
