/*
 * Imports user32 SendMessage so managed code can send a window message to a handle.
 */
using System;
using System.Runtime.InteropServices;

internal static class NativeMethods
{
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    internal static extern IntPtr SendMessage(IntPtr pHandle, int pMessage, IntPtr pWParam, IntPtr pLParam);
}
