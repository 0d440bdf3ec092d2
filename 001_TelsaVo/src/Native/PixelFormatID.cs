/*
 * Pixel format IDs pack the format index in the low byte, bits per pixel in the second byte and
 * capability flags from bit 16 upward. Bits per pixel can be read back as (value >> 8) & 0xFF.
 */
namespace TelsaVo.Native
{
    public enum PixelFormatID
    {
        PixelFormatIndexed  = 0x00010000,
        PixelFormatGDI      = 0x00020000,
        PixelFormatAlpha    = 0x00040000,
        PixelFormatPAlpha   = 0x00080000,
        PixelFormatExtended = 0x00100000,
        PixelFormatCanonical= 0x00200000,

        /// <summary>
        /// Undefined and DontCare share the value 0, so the two cannot be told apart.
        /// </summary>
        PixelFormatUndefined   = 0,
        PixelFormatDontCare    = 0,

        PixelFormat1bppIndexed     = (1 | ( 1 << 8) | PixelFormatIndexed | PixelFormatGDI),
        PixelFormat4bppIndexed     = (2 | ( 4 << 8) | PixelFormatIndexed | PixelFormatGDI),
        PixelFormat8bppIndexed     = (3 | ( 8 << 8) | PixelFormatIndexed | PixelFormatGDI),
        PixelFormat16bppRGB555     = (5 | (16 << 8) | PixelFormatGDI),
        PixelFormat16bppRGB565     = (6 | (16 << 8) | PixelFormatGDI),
        PixelFormat16bppARGB1555   = (7 | (16 << 8) | PixelFormatAlpha | PixelFormatGDI),
        PixelFormat24bppRGB        = (8 | (24 << 8) | PixelFormatGDI),
        PixelFormat32bppRGB        =  9 | (32 << 8) | PixelFormatGDI,
        /// <summary>
        /// For example, 10 | (32 &lt;&lt; 8) = 0x200A, and adding Alpha 0x40000, GDI 0x20000 and
        /// Canonical 0x200000 gives 0x26200A.
        /// </summary>
        PixelFormat32bppARGB       = (10 | (32 << 8) | PixelFormatAlpha | PixelFormatGDI | PixelFormatCanonical),
        PixelFormat32bppPARGB      = (11 | (32 << 8) | PixelFormatAlpha | PixelFormatPAlpha | PixelFormatGDI),
        PixelFormat48bppRGB        = (12 | (48 << 8) | PixelFormatExtended),
        PixelFormat64bppARGB       = (13 | (64 << 8) | PixelFormatAlpha  | PixelFormatCanonical | PixelFormatExtended),
        PixelFormat64bppPARGB      = (14 | (64 << 8) | PixelFormatAlpha  | PixelFormatPAlpha | PixelFormatExtended),
        /// <summary>
        /// Max is one past the highest index, 14, and is not itself a packed format.
        /// </summary>
        PixelFormatMax             = 15
    }
}
