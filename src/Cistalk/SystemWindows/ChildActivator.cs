/*
 * Opens a form named by type from the executing assembly, either as an MDI child of a given world
 * form or as a window of its own, and can keep a single instance per type. Singleton forms are
 * cached by type name and dropped from the cache when they close, so the next call creates a fresh
 * one.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Peltaro.Cistalk.SystemWindows
{
    /// <summary>
    /// Klasse, die ein Handle auf die geöffnete Child
    /// speichert.
    /// </summary>
    public static class ChildActivator
    {
        /// <summary>
        /// typeName must be the full name with namespace, as Activator.CreateInstance needs, and it
        /// must equal GetType().FullName for the close handler to clear the cache. Returns null
        /// after logging when creation or the cast to Form fails.
        /// </summary>
        public static Form openInWorld( Form world, string typeName, Boolean asSingleton, Boolean asWorld )
        {
            Form child;
            if (asSingleton)
            {
                child = (Form)mySingletonChilds[typeName];
                if (child != null)
                {
                    child.Show();
                    return child;
                }
            }

            String assemblyFullName = Assembly.GetExecutingAssembly().FullName;
            try
            {
                System.Runtime.Remoting.ObjectHandle objectHandle = Activator.CreateInstance(assemblyFullName, typeName);
                Form aFormObject = (Form)objectHandle.Unwrap();

                if (asSingleton)
                {
                    mySingletonChilds[typeName] = aFormObject;
                    aFormObject.FormClosed += new FormClosedEventHandler(child_FormClosed);
                }

                if (!asWorld)
                {
                    aFormObject.MdiParent = world;
                }
                aFormObject.Show();

                return aFormObject;
            }
            catch (Exception anException)
            {
                Log.Exception(anException);
            }
            return null;
        }

        private static void child_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form aForm = sender as Form;
            if (aForm == null)
                return;

            aForm.FormClosed -= new FormClosedEventHandler(child_FormClosed);
            mySingletonChilds.Remove(aForm.GetType().FullName);
        }

        static Hashtable mySingletonChilds = new Hashtable();
    }
}
