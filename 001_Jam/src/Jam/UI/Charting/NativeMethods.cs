/*
 * Imports the Win32 SendMessage function, which returns only after the target window handles the
 * message.
 */
using System;
using System.Runtime.InteropServices;

namespace Jam.UI.Charting
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
    }
}
