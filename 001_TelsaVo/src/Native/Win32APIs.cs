/*
 * Exposes the Windows CE ShowWindow call from coredll.dll to managed code.
 */
using System;
using System.Runtime.InteropServices;

namespace TelsaVo.Native
{
    class Win32APIs
    {
        [DllImport("coredll.dll")]
        public static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
