/*
 * Acts as a static hub that watches focus and mouse input for a WinForms application. Initialize
 * builds the single instance, which sets up commands, command UIs, a null control and the hidden
 * Options console, then builds the main form. On the message loop's first idle the instance
 * registers itself as a message filter, hooks thread exit and starts per-idle focus polling that
 * raises FocusedChanged. PreFilterMessage sends F1 to HelpManager and mouse and clipboard messages
 * to MouseEvent, and an Alt-click attaches a Halo. While that Halo is open, messages to other
 * windows are swallowed. All state is kept in static fields shared by these paths.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using Peltaro.Text;
using Peltaro.Cistalk.Htm;
using Peltaro.Cistalk.SystemWindows;
using Peltaro;
using Peltaro.Properties;

namespace Peltaro.Cistalk
{
	////////////////////////////////
	// CistalkSystem
	////////////////////////////////
	public class CistalkSystem 
		: IMessageFilter, 
            IDisposable
    {
		/// <summary>
		/// Win32 message ids matched in PreFilterMessage; WM_SYSTIMER is used only to mark trace
		/// output as noisy.
		/// </summary>
		private const int WM_NCMOUSEMOVE=0x00A0;
		private const int WM_NCLBUTTONDOWN=0x00A1;
		private const int WM_KEYDOWN=0x0100;
		private const int WM_SYSTIMER=0x0118;
		private const int WM_MOUSEMOVE=0x0200;
		private const int WM_LBUTTONDOWN=0x0201;
		private const int WM_RBUTTONDOWN=0x0204;
		private const int WM_DRAWCLIPBOARD=0x0308;

        /*
         * Static behavior
         */
        internal static Options Options;
		public static Peltaro.Cmd.CommandUis			CommandUis;
        /// <summary>
        /// Set by the Options console's Message Trace checkbox; when true, PreFilterMessage logs
        /// each message whose text is not judged noisy.
        /// </summary>
        public static bool										MessageTrace;
		/// <summary>
		/// Set first thing in the constructor, so Initialized turns true as soon as construction
		/// begins; it is also the filter instance and the sender of every event.
		/// </summary>
		private static CistalkSystem					_myself;
		/// <summary>
		/// Native handle that had focus at the last idle check; compared with GetFocus on each idle
		/// to detect a change.
		/// </summary>
		private static IntPtr									_focused;
		private static Control								    _focusedControl;
		private static Control								    _activeControl;
		/// <summary>
		/// Stands in when the focused handle has no managed control, so the new focused control
		/// passed to FocusedChanged is never null.
		/// </summary>
		private static NullControl							_nullControl;
		private static Control							_lastMouseEventSendingControl;
		/// <summary>
		/// The most recent modeless inspector, cleared again when that inspector closes.
		/// </summary>
		private static Inspector					_lastInspector;
		private static Form											_mainForm;
		public static Form											WorldView {
			get {
				return _mainForm;
			}
		}
		public static Control										ActiveControl {
		    get {
		        return _activeControl;
		    }
		}
		public static Control										FocusedControl {
		    get {
		        return _focusedControl;
		    }
		}
		public static bool											Initialized {
			get {
				return _myself!=null;
			}
		}
		/// <summary>
		/// The instance is built before T, so commands and Options exist before the main form's
		/// constructor runs. The form must be assigned before the first idle, or
		/// Application_FirstIdle logs a fatal error.
		/// </summary>
		public static T												Initialize<T>() where T:Form, new() {
			// Should be a singleton
			new CistalkSystem();

			T result=new T();
			_mainForm=result;
			return result;
		}
		public static event MouseEventEventHandler                  MouseEvent;
		public static event FocusedChangedEventhandler              FocusedChanged;
		public static event EventHandler                            DoItRequest;
		[DllImport("user32.dll")]
		private static extern IntPtr WindowFromPoint(Point pt);

		/// <summary>
		/// Class 'standard' behavior
		/// </summary>
		public static void		    InspectIt(Object anObject) {
            // When Application.CompanyName equals this string the inspector is shown modally and
            // is not tracked; otherwise it is shown modelessly and held in _lastInspector until it
            // closes.
            if(Application.CompanyName=="Microsoft Corporation") {
                Inspector.showDialog(anObject);
                return;
            }
            _lastInspector=Inspector.show(anObject);
            _lastInspector.FormClosing+=Inspector_FormClosing;
		}
		public static void		    InspectItDialog(Object anObject) {
			Inspector.showDialog(anObject);
		}
		public static void		    DoIt(Object anObject) {
			Log.Trace(anObject);
			if(DoItRequest!=null)
				DoItRequest(anObject, EventArgs.Empty);
		}
		/// <summary>
		/// Example: a sited component of type Button whose Name is "ok" and site name "ok" gives
		/// "Button" through NounWithArticle followed by "&lt;ok&gt;[ok]". A type without a Name
		/// property gets no angle part, and null gives "nil".
		/// </summary>
		public static string	    GetFriendlyName(object anObject) {
			if(anObject==null)
				return "nil";

			Type objectType=anObject.GetType();
			PropertyInfo nameProperty=objectType.GetProperty("Name");
			string label=nameProperty==null ? String.Empty : String.Format("<{0}>", nameProperty.GetValue(anObject, null));
			string site=String.Empty;
			if(anObject is Component) {
				Component component=(Component)anObject;
				site=component.Site==null ? String.Empty : String.Format("[{0}]", component.Site.Name);
			}
			return String.Format("{0}{1}{2}", objectType.Name.NounWithArticle(), label, site);
		}
		private static void		    Application_FirstIdle(object sender, EventArgs e) {
			// Unsubscribes first so this setup runs only on the first idle, then hands later idles
			// to Application_Idle and calls it once at once to record the starting focus.
			Application.Idle-=Application_FirstIdle;
			if(_mainForm==null)
				Log.Fatal("No main window (World View)");
            Application.AddMessageFilter(_myself);
            Application.ThreadExit+=_myself.Application_ThreadExit;
            Application.Idle+=Application_Idle;
            Application_Idle(sender, e);
		}
		[DebuggerStepThrough()]
		private static void		    Application_Idle(object sender, EventArgs e) {
		    // Polls both the native focus handle and the main form's ActiveControl; if neither
		    // changed since the last idle, nothing is stored or raised.
		    Control newActiveControl=_mainForm.ActiveControl;
		    IntPtr newFocused=Peltaro.Windows.NativeFunctions.GetFocus();
		    if(newFocused==_focused&&newActiveControl==_activeControl)
		        return;
		    Control newFocusedControl=Control.FromHandle(newFocused);
		    if(newFocusedControl==null)
		        newFocusedControl=_nullControl;
            
		    // When BelongsTo returns true for Options and the new control, the stored state is
		    // left as is, so the event is skipped and the same check repeats on the next idle.
		    if(Peltaro.Windows.Forms.GuiHelper.BelongsTo(Options, newFocusedControl))
		        return;
		    // Old values are captured before being overwritten so the event can carry both sides
		    // of the change.
		    IntPtr oldFocused=_focused;
		    Control oldFocusedControl=_focusedControl;
		    Control oldActiveControl=_activeControl;
		    _focused=newFocused;
		    _focusedControl=newFocusedControl;
		    _activeControl=newActiveControl;
		    if(FocusedChanged!=null)
		        FocusedChanged(_myself, new FocusedChangedEventArgs(
		            oldFocused, newFocused,
		            oldFocusedControl, newFocusedControl,
		            oldActiveControl, newActiveControl));
		}
		private static void 	    Inspector_FormClosing(object sender, FormClosingEventArgs e) 
        {
			Inspector inspector= (Inspector)sender;
			inspector.FormClosing-=Inspector_FormClosing;
			// Only clears the field when the closing inspector is still the tracked one, since a
			// later InspectIt may have replaced it.
			if(_lastInspector==sender)
				_lastInspector=null;
		}
		/// <summary>
		/// Raises MouseEvent with the sender and the control under the cursor; lParam carries
		/// client coordinates, converted to screen for WindowFromPoint, or screen coordinates for
		/// the non-client messages. Any failure, such as an
		/// unmanaged sender, still raises the event with whatever fields were filled.
		/// </summary>
		private static void		OnMouseEvent(Message message) {
			MouseEventEventArgs args=new MouseEventEventArgs();
			try {
				args.Sending=Control.FromHandle(message.HWnd);
				_lastMouseEventSendingControl=args.Sending;
				// Point(int) takes the low 16 bits as x and the high 16 bits as y, each as a
				// signed short; for example lParam 0x00C80064 gives (100, 200).
				Point hit=new Point(message.LParam.ToInt32());
				if(message.Msg!=WM_NCMOUSEMOVE&&message.Msg!=WM_NCLBUTTONDOWN)
					hit=args.Sending.PointToScreen(hit);
				IntPtr hwnd=WindowFromPoint(hit);
				args.UnderMouse=Control.FromHandle(hwnd);
				args.Message=message;
            }
            catch (Exception)
            {
            }

            if(MouseEvent!=null)
                MouseEvent(_myself, args);
		}
		/*
		 * Instance Behavior
		 */
		public CistalkSystem() {
			_myself=this;

			Peltaro.Cmd.Commands.Initialize();
			CommandUis=new Peltaro.Cmd.CommandUis();
			_nullControl=new NullControl();
			Options=new Options();

            // Filter registration waits until the message loop reaches its first idle.
            Application.Idle+=Application_FirstIdle;
		}

        #region Halo
        /// <summary>
        /// The Halo currently attached, or null; cleared by Halo_Disposed when it is disposed.
        /// </summary>
        private Halo _halo;
        [DebuggerStepThrough()]
        public bool PreFilterMessage(ref Message m) {
            if(_halo!=null) {
                if(_halo.Handle==m.HWnd||_halo.editor.Handle==m.HWnd)
                    return false;
                switch(m.Msg) {
                    case WM_NCLBUTTONDOWN:
                    case WM_LBUTTONDOWN:
                        _halo.Close();
                        break;
                    default:
                        return true;
                }
            }
            if(MessageTrace) {
                // Messages whose text names mouse, button, paint, timer or key activity, or that
                // are WM_SYSTIMER, are left out of the trace.
                bool isNoisy=false;
                string tmp=m.ToString();
                if(tmp.Contains("MOUSE")) isNoisy=true;
                if(tmp.Contains("BUTTON")) isNoisy=true;
                if(tmp.Contains("PAINT")) isNoisy=true;
                if(tmp.Contains("TIMER")) isNoisy=true;
                if(tmp.Contains("WM_KEY")) isNoisy=true;
                if (m.Msg == WM_SYSTIMER) isNoisy = true;
                if(!isNoisy)
                    Log.Trace(tmp);
            }
            switch(m.Msg) {
                // HelpSystem
                case WM_KEYDOWN:
                    // WParam holds the virtual key code; the control may stay null if lookup
                    // fails, and the F1 press is always swallowed after the help topic is shown.
                    if(Keys.F1==(Keys)m.WParam.ToInt32()) {
                        Control control=null;
                        try {
                            control=Control.FromHandle(m.HWnd);
                        }
                        catch(Exception) { }
                        HelpManager.ShowHelpTopic(control);
                        return true;
                    }
                    return false;
                // Mouse
                case WM_NCMOUSEMOVE:
                case WM_NCLBUTTONDOWN:
                case WM_MOUSEMOVE:
                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                    OnMouseEvent(m);
                    break;
                case WM_DRAWCLIPBOARD:
                    // Clipboard-change notifications are traced and then passed to MouseEvent
                    // subscribers the same way as mouse messages.
                    Log.Trace("*** WM_DRAWCLIPBOARD ***");
                    OnMouseEvent(m);
                    break;
                default:
                    return false;
            }
            // A Halo starts only when Alt alone is held (Alt+Shift fails the equality), the
            // message is a button-down or clipboard message and the window is a managed control.
            // For example, an Alt+left click on a managed TextBox attaches a Halo and returns
            // true, so the TextBox never receives the click.
            if(Options==null)
                return false;
            if(Control.ModifierKeys!=Keys.Alt)
                return false;
            Control c=Control.FromHandle(m.HWnd);
            Log.Trace(m);
            Log.Trace(c);
            
            if(m.Msg==WM_NCMOUSEMOVE || m.Msg==WM_MOUSEMOVE)
                return false;
            if(c==null) {
                Log.Todo("not a managed control");
                return false;
            }
            _halo=Halo.AttachTo(c);
            _halo.Disposed+=Halo_Disposed;
            return true;
        }
        #endregion
		/// <summary>
		/// Only traces; unhooking and persistence happen in Application_ThreadExit.
		/// </summary>
		public void Dispose() {
			Log.Trace();
		}
		/// <summary>
		/// Unhooks the filter, persists all settings and disposes the options console once when the UI
		/// thread ends.
		/// </summary>
		private void 	Application_ThreadExit(object sender, EventArgs e) {
		    Application.ThreadExit-=Application_ThreadExit;
		    Application.RemoveMessageFilter(this);
		    Peltaro.Properties.Settings.Default.Save();
		    Options.Dispose();
		}
        private void Halo_Disposed(object sender, EventArgs e) {
            _halo=null;
        }
		/// <summary>
		/// Shared help manager used for F1 presses in PreFilterMessage.
		/// </summary>
		public static HelpManager HelpManager = new HelpManager();
	}
}
