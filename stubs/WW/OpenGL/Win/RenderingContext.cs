// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that does no OpenGL.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace WW.OpenGL.Win
{
    /// <summary>
    /// Stands in for an OpenGL rendering context. One made for a bitmap hands out a real GDI
    /// bitmap of the asked size (blank, since nothing is rendered); the caller frees it.
    /// </summary>
    public class RenderingContext : IDisposable
    {
        private RenderingContext()
        {
        }

        public static RenderingContext FromBitmapInfo(BitmapInfo bitmapInfo, PixelFormatDescriptor pixelFormat, out IntPtr bitmapHandle)
        {
            using (Bitmap bitmap = new Bitmap(System.Math.Max(1, bitmapInfo.Width), System.Math.Max(1, bitmapInfo.Height), PixelFormat.Format24bppRgb))
            {
                bitmapHandle = bitmap.GetHbitmap();
            }
            return new RenderingContext();
        }

        public static RenderingContext FromWindowHandle(IntPtr windowHandle, PixelFormatDescriptor pixelFormat)
        {
            return new RenderingContext();
        }

        public void MakeCurrent()
        {
        }

        public void Dispose()
        {
        }
    }
}
