/*
 * Records a DXF layout as an enhanced metafile written to the given stream and returns it to the
 * caller. A desktop Graphics supplies the reference device context for the Metafile.
 * GDIGraphics3D, set up with the graphics config and 2D transform, builds drawables for the layout
 * and paints them into drawingBounds.
 */
using System;
using WW.Cad.Model.Objects;
using System.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;

using System.Drawing.Imaging;
using System.Drawing;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Drawing
{
    public static class MetafileExporter
    {
        public static Metafile CreateMetafile(Stream stream, DxfModel model, DxfLayout layout, GraphicsConfig graphicsConfig, Matrix4D transform, Rectangle drawingBounds)
        {
            Metafile metafile = null;

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                IntPtr hdc = graphics.GetHdc();
                metafile = new Metafile(stream, hdc, EmfType.EmfOnly);
                // Disposing this Graphics ends the metafile recording, so all drawing happens
                // inside this block and before the reference DC is released.
                using (Graphics metafileGraphics = Graphics.FromImage(metafile))
                {
                    GDIGraphics3D gGraphics = new GDIGraphics3D(graphicsConfig);
                    gGraphics.To2DTransform = transform;
                    gGraphics.CreateDrawables(model, layout, null);
                    gGraphics.Draw(metafileGraphics, drawingBounds);
                }
                graphics.ReleaseHdc();
            }

            return metafile;
        }
    }
}
