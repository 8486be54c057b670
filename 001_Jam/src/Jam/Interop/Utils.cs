using System;
using System.Runtime.InteropServices;

namespace Jam.Interop
{
    /// <summary>
    /// Helpers for controls that run inside native COM hosts.
    /// </summary>
    public static class Utils
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint _controlfp(uint pNew, uint pMask);

        /// <summary>
        /// Masks the floating-point exceptions named by pMask, which a native host may have
        /// unmasked. Only Windows' C runtime is asked; elsewhere they are masked already.
        /// </summary>
        public static void MaskFpu(uint pMask = 0x8001F)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                _controlfp(pMask, pMask);
        }
    }
}
