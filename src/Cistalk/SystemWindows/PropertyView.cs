/*
 * A form filled by a property grid; given an object, it shows that object's properties and opens
 * itself modelessly at once.
 */
using System.Windows.Forms;

namespace Peltaro.Cistalk.SystemWindows
{
    public partial class PropertyView : Form
    {
        public PropertyView()
        {
            InitializeComponent();
        }

        public PropertyView(object anObject): this()
        {
            cPropertyGrid.SelectedObject = anObject;
            Show();
        }
    }
}
