/*
 * Stores a form's position, size and window state as XML attributes. Save records the normal
 * bounds even when the form is minimized or maximized, and Load applies those bounds before the
 * state.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Peltaro.Windows.Forms {
	public class WindowBoundsAndState {

		[XmlAttribute("X")]
		public int _x;
		[XmlAttribute("Y")]
		public int _y;
		[XmlAttribute("W")]
		public int _w;
		[XmlAttribute("H")]
		public int _h;
		[XmlAttribute("State")]
		public FormWindowState _state;

		/// <summary>
		/// The serializer uses this constructor, which gives 1024 by 768 at 0,0 in the Normal
		/// state.
		/// </summary>
		public WindowBoundsAndState() : this(1024, 768) {
			// Constructor for Serializer
		}
		public WindowBoundsAndState(int w, int h) {
			_w = w;
			_h = h;
			_state = FormWindowState.Normal;
		}
		public void Save(Form form) {
			_state = form.WindowState;
			if (_state == FormWindowState.Normal) {
				_x = form.Bounds.Left; _y = form.Bounds.Top;
				_w = form.Bounds.Width; _h = form.Bounds.Height;
			}
			else {
				// RestoreBounds keeps the size the window had before it was maximized or
				// minimized, so restoring goes back to that size.
				_x = form.RestoreBounds.Left; _y = form.RestoreBounds.Top;
				_w = form.RestoreBounds.Width; _h = form.RestoreBounds.Height;
			}
		}
		public void Load(Form form) {
			// Manual makes the form use the saved location. Setting the bounds before the state
			// gives a maximized form the correct size to return to.
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = new Rectangle(_x, _y, _w, _h);
			form.WindowState = _state;
		}
	}
}
