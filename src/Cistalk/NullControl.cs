/*
 * A Control subclass that adds no members of its own.
 */
using System.Windows.Forms;

namespace Peltaro.Cistalk
{
	public class NullControl : Control
	{
	}
}
