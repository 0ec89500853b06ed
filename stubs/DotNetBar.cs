// Stand-in for the commercial DevComponents.DotNetBar toolkit, which no registry serves: only the
// button item that Peltaro names, a ToolStrip button that raises Click.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class ButtonItem : ToolStripButton
	{
	}
}
