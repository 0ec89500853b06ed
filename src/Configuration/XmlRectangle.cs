/*
 * Serializes a rectangle as four short XML attributes named x, y, w and h. The XML-ignored Rect
 * property converts to and from System.Drawing.Rectangle, so only the integers reach the file.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;

namespace Peltaro.Configuration {
	public class XmlRectangle {
		[XmlAttribute("x")] public int x;
		[XmlAttribute("y")] public int y;
		[XmlAttribute("w")] public int w;
		[XmlAttribute("h")] public int h;

		public XmlRectangle() {
		}
		public XmlRectangle(int x, int y, int w, int h) { 
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
		}

		[XmlIgnore]
		public Rectangle Rect {
			get { return new Rectangle(x, y, w, h); }
			set {
				x = value.X;
				y = value.Y;
				w = value.Width;
				h = value.Height;
			}
		}
	}
}
