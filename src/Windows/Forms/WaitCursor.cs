/*
 * Shows the wait cursor on CistalkSystem.WorldView for the length of a using block; nested
 * instances don't stack, and the first Dispose clears it.
 */
using System;
using Peltaro.Cistalk;

namespace Peltaro.Windows.Forms
{
    public class WaitCursor : IDisposable
    {
        public WaitCursor()
        {
            CistalkSystem.WorldView.UseWaitCursor = true;
        }

        public void Dispose()
        {
            CistalkSystem.WorldView.UseWaitCursor = false;
        }
    }
}
