using System;
using System.Windows.Forms;
using Peltaro.Cistalk;
using System.Text;
using System.Text.RegularExpressions;

namespace Peltaro
{
    /// <summary>
    /// Description of UserRequest.
    /// </summary>
    public class LogUserRequest
    {
        private LogEventArgs e;
        /// <summary>
        /// Result of the last dialog shown, shared by all callers; categories filtered out by
        /// showDialog leave it unchanged.
        /// </summary>
        public static DialogResult Answer;

        [System.Diagnostics.DebuggerStepThrough]
        public static void showDialog(LogEventArgs e)
        {
            switch (e.Category)
            {
                case LogCategory.Debug:
                case LogCategory.Enter:
                case LogCategory.Leave:
                case LogCategory.Todo:
                case LogCategory.Status:
                case LogCategory.Trace:
                case LogCategory.Progress:
                case LogCategory.Audit:
                case LogCategory.UnitTest:
                    return;
            }
            new LogUserRequest(e).ShowDialog();
        }

        public LogUserRequest(LogEventArgs e)
        {
            this.e = e;
        }

        public void ShowDialog()
        {
            // Defaults for categories that set nothing else: an OK button only, no icon, first
            // button as default.
            string title = null;
            MessageBoxIcon icons = MessageBoxIcon.None;
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;

            switch (e.Category)
            {
                case LogCategory.MsgBoxOkCancel:
                    icons = MessageBoxIcon.Question;
                    buttons = MessageBoxButtons.OKCancel;
                    title = "OkCancel";
                    break;
                case LogCategory.MsgBoxYesNo:
                    icons = MessageBoxIcon.Question;
                    buttons = MessageBoxButtons.YesNo;
                    title = "YesNo";
                    break;
                case LogCategory.MsgBoxYesNoCancel:
                    icons = MessageBoxIcon.Question;
                    buttons = MessageBoxButtons.YesNoCancel;
                    title = "YesNoCancel";
                    break;
                case LogCategory.MsgBoxRetryCancel:
                    icons = MessageBoxIcon.Question;
                    buttons = System.Windows.Forms.MessageBoxButtons.RetryCancel;
                    title = "RetryCancel";
                    break;
                case LogCategory.MsgBoxAbortRetryIgnore:
                    icons = MessageBoxIcon.Question;
                    buttons = System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore;
                    title = "AbortRetryIgnore";
                    break;
                case LogCategory.Information:
                    icons = MessageBoxIcon.Asterisk;
                    title = "Information";
                    break;
                case LogCategory.Warning:
                    icons = MessageBoxIcon.Exclamation;
                    title = "Warning";
                    break;
                case LogCategory.Error:
                    icons = MessageBoxIcon.Exclamation;
                    title = "Error";
                    break;
                case LogCategory.Exception:
                    icons = MessageBoxIcon.Exclamation;
                    title = "Exception";
                    break;
                case LogCategory.Fatal:
                    icons = MessageBoxIcon.Hand;
                    title = "Fatal Error";
                    break;
                case LogCategory.Todo:
                    title = "Todo";
                    // Abort, Retry, Ignore with Ignore preselected, so pressing Enter goes on
                    // without killing the process or breaking.
                    buttons = System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore;
                    defaultButton = MessageBoxDefaultButton.Button3;
                    break;
                case LogCategory.Break:
                    title = "Break";
                    break;
                default:
                    // An unlisted category gets its own name wrapped in question marks as title.
                    title = string.Format("???{0}???", e.Category);
                    break;
            }

            string caption = string.Format("{0} {1}", Peltaro.Configuration.Globals.ProductName, Peltaro.Configuration.Globals.ProductVersion);
            StringBuilder sMessages = new StringBuilder();
            // Detailed text is the source as namespace.type.method, a blank line, then each
            // message as [index] |text|; messages a and b give N.T.M, a blank line, [0] |a|, [1]
            // |b|.
            sMessages.AppendFormat("{0}.{1}.{2}", e.Namespace, e.TypeName, e.MethodName);
            sMessages.Append(Environment.NewLine);
            for (int i = 0; e.Messages != null && i < e.Messages.Length; i++)
            {
                sMessages.Append(Environment.NewLine);
                sMessages.AppendFormat("[{0}] |{1}|", i, e.Messages[i]);
            }
            string messages = sMessages.ToString();

            if (!IsUserCategory(e.Category))
            {
                caption += " - " + title;
            }
            else
            {
                // check if the messages(0) is a format string.
                if (e.Messages != null && e.Messages.Length > 0)
                {
                    string format = e.Messages[0];
                    // Finds placeholders such as {0} or {1:N0}; an alignment like {0,5} is
                    // matched, but its index text 0,5 does not parse and is not counted.
                    Regex argRegex = new System.Text.RegularExpressions.Regex(@"{(\d+:?[^}]*)}");
                    MatchCollection argMatches = argRegex.Matches(format);
                    // Without placeholders the first message stands alone only if it is the only
                    // one; otherwise the detailed text is kept.
                    if (argMatches.Count == 0)
                    {
                        // not a real format string.
                        if (e.Messages.Length == 1)
                            messages = format;
                    }
                    else
                    {
                        // set the message only to the Log command arguments specified in format
                        int maxArg = -1;
                        // maxArg becomes the highest placeholder index; for Saved {0} of {1:N0} it
                        // is 1.
                        for (int i = 0; i < argMatches.Count; i++)
                        {
                            string strMatch = argMatches[i].Groups[1].ToString();
                            string strArg = strMatch.Split(new char[] { ':' })[0];
                            int iArg;
                            if ((int.TryParse(strArg, out iArg)) && (iArg > maxArg))
                            {
                                maxArg = iArg;
                            }
                        }
                        string[] args = e.Messages;

                        // Formats only when exactly maxArg+1 arguments follow the format string,
                        // e.g. maxArg 1 needs three messages and uses messages 1 and 2; other
                        // counts, or indexes above 4, keep the detailed text.
                        switch (maxArg)
                        {
                            case 0:
                                if (2 == args.Length)
                                    messages = string.Format(format, args[1]);
                                break;
                            case 1:
                                if (3 == args.Length)
                                    messages = string.Format(format, args[1], args[2]);
                                break;
                            case 2:
                                if (4 == args.Length)
                                    messages = String.Format(format, args[1], args[2], args[3]);
                                break;
                            case 3:
                                if (5 == args.Length)
                                    messages = String.Format(format, args[1], args[2], args[3], args[4]);
                                break;
                            case 4:
                                if (6 == args.Length)
                                    messages = String.Format(format, args[1], args[2], args[3], args[4], args[5]);
                                break;
                        }
                    }
                }
            }
            // A lone empty message is one way to get here, since it has no placeholders and
            // becomes the whole text.
            if (string.IsNullOrEmpty(messages))
                messages = "msg ?null?";





            IWin32Window parent = null;
            if (CistalkSystem.WorldView != null && !CistalkSystem.WorldView.Disposing)
                parent = CistalkSystem.WorldView;
            parent = null;
            // Answer is set and audited before the category actions below, so the reply is logged
            // even when the process is then killed.
            Answer = MessageBox.Show(parent, messages, caption, buttons, icons, defaultButton);
            Log.Audit(Answer);

            switch (e.Category)
            {
                case LogCategory.Break:
                    System.Diagnostics.Debugger.Break();
                    return;

                case LogCategory.Todo:
                    // Abort kills the process, Retry breaks into the debugger, Ignore simply
                    // continues.
                    switch (Answer)
                    {
                        case DialogResult.Abort:
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                            break;
                        case DialogResult.Retry:
                            System.Diagnostics.Debugger.Break();
                            break;
                    }
                    return;

                case LogCategory.Fatal:
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    throw (new System.Exception(messages));
            }
        }

        private bool IsUserCategory(LogCategory logCategory)
        {
            switch (e.Category)
            {
                case LogCategory.Todo:
                case LogCategory.Break:
                    return false;
                default:
                    return true;
            }
        }
    }
}
