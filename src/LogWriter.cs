/*
 * Appends log lines to a UTF-8 file that other processes may still read and write. Each
 * LogEventArgs line is flushed at once, so the file stays current, and write failures go to
 * Unexpected.Show instead of reaching the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace Peltaro {
    class LogWriter : StreamWriter {   // StreamWriter itself is a TextWriter

        internal LogWriter(string fname)
            : base(new FileStream(fname, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8, 4096) {
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        [DebuggerStepThrough()]
        internal void WriteLine(LogEventArgs e) {
            try {
                String line = e.Logline;
                WriteLine(line);
                this.Flush();
            } catch (Exception x) {
                Unexpected.Show(x);
            }
        }
    }

}
