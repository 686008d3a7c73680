// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that does no OpenGL.

namespace WW.OpenGL.Win
{
    /// <summary>The pixel format asked of a rendering context.</summary>
    public struct PixelFormatDescriptor
    {
        /// <summary>An RGBA format to adjust.</summary>
        public static PixelFormatDescriptor RGBA
        {
            get { return new PixelFormatDescriptor { ColorBits = 32, AlphaBits = 8 }; }
        }

        public PFD.Flags Flags { get; set; }

        public int ColorBits { get; set; }

        public int AlphaBits { get; set; }
    }
}
