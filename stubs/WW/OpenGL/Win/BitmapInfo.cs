// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that does no OpenGL.

namespace WW.OpenGL.Win
{
    /// <summary>The header of a device-independent bitmap to render into.</summary>
    public class BitmapInfo
    {
        public int Size { get; set; }

        public int BitCount { get; set; }

        public int Planes { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
