/*
 * A sequential-layout struct that IBitmapImage.LockBits fills and UnlockBits takes back, so its
 * field order must match the native structure.
 */
using System;
using DalsaLia.Utils;
using System.Runtime.InteropServices;

namespace TelsaVo.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapData
    {
        public uint Width;
        public uint Height;
        public Int32 Stride;
        public PixelFormatID PixelFormat;
        public IntPtr Scan0;
        public IntPtr Reserved;
    }
}
