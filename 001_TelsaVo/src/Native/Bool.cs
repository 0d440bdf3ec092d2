/*
 * Declares the COM IImage interface, identified by its GUID, and the ImageInfo struct that its
 * GetImageInfo call fills. Each method returns a uint status code. The interface is
 * IUnknown-based, so member order fixes the vtable slots and must not change.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace TelsaVo.Native
{
    [ComImport]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
    public interface IImage
    {    
        uint GetPhysicalDimension(out Size size);
        uint GetImageInfo(out ImageInfo info); 
        uint SetImageFlags(uint flags);
        uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);
        uint PushIntoSink();
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ImageInfo
    {
        /// <summary>
        /// These four fields together take up the 16 bytes ahead of the pixel format.
        /// </summary>
        public uint GuidPart1;
        public uint GuidPart2;
        public uint GuidPart3;
        public uint GuidPart4;
        public PixelFormatID pixelFormat;
        public uint Width;
        public uint Height;
        public uint TileWidth;
        public uint TileHeight;
        public double Xdpi;
        public double Ydpi;
        public uint Flags;
    }
}
