/*
 * Declares user32 functions for focus, messages, window placement and key state, and builds on
 * GetFocus to find the focused control and to carry out Ctrl shortcuts on a focused TextBox.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Peltaro.Windows
{
    /// <summary>
    /// Native Win32 helper functions
    /// </summary>
    public class NativeFunctions
    {
        // Read: http://msdn.microsoft.com/en-us/library/windows/desktop/ms646293(v=vs.85).aspx
        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// This overload marshals lParam as a pointer to the int array, for messages that take a
        /// buffer.
        /// </summary>
        [DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int[] lParam);

        /// <summary>
        /// Flags for the uFlags argument of SetWindowPos.
        /// </summary>
        public const int SWP_NOACTIVATE = 0x0010;
        public const int SWP_SHOWWINDOW = 0x0040;

        [DllImport("user32")]
        public static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        /// <summary>
        /// The high-order bit of the returned value is set while the key is down.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        /// <summary>
        /// Returns the focused control, if any.
        /// </summary>
        public static Control GetFocusedControl()
        {
            // GetFocus sees focus only in the calling thread's message queue, and
            // Control.FromHandle returns null when no control is associated with the handle, so
            // the result may be null.
            IntPtr handle = GetFocus();
            return Control.FromHandle(handle);
        }

        public static bool IsCopyPasteKey( Keys keyData)
        {
            if ((keyData & Keys.Control) == Keys.Control)
            {
                // Only the Control flag is checked, so other modifiers pass through: Ctrl+Shift+C
                // still copies. TextBox and its subclasses qualify, but other TextBoxBase controls
                // do not.
                Keys keyCode = keyData & Keys.KeyCode;

                Control focusedControl = GetFocusedControl();
                if (focusedControl != null)
                {
                    Type tbType = focusedControl.GetType();
                    if (typeof(TextBox).IsAssignableFrom(tbType))
                    {
                        TextBox tb = (TextBox)focusedControl;
                        // B, W and Y leave the switch and return false like every other key; true
                        // is returned only for A, C, V, X and Z, after the action runs.
                        switch (keyCode)
                        {
                            // Prevent the Windows.Forms.TextBoxControl (WM_CHAR) to process these keys
                            // Otherwise these characters are inserted
                            case Keys.B:
                            case Keys.W:
                            case Keys.Y:
                                break;

                            case Keys.A:
                                tb.SelectAll();
                                return true;

                            case Keys.C:
                                tb.Copy();
                                return true;

                            case Keys.V:
                                tb.Paste();
                                return true;

                            case Keys.X:
                                tb.Cut();
                                return true;
                            case Keys.Z:
                                tb.Undo();
                                return true;
                        }
                    }
                }
            }

            return false;
        }
}
}
