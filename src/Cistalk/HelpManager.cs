/*
 * Links each control, identified by the dotted chain of control names from its top-level parent
 * down, to a help topic id, and opens the help file named by HelpNamespace at that topic. The
 * links are kept in HelpRelations. They are read lazily from a file beside the help file, whose
 * extension is swapped for HelpIndexExtension. The read happens on the first call of any ShowHelp
 * method after construction or after HelpNamespace is set. In EditMode, ShowHelpTopic lets the
 * user edit the link for the control in a dialog and then writes the whole table back at once.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.Text;
using Peltaro.Configuration;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Peltaro.Cistalk
{
    public class HelpManager
    {
        public string HelpNamespace
        {
            get
            {
                return _helpNamespace;
            }
            set
            {
                _helpNamespace = value;
                // Clearing the flag makes the next ShowHelp call reload the index for the new
                // namespace.
                _helpRelationsLoaded = false;
            }
        }

        /// <summary>
        /// Assigning this field directly does not clear _helpRelationsLoaded, so no reload follows;
        /// only the property setter triggers one.
        /// </summary>
        public string _helpNamespace = Globals.HtmlHelpUrl;
        public string HelpIndexExtension = ".cix";
        public Hashtable HelpRelations = new Hashtable();
        public bool EditMode;

        private bool _helpRelationsLoaded;

        public HelpManager()
        {

        }

        /// <summary>
        /// Limits what deserializing the index may create to Hashtable and string; any other type
        /// name in the stream throws SerializationException, which Load passes on to its caller.
        /// </summary>
        private sealed class HelpRelationsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Hashtable).FullName)
                    return typeof(Hashtable);
                if (typeName == typeof(string).FullName)
                    return typeof(string);
                throw new SerializationException("Unexpected type in help index: " + typeName);
            }
        }


        /// <summary>
        /// Builds the key for HelpRelations by walking Parent links and prepending each name, e.g.
        /// button ok in panel p on form Main gives Main.p.ok; null input gives null.
        /// </summary>
        private string GetFullPath(Control control)
        {
            if (control == null)
            {
                return null;
            }

            StringBuilder fullPath = new StringBuilder();
            while (control != null)
            {
                if (fullPath.Length > 0)
                {
                    fullPath.Insert(0, ".");
                }
                fullPath.Insert(0, control.Name);
                control = control.Parent;
            }
            return fullPath.ToString();
        }

        private void Load()
        {
            string path = HelpNamespace;
            path = Path.ChangeExtension(path, HelpIndexExtension);
            // Without an index file HelpRelations is left as it was, so an empty table, or one
            // loaded for an earlier namespace, stays in use.
            if (!File.Exists(path))
            {
                return;
            }

            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new HelpRelationsBinder();
                this.HelpRelations = (Hashtable)formatter.Deserialize(fileStream);
            }
        }

        private void Save()
        {
            // Outside EditMode nothing is written.
            if (!EditMode)
            {
                return;
            }

            string path = HelpNamespace;
            path = Path.ChangeExtension(path, HelpIndexExtension);

            // FileMode.Create replaces any existing index file with the full current table.
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fileStream, HelpRelations);
            }
        }

        public void ShowHelpFind(Control control)
        {
            if (!_helpRelationsLoaded)
            {
                // The flag is set before Load, so a load that throws is not tried again on later
                // calls.
                _helpRelationsLoaded = true;
                Load();
            }
            Help.ShowHelp(control, HelpNamespace, HelpNavigator.Find, " ");
        }

        public void ShowHelpTopic(Control control)
        {
            if (!_helpRelationsLoaded)
            {
                _helpRelationsLoaded = true;
                Load();
            }

            string helpId = string.Empty;
            if (control != null)
            {
                string fullPath = GetFullPath(control);
                // Hashtable returns null for a path with no entry, so helpId is null then; with no
                // control it stays an empty string.
                helpId = (string)HelpRelations[fullPath];
                if (this.EditMode)
                {
                    HelpEditForm formHelpEdit = new HelpEditForm();
                    formHelpEdit.fullPathTextBox.Text = fullPath;
                    formHelpEdit.helpIdTextBox.Text = helpId;
                    // Cancel leaves the table untouched and returns without opening help; OK
                    // stores the trimmed id, adding or overwriting the entry, and saves.
                    if (formHelpEdit.ShowDialog() == DialogResult.OK)
                    {
                        helpId = formHelpEdit.helpIdTextBox.Text.Trim();
                        if (!HelpRelations.ContainsKey(fullPath))
                        {
                            HelpRelations.Add(fullPath, helpId);
                        }
                        else
                        {
                            HelpRelations[fullPath] = helpId;
                        }
                        this.Save();
                    }
                    else
                        return;
                }
            }

            // Contents is opened first, then the topic id is shown in it.
            Help.ShowHelp(control, HelpNamespace, HelpNavigator.TableOfContents);
            Help.ShowHelp(control, HelpNamespace, HelpNavigator.TopicId, helpId);
        }

        public void ShowHelpIndex(Control control)
        {
            if (!_helpRelationsLoaded)
            {
                _helpRelationsLoaded = true;
                Load();
            }
            Help.ShowHelp(control, HelpNamespace, HelpNavigator.Index, " ");
        }
    }
}
