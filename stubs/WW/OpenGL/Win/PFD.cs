// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that does no OpenGL.
using System;

namespace WW.OpenGL.Win
{
    /// <summary>Pixel format descriptor constants.</summary>
    public static class PFD
    {
        /// <summary>Pixel format flags (the Win32 PFD_ values).</summary>
        [Flags]
        public enum Flags
        {
            DrawToWindow = 0x4,
            DrawToBitmap = 0x8
        }
    }
}
