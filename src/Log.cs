/*
 * Central static logger. Each entry carries a time, a running number, a category, and the
 * namespace, type and method of the caller, and is written to a per-run log file. The public
 * category methods funnel into WriteLogEntry or WriteLogEntryException. These format the arguments
 * and divert Progress and Status entries to their status events when those have subscribers;
 * otherwise they write the file, raise Yield and pass the entry to LogUserRequest, whose answer is
 * returned. The static constructor opens the file, and CatchUnhandledExceptions routes unhandled
 * exceptions into a report file opened with the shell.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.IO;
using System.Windows.Forms.Design;
using Peltaro.Properties;
using Peltaro.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace Peltaro {
    public class Log {
        public static event LogEventHandler Yield;
        public static event LogEventHandler YieldStatusInfo;
        public static event LogEventHandler YieldStatusProgress;
        /// <summary>
        /// One-shot switch: when set, the next entry that reaches the file also triggers
        /// Debugger.Break, and the switch resets itself.
        /// </summary>
        public static bool ZapOnNextLogEvent = false;
        private static LogWriter myLogWriter = null;
        /// <summary>
        /// Used only as the sender of the Yield events, since every member is static.
        /// </summary>
        private static Log mySelf;
        private static Queue myQueue = new Queue();
        private static string myFullname = null;
        /// <summary>
        /// Running entry number; an entry takes the current value and the counter advances after
        /// the file write, so Progress and Status entries handed to subscribers do not advance it.
        /// </summary>
        private static int evtCount = 0;

        static Log() {
            try {
                // The name combines user, machine and start time down to milliseconds, so each run
                // normally gets its own file.
                string refTimeCode = "{0}\\{1}\\{2}\\{3}\\Log\\{4}@{5},{6:yyyy-MM-dd,HHmmss.fff}.log";
                string fileName = new StringBuilder().AppendFormat(refTimeCode,
                                           Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                           Globals.CompanyName,
                                           Globals.ProductName,
                                           "2.x",
                                           Environment.UserName,
                                           Environment.MachineName,
                                           System.DateTime.Now).ToString();
                myFullname = IoNames.EnsureFolderExistsForFilename(fileName);
                mySelf        = new Log();
                // If a file with that name already exists, a line break is written first to
                // separate this run from the earlier text.
                string banner = File.Exists(myFullname) ? Environment.NewLine : "";
                myLogWriter   = new LogWriter(myFullname);
                myLogWriter.Write(banner);
                AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
            }
            catch (System.Exception ex) {
                // Any failure is shown to the user and then ignored; fields assigned after the
                // failing step remain null.
                Unexpected.Show(ex);
            }
        }

        public static void CatchUnhandledExceptions() { // Must be called from main app
            // Both AppDomain-level and Windows Forms thread exceptions end in
            // FatalExceptionHandling.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
            string exMessage = e == null ? Resources.NoExceptionDescriptionAvailable : e.Exception.Message;
            string exString = e == null ? Resources.NoExceptionAvailable : e.Exception.ToString();
            FatalExceptionHandling(exMessage, exString);
        }
        /// <summary>
        /// ExceptionObject is typed object and need not be an Exception, so only its ToString is
        /// used and no separate message is available.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e) {
            string exMessage = Resources.NoExceptionDescriptionAvailable;
            string exString = e == null ? Resources.NoExceptionAvailable : e.ExceptionObject.ToString();
            FatalExceptionHandling(exMessage, exString);
        }
        private static void CurrentDomain_DomainUnload(object sender, System.EventArgs e) {
            Log.Trace(sender, e);
        }
        /// <summary>
        /// Writes a report named Exception.yyMMdd.HHmmss.fff.txt next to the log file, logs its
        /// path as an error, then opens the report with the shell's default program; ErrorDialog
        /// asks Windows to show a dialog if it cannot be opened.
        /// </summary>
        private static void FatalExceptionHandling(string exMessage, string exString) {
            DateTime now = DateTime.Now;
            string yieldExceptName = String.Format("{0}{1}Exception.{2:yyMMdd.HHmmss.fff}.txt", 
                                                    Path.GetDirectoryName(myFullname),
                                                    Path.DirectorySeparatorChar,
                                                    now);
            Log.Error(Resources.FatalErrorMsg, yieldExceptName);
            string yieldText = String.Format(Resources.FatalErrorText,
                                             Globals.ProductName,
                                             System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(),
                                             myFullname,
                                             exMessage,
                                             exString,
                                             now.ToLongDateString(),
                                             now.ToLongTimeString());
            using (StreamWriter sw = new StreamWriter(yieldExceptName)) {
                // A text with both CRLF and bare LF endings ends up with CRLF everywhere and no
                // doubled CR characters.
                yieldText = yieldText.Replace("\r\n", "\n"); // revert from Original environment
                   // to get right number of empty lines
                   // by replacing the '\n' char by '\r\n'.
                yieldText = yieldText.Replace("\n", "\r\n");
                sw.WriteLine(yieldText);
            }
            ProcessStartInfo p = new ProcessStartInfo(yieldExceptName);
            p.ErrorDialog = true;
            p.UseShellExecute = true;
            System.Diagnostics.Process.Start(p);
        }

        /// <summary>
        /// Full path of the current log file, or null if the static constructor failed before
        /// setting it.
        /// </summary>
        public static string Yields {get{return myFullname;}}

        //========================================= LOGGING-API

        #region P: DebuggerStepThrough: category methods

        [DebuggerStepThrough]
        public static void Throw(params object[] args) {
            // Logs the arguments as an Exception entry, then always throws a plain
            // System.Exception whatever the user answered.
            WriteLogEntry(LogCategory.Exception, args);
            throw new System.Exception("Log.Throw");
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Break(params object[] args) {
            // Each wrapper must call WriteLogEntry directly: the stack frame two levels up is then
            // the wrapper's caller, so an extra call layer would attribute entries to the wrong
            // method.
            return WriteLogEntry(LogCategory.Break, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Trace(params object[] args) {
            return WriteLogEntry(LogCategory.Trace, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Enter(params object[] args) {
            return WriteLogEntry(LogCategory.Enter, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Leave(params object[] args) {
            return WriteLogEntry(LogCategory.Leave, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Debug(params object[] args) {
            // Debug writes nothing and shows nothing; it always returns Ignore.
            return DialogResult.Ignore;
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Unit(params object[] args) {
            return WriteLogEntry(LogCategory.UnitTest, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Audit(params object[] args) {
            return WriteLogEntry(LogCategory.Audit, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Information(params object[] args) {
            return WriteLogEntry(LogCategory.Information, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Warning(params object[] args) {
            return WriteLogEntry(LogCategory.Warning, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Error(params object[] args) {
            return WriteLogEntry(LogCategory.Error, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Exception(Exception ex, params object[] args) {
            return WriteLogEntryException(ex, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Fatal(params object[] args) {
            return WriteLogEntry(LogCategory.Fatal, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult MsgBoxOkCancel(params object[] args) {
            return WriteLogEntry(LogCategory.MsgBoxOkCancel, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult MsgBoxAbortRetryIgnore(params object[] args) {
            return WriteLogEntry(LogCategory.MsgBoxAbortRetryIgnore, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult MsgBoxYesNoCancel(params object[] args) {
            return WriteLogEntry(LogCategory.MsgBoxYesNoCancel, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult MsgBoxYesNo(params object[] args) {
            return WriteLogEntry(LogCategory.MsgBoxYesNo, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult MsgBoxRetryCancel(params object[] args) {
            return WriteLogEntry(LogCategory.MsgBoxRetryCancel, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Todo(params object[] args) {
            return WriteLogEntry(LogCategory.Todo, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Status(params object[] args) {
            return WriteLogEntry(LogCategory.Status, args);
        }

        [DebuggerStepThrough]
        public static System.Windows.Forms.DialogResult Progress(params object[] args) {
            return WriteLogEntry(LogCategory.Progress, args);
        }
        #endregion P: DebuggerStepThrough: category methods

        #region Private
        [DebuggerStepThrough]
        private static System.Windows.Forms.DialogResult WriteLogEntryException
                            (Exception ex, params object[] args) {
            // Frame 0 is this method, 1 the public Exception wrapper, 2 the code that called it.
            StackFrame frame = new StackFrame(2);
            System.Reflection.MemberInfo member = frame.GetMethod();
            StringBuilder builder = new StringBuilder();
            LogCategory category = LogCategory.Exception;
            // Walks from the outer exception to the innermost, writing one file entry with the
            // full ToString of each and collecting the messages one per line; each of these
            // entries uses up a number from evtCount.
            for (Exception innerEx = ex;
                           innerEx != null;
                           innerEx = innerEx.InnerException) {
                DateTime debugTime = System.DateTime.Now;
                LogEventArgs logEventArgs = new LogEventArgs(
                    debugTime,
                    evtCount++,
                    category,
                    member.ReflectedType.Namespace,
                    member.ReflectedType.Name,
                    member.Name,
                    new string[]{ innerEx.ToString() });
                myLogWriter.WriteLine(logEventArgs);

                if (builder.Length > 0) {builder.AppendLine();}
                builder.Append(innerEx.Message);
            }
            // mix logger message and exception messages in args:
            object[] a = new object[1 + args.Length];
                     // The joined messages become the first format argument, so a caller's own
                     // arguments start at {1}. Example: Exception(ex, "Load failed: {0}") with
                     // messages A and inner B yields "Load failed: A", a line break and "B"; with
                     // no args the messages alone form the entry.
                     if (args.Length > 0) {
                        a[0] = args[0];
                        a[1] = builder.ToString();
                        Array.Copy(args, 1,
                                   a, 2, args.Length - 1);
                     }
                     else {
                        a[0]=builder.ToString();
                     }

            string[] vp = null;
            if (a != null) {
               if (a.Length > 1 && a[0] != null 
                   && a[0] is string && ((string)a[0]).IndexOf('{') != -1) { 
                  vp = new string[1];
                  object[] objs = new object[a.Length - 1];
                  for (int i = 1; i < a.Length; i++) {
                     object x = a[i];
                     objs[i-1] = x == null ? "(null)" : x;
                  }
                  vp[0] = string.Format((string)a[0], objs);
               }
               else {
                  vp = new string[a.Length];
                  for (int i=0; i<a.Length; i++) {
                     object x = a[i];
                      vp[i] = x == null ? "(null)" : x.ToString();
                  }
               }
            }
            LogEventArgs evt = new LogEventArgs(
                                DateTime.Now,
                                evtCount,
                                LogCategory.Exception,
                                member.ReflectedType.Namespace, 
                                member.ReflectedType.Name, 
                                member.Name,
                                vp);
            // The summary entry then follows the same route as in WriteLogEntry.
            switch (evt.Category) {
               case LogCategory.Progress:
                  if (YieldStatusProgress != null) {
                     YieldStatusProgress(mySelf, evt);
                     return DialogResult.OK;
                  }
                  break;
               case LogCategory.Status:
                  if (YieldStatusInfo != null) {
                     YieldStatusInfo(mySelf, evt);
                     return DialogResult.OK;
                  }
                  break;
               default:
                  break;
            }
            myLogWriter.WriteLine(evt);
            evtCount++;
            if (Yield != null) {
               while (myQueue.Count > 0) {
                  Yield(mySelf, (LogEventArgs)myQueue.Dequeue());
               }
               Yield(mySelf, evt);
            }
            LogUserRequest.showDialog(evt);
            if (ZapOnNextLogEvent) {
               ZapOnNextLogEvent = false;
               Debugger.Break();
            }
            return LogUserRequest.Answer;
        }


        /// <summary>
        /// With more than one argument and a first string containing '{', the first is a format for
        /// the rest and the entry holds one string; otherwise each argument becomes its own string,
        /// and nulls become "(null)" either way. Example: Trace("x={0}", null) gives "x=(null)",
        /// while Error("a{b") stays unformatted because it is the only argument. A first string
        /// that is not a valid format, given further arguments, makes string.Format throw.
        /// </summary>
        private static System.Windows.Forms.DialogResult WriteLogEntry
                            (LogCategory category, params object[] xargs) {
            // Frame 2 is the caller of the public category method, whose namespace, type and
            // method label the entry.
            StackFrame frame = new StackFrame(2);
            System.Reflection.MemberInfo member = frame.GetMethod();
            string[] parms = null;

            if (xargs != null) {
               if (xargs.Length > 1 && xargs[0] != null 
                   && xargs[0] is string && ((string)xargs[0]).IndexOf('{') != -1) { 
                  parms = new string[1];
                  object[] objs = new object[xargs.Length - 1];
                  for (int i=1; i<xargs.Length; i++) {
                     object x = xargs[i];
                     objs[i-1] = x == null ? "(null)" : x;
                  }
                  parms[0] = string.Format((string)xargs[0], objs);
               }
               else { // parms values are created via ToString !
                  parms = new string[xargs.Length];
                  for (int i=0; i<xargs.Length; i++) {
                     object x = xargs[i];
                      parms[i] = x == null ? "(null)" : x.ToString();
                  }
               }
            }
            LogEventArgs evt = new LogEventArgs(
                                      System.DateTime.Now,
                                      evtCount,
                                      category,
                                      member.ReflectedType.Namespace, 
                                      member.ReflectedType.Name, 
                                      member.Name,
                                      parms);
            // Progress and Status entries go only to their status event when it has subscribers,
            // returning OK without writing the file or asking the user; without subscribers they
            // are logged like any other entry.
            switch (evt.Category) {
               case LogCategory.Progress:
                  if (YieldStatusProgress != null) {
                     YieldStatusProgress(mySelf, evt);
                     return DialogResult.OK;
                  }
                  break;
               case LogCategory.Status:
                  if (YieldStatusInfo != null) {
                     YieldStatusInfo(mySelf, evt);
                     return DialogResult.OK;
                  }
                  break;
               default:
                  break;
            }
            myLogWriter.WriteLine(evt);
            evtCount++;
            // Yield subscribers see each entry after it is in the file and before the user
            // request.
            if (Yield != null) {
               while (myQueue.Count > 0) {
                  Yield(mySelf, (LogEventArgs)myQueue.Dequeue());
               }
               Yield(mySelf, evt);
            }
            // The category method returns LogUserRequest.Answer, read after showDialog has run for
            // this entry.
            LogUserRequest.showDialog(evt);
            if (ZapOnNextLogEvent) {
               // The flag is cleared before breaking so the break happens once.
               ZapOnNextLogEvent = false;
               Debugger.Break();
            }
            return LogUserRequest.Answer;
        }
        #endregion Private
    }
}
