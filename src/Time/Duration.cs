/*
 * Measures wall-clock time since construction or the last Start call, and Milliseconds reads the
 * clock again on each access, as in "1,234 ms".
 */
using System;

namespace Peltaro.Time
{
    public class Duration
    {
        DateTime tStart;

        public Duration() {
            Start();
        }

        public void Start() {
            tStart = DateTime.Now;
        }

        public string Milliseconds {
            get {
                double t = (DateTime.Now - tStart).TotalMilliseconds;
                return t.ToString("N0") + " ms";
            }
        }

        public override string ToString() {
            return base.ToString() + ' ' + Milliseconds;
        }
    }
}
