/*
 * Declares the COM IBitmapImage interface by GUID, whose member order fixes its vtable slots,
 * along with an enum of buffer disposal modes.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace TelsaVo.Native
{
    [ComImport]
    [ComVisible(true)]
    [Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBitmapImage
    {
        uint GetSize(out Size size);
        uint GetPixelFormatID(out PixelFormatID pixelFormat);
        /// <summary>
        /// Fills lockedBitmapData for the rectangle, and that same struct must then be passed to
        /// UnlockBits to release the lock.
        /// </summary>
        uint LockBits(ref Rectangle rect, uint flags,PixelFormatID pixelFormat, out BitmapData lockedBitmapData);
        uint UnlockBits([In] ref BitmapData lockedBitmapData);
        uint GetPalette();
        uint SetPalette();
    }

    public enum BufferDisposalFlag
    {
        BufferDisposalFlagNone = 0,
        BufferDisposalFlagGlobalFree = 1,
        BufferDisposalFlagCoTaskMemFree = 2,
        BufferDisposalFlagUnmapView = 3
    }
}
