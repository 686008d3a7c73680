// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Cad.Model;
using WW.Cad.Model.Objects;
using WW.Math;

namespace WW.Cad.Drawing
{
    /// <summary>
    /// The extents of what a model space or a layout draws, including the contents of inserted
    /// blocks and, for paper space, of the model seen through its viewports. Text extents are
    /// estimated from the text height.
    /// </summary>
    public class BoundsCalculator
    {
        private readonly Bounds3D bounds = new Bounds3D();

        public BoundsCalculator()
        {
        }

        public Bounds3D Bounds { get { return bounds; } }

        /// <summary>Adds the model-space entities to Bounds.</summary>
        public void GetBounds(DxfModel model)
        {
            Add(model, null);
        }

        /// <summary>Adds what the layout shows to Bounds.</summary>
        public void GetBounds(DxfLayout layout)
        {
            Add(layout.Model, layout);
        }

        private void Add(DxfModel model, DxfLayout layout)
        {
            foreach (DrawingPrimitive primitive in DrawingPrimitiveCollector.Collect(model, layout, null))
            {
                foreach (Point3D point in primitive.GetBoundingPoints())
                {
                    bounds.Update(point);
                }
            }
        }
    }
}
