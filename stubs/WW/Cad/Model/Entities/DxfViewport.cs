// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// A paper-space window on model space: the model point ViewCenter shows at the paper point
    /// Center, and ViewHeight model units fill the window's height Size.Y.
    /// </summary>
    public class DxfViewport : DxfEntity
    {
        public DxfViewport()
        {
            ViewHeight = 1.0;
        }

        /// <summary>The viewport id (DXF code 69); 1 is the whole paper space.</summary>
        public int Id { get; set; }

        /// <summary>The centre on paper.</summary>
        public Point3D Center { get; set; }

        /// <summary>Width and height on paper.</summary>
        public Size2D Size { get; set; }

        /// <summary>Status (DXF code 68): 0 off, 1 the active viewport, higher numbers stacked below it.</summary>
        public int Status { get; set; }

        public Point2D ViewCenter { get; set; }

        public double ViewHeight { get; set; }

        /// <summary>Model space to paper space.</summary>
        public Matrix4D GetTransform()
        {
            double scale = ViewHeight == 0.0 ? 1.0 : Size.Y / ViewHeight;
            return Transformation4D.Translation(Center.X, Center.Y, 0.0)
                * Transformation4D.Scaling(scale)
                * Transformation4D.Translation(-ViewCenter.X, -ViewCenter.Y, 0.0);
        }
    }
}
