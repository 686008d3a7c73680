/*
 * Renders a CAD layout into a Windows metafile sized to a paper rectangle. It measures the bounds
 * of the layout's content, builds a transform that scales those bounds onto the paper, and passes
 * the model, layout and transform to the metafile exporter.
 */
using WW.Cad.Model;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Cad.Drawing;
using WW.Drawing.SVG;
using WW.Cad.Visualization;
using WW.Math;
using WW.Math.Geometry;
using WW.Cad.Base;
using System.IO;
using WW.Cad.Model.Entities;
using WW.GL;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using ALTENOR.Logic;
using ALTENOR.Drawing;

namespace ALTENOR.Dxf
{
    public static class DxfConverter
    {
        public static Metafile GetMetafile(DxfLayout layout, Size2D paperSize)
        {
            DxfModel model = layout.Model;

            // The measured bounds form the source box that the transform maps onto the paper.
            BoundsCalculator boundsCalculator = new BoundsCalculator();
            boundsCalculator.GetBounds(layout);
            Bounds3D bounds = boundsCalculator.Bounds;
            // Fits the layout bounds onto the paper, Y flipped from paperSize.Y to 0, with the
            // centres lined up.
            Matrix4D transform = DxfUtil.GetScaleTransform(bounds.Corner1, bounds.Corner2, bounds.Center, new Point3D(0.0, paperSize.Y, 0.0), new Point3D(paperSize.X, 0.0, 0.0), new Point3D(0.5 * paperSize.X, 0.5 * paperSize.Y, 0.0));
            Metafile metafile = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // The clip rectangle is the paper size cut to whole units, so 210.7 by 297.9
                // becomes 210 by 297.
                metafile = MetafileExporter.CreateMetafile(ms, model, layout, GraphicsConfig.WhiteBackgroundCorrectForBackColor, transform, new System.Drawing.Rectangle(0,0,(int)paperSize.X,(int)paperSize.Y));                
                ms.Close();
            }
            return metafile;
        }
    }
}
