/*
 * Declares one native call, coredll.dll's AlphaBlend, which blends a rectangle of one device
 * context onto another and stretches it when the two sizes differ.
 */
using System;
using System.Runtime.InteropServices;

namespace TelsaVo.Native
{
    /// <summary>
    /// P/Invoke into coredll.dll for drawing.
    /// </summary>
    class PlatformAPIs
    {
        [DllImport("coredll.dll")]
        public static extern bool AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int cxDest, int cyDest,
            IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction);
    }
}
