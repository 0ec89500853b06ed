/*
 * Base for module entries: construction is traced, Name is the runtime type name minus "Entry",
 * and ActivateModule reports a fatal log unless a subclass overrides it.
 */
using System;

namespace Peltaro
{
    public class AssemblyEntry
    {
        public AssemblyEntry()
        {
            Log.Trace(this);
        }

        public string Name
        {
            get
            {
                // Replace removes every occurrence, so HelpEntry gives Help.
                return this.GetType().Name.Replace("Entry", string.Empty);
            }
        }

        /// <summary>
        /// Behandle das uebergebene Argument 
        /// </summary>
        public virtual void ActivateModule(params Object[] args)
        {
            Log.Fatal(Because.PseudoAbstractMethodCalled);
        }
    }
}
