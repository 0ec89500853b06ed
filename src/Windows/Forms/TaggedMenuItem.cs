/*
 * Menu item subclasses for ToolStrip and classic menus whose constructors also take an object and
 * store it in Tag.
 */
namespace Peltaro.Windows.Forms {
  using System.Drawing;
  using System.Windows.Forms;

  public class TaggedMenuItem : ToolStripMenuItem {
    public TaggedMenuItem(string text, Image image, System.EventHandler onClick, object aTag)
      : base(text, image, onClick) {
      Tag = aTag;
    }
  }

  internal class TaggedOldMenuItem : MenuItem {   // more simple menu items here
    public TaggedOldMenuItem(string text, System.EventHandler e, object tag)
      : base(text, e) {
      Tag = tag;
    }
  }
}
