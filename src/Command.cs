/*
 * Turns a subclass into a named command that is checked against the visible window controls and
 * then run. The constructor derives a dotted display name from the type name and, when the type
 * carries a CommandUiAttribute, finds the property that will receive a matching control. Run
 * blocks re-entry, clears the last outcome, asks GetProperties for a visible control under which
 * CanExecute holds, then calls Execute. Any failure is stored in the Exception field, logged and
 * returned, and null means success.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Peltaro
{
    public class Command
    {
        private string _uiName;
        private string _fullName;
        /// <summary>
        /// Run sets Arguments, Exception and Result on each call, resetting Exception and Result to
        /// null before the command starts.
        /// </summary>
        public object[] Arguments;
        bool _executing = false;
        public Exception Exception;
        CommandUiAttribute _uiAttr = null;
        /// <summary>
        /// This is the property whose name equals the simple name of the attribute's control type,
        /// and GetProperties writes candidate controls into it.
        /// </summary>
        PropertyInfo _uiSetter = null;
        public object Result;

        public Command() {
            Type mytype = this.GetType();
            _fullName = mytype.FullName;
            _uiName = BuildCommandName(mytype.Name);
            CommandUiAttribute[] uiattrs =
                (CommandUiAttribute[])mytype.GetCustomAttributes(typeof(CommandUiAttribute), true);
            // Attributes are searched with inheritance, so a subclass also picks up a base class's
            // attribute, and only the first one found is used.
            if (uiattrs.Length > 0) {
                if (uiattrs.Length > 1) {
                    Log.Error("command {0} has {1} attributes", FullName, uiattrs.Length);
                }
                _uiAttr = uiattrs[0];
                PropertyInfo[] properties = mytype.GetProperties(BindingFlags.Instance
                    | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (PropertyInfo pi in properties) {
                    if (pi.Name == _uiAttr.ControlType.Name) {
                        _uiSetter = pi;
                        break;
                    }
                }
                if (_uiSetter == null) {
                    Log.Error("command {0} misses setter for {1}", FullName, _uiAttr.ControlType.Name);
                }
            }
        }

        public string Name
        {
            get { return _uiName;  }
        }

        public string FullName
        {
            get { return _fullName; }
        }

        public virtual bool CanExecute()
        {
            return true;
        }

        public virtual void UpdateUi(Peltaro.Cmd.ICmdUiInfo cmdui) {
        }

        public virtual void Execute()
        {
            Log.Todo("'{0}' not yet implemented", _uiName);
        }

        public override string ToString()
        {
            return String.Format("{0}({1},{2})", base.ToString(), _fullName, _uiName);
        }
        
        internal bool GetProperties(List<Control> visiblecontrols) {
            if (_uiAttr == null) {
                return CanExecute();        // no further constraints
            }
            // Candidates are tried in visible-control order, and the first one for which
            // CanExecute returns true stays in the property. When none passes, the property keeps
            // the last control tried.
            foreach (Control ctrl in FilterUiControls(visiblecontrols)) {
                _uiSetter.SetValue(this, ctrl, null);
                if (CanExecute()) {
                    return true;
                }
            }
            return false;   // UiControls present but conditions not met
        }

        internal List<Control> FilterUiControls(List<Control> visiblecontrols) {
            List<Control> ro = new List<Control>();
            foreach (Control cc in visiblecontrols) {
                // IsAssignableFrom also admits controls derived from the attribute's type, not
                // only exact matches.
                if (_uiAttr.ControlType.IsAssignableFrom(cc.GetType())) {
                    ro.Add(cc);
                }
            }
            return ro;
        }

        /// <summary>
        /// Webbing inspired encoding of CommandUiAttribute's mandatory name string.
        /// </summary>
        /// <param name="membername"><para>Typically</para>
        /// System.Reflection.MethodBase.Name or
        /// System.Reflection.MemberInfo.Name or
        /// System.Type.Name or something, where
        /// upper case characters separate tokens
        /// and lower case characters separate portions
        /// within tokens.
        /// </param>
        public static string BuildCommandName(string membername) {
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            StringBuilder sbx = null;
            // Worked cases: "OpenFile" gives "Open.File", "SaveAsText" gives "Save.AsText", and
            // "Open_Dialog" stops at the underscore and gives "Open.". Characters before the first
            // one below 0x61 are dropped, so an all lower case name gives ".". Digits and other
            // characters below 0x61 also start or extend the second part, as "Go2" gives "Go.2".
            for (int i = 0; i < membername.Length; i++) {
                char c = membername[i];
                if (c == '_') {
                    break;
                }
                if (c < 0x61) {       // upper case portion
                    if (sb1.Length == 0) {
                        sbx = sb1;
                    } else {
                        sbx = sb2;
                    }
                }
                if (sbx != null) {
                    sbx.Append(c);
                }
            }
            return String.Format("{0}.{1}", sb1, sb2);
        }

        internal Exception Run(object[] args) {
            // A nested call while this instance is running returns null, the same value as
            // success, and does not execute.
            if (_executing) {
                Log.Trace("already executing", FullName);
                return null;
            }
            _executing = true;
            Exception = null;
            Result = null;

            try {
                Arguments = args;
                if (!GetProperties(Peltaro.Windows.Forms.GuiHelper.GetVisibleControls())) {
                    throw new Exception(String.Format("Command {0} can't execute.", FullName));
                }
                Execute();
            } catch (Exception exc) {
                Exception = exc;
            }
            if (Exception != null) {
                Log.Exception(Exception);
            }
            _executing = false;
            return Exception;
        }
    }
}
