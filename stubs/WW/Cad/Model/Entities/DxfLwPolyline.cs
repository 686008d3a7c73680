// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A light-weight polyline: 2D vertices at an elevation.</summary>
    public class DxfLwPolyline : DxfEntity
    {
        private VertexCollection vertices = new VertexCollection();

        public DxfLwPolyline()
        {
        }

        public DxfLwPolyline(IEnumerable<Point2D> points)
        {
            vertices.AddRange(points);
        }

        public DxfLwPolyline(params Point2D[] points)
            : this((IEnumerable<Point2D>)points)
        {
        }

        public DxfLwPolyline(Color color, IEnumerable<Point2D> points)
            : this(points)
        {
            Color = color;
        }

        public VertexCollection Vertices { get { return vertices; } }

        public bool Closed { get; set; }

        public double Elevation { get; set; }

        internal override void CopyParts(CloneContext context)
        {
            VertexCollection copy = new VertexCollection();
            // This stub's copy keeps only each vertex's Position, while CadLib's light-weight
            // polyline vertices also carry a bulge and start and end widths.
            copy.AddRange(vertices.Select(v => new Vertex(v.Position)));
            vertices = copy;
        }

        /// <summary>A vertex of a light-weight polyline.</summary>
        public class Vertex
        {
            public Vertex(Point2D position)
            {
                Position = position;
            }

            public Point2D Position { get; set; }
        }

        /// <summary>The vertices; points can be added directly.</summary>
        public class VertexCollection : List<Vertex>
        {
            public void Add(Point2D point)
            {
                Add(new Vertex(point));
            }

            public void AddRange(IEnumerable<Point2D> points)
            {
                foreach (Point2D point in points)
                {
                    Add(new Vertex(point));
                }
            }
        }
    }
}
