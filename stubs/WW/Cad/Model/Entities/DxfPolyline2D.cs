// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Drawing;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A 2D polyline (a DXF POLYLINE with VERTEX entities).</summary>
    public class DxfPolyline2D : DxfEntity
    {
        private List<Point2D> vertices;

        public DxfPolyline2D(IEnumerable<Point2D> points)
        {
            vertices = new List<Point2D>(points);
        }

        public DxfPolyline2D(Color color, params Point2D[] points)
            : this(points)
        {
            Color = color;
        }

        public List<Point2D> Vertices { get { return vertices; } }

        public bool Closed { get; set; }

        internal override void CopyParts(CloneContext context)
        {
            vertices = new List<Point2D>(vertices);
        }
    }
}
