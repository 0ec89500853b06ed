using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace Peltaro.Design
{
    /// <summary>
    /// LogListBoxDesigner provides a occasionally usefull context verb,
    /// for referencing the complex log file from the simple clipboard.
    /// </summary>
    public class LogListBoxDesigner : ControlDesigner
    {
        /// <summary>
        /// The verb collection is rebuilt on each read, so it always holds exactly one verb.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                DesignerVerb clipCopy = new DesignerVerb("Clipboard Copy Log Filename",
                    new EventHandler(ClipboardCopyLogFilename));
                clipCopy.Description = "Usefull to reveal those friendly strong named logs...";
                return new DesignerVerbCollection(new DesignerVerb[] { clipCopy });
            }
        }

        private void ClipboardCopyLogFilename(Object sender, EventArgs e) {
            // Passing true keeps the copied text on the clipboard after the designer process
            // exits.
            Clipboard.SetDataObject(Log.Yields, true);
            Log.Trace(Log.Yields);
        }
    }
}
