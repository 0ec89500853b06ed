/*
 * Declares the delegate types for focus-change and mouse-event notifications.
 */
using System.Windows.Forms;

namespace Peltaro.Cistalk
{
	public delegate void FocusedChangedEventhandler(object sender, FocusedChangedEventArgs e);

	public delegate void MouseEventEventHandler(object sender, MouseEventEventArgs e);
}
