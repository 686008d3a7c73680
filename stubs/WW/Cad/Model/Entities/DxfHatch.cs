// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Linq;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// A hatched area bounded by closed paths (the even-odd rule makes inner paths holes). Without
    /// a Pattern the area is filled solid.
    /// </summary>
    public class DxfHatch : DxfEntity
    {
        private List<BoundaryPath> boundaryPaths = new List<BoundaryPath>();

        public DxfHatch()
        {
        }

        public List<BoundaryPath> BoundaryPaths { get { return boundaryPaths; } }

        public DxfPattern Pattern { get; set; }

        public double Elevation { get; set; }

        /// <summary>The boundary loops as point lists.</summary>
        internal List<List<Point2D>> GetLoops()
        {
            // Only boundary paths with polyline data give a loop here. DXF hatch boundaries can
            // also be made of line, arc, ellipse and spline edges, and this stub drops those.
            return boundaryPaths.Where(p => p.PolylineData != null && p.PolylineData.Vertices.Count > 1)
                .Select(p => p.PolylineData.Vertices.ToList()).ToList();
        }

        /// <summary>The pattern lines cut to the boundary, as start/end pairs.</summary>
        internal List<Point2D[]> GetPatternSegments()
        {
            List<Point2D[]> segments = new List<Point2D[]>();
            List<List<Point2D>> loops = GetLoops();
            if (Pattern == null || loops.Count == 0)
            {
                return segments;
            }
            foreach (DxfPattern.Line line in Pattern.Lines)
            {
                Vector2D direction = new Vector2D(System.Math.Cos(line.Angle), System.Math.Sin(line.Angle));
                Vector2D normal = new Vector2D(-direction.Y, direction.X);
                double spacing = System.Math.Abs(Vector2D.DotProduct(line.Offset, normal));
                if (spacing < 1e-12)
                {
                    continue;
                }
                double baseLevel = Vector2D.DotProduct((Vector2D)line.BasePoint, normal);
                List<double> levels = loops.SelectMany(l => l).Select(p => Vector2D.DotProduct((Vector2D)p, normal)).ToList();
                double min = levels.Min(), max = levels.Max();
                long first = (long)System.Math.Ceiling((min - baseLevel) / spacing);
                long last = (long)System.Math.Floor((max - baseLevel) / spacing);
                if (last - first > 10000)
                {
                    continue;
                }
                for (long k = first; k <= last; k++)
                {
                    double level = baseLevel + k * spacing;
                    // Where the line crosses the boundary edges, as distances along the direction.
                    List<double> crossings = new List<double>();
                    foreach (List<Point2D> loop in loops)
                    {
                        for (int i = 0; i < loop.Count; i++)
                        {
                            Point2D a = loop[i];
                            Point2D b = loop[(i + 1) % loop.Count];
                            double la = Vector2D.DotProduct((Vector2D)a, normal) - level;
                            double lb = Vector2D.DotProduct((Vector2D)b, normal) - level;
                            if ((la < 0) != (lb < 0))
                            {
                                double t = la / (la - lb);
                                Point2D p = a + (b - a) * t;
                                crossings.Add(Vector2D.DotProduct((Vector2D)p, direction));
                            }
                        }
                    }
                    crossings.Sort();
                    Point2D origin = (Point2D)(normal * level);
                    for (int i = 0; i + 1 < crossings.Count; i += 2)
                    {
                        segments.Add(new[] { origin + direction * crossings[i], origin + direction * crossings[i + 1] });
                    }
                }
            }
            return segments;
        }

        internal override void CopyParts(CloneContext context)
        {
            boundaryPaths = boundaryPaths.Select(p => p.Copy()).ToList();
            Pattern = Pattern == null ? null : Pattern.Copy();
        }

        /// <summary>One boundary loop of a hatch.</summary>
        public class BoundaryPath
        {
            public BoundaryPath()
            {
                Type = BoundaryPathType.Polyline;
            }

            public BoundaryPathType Type { get; set; }

            public Polyline PolylineData { get; set; }

            internal BoundaryPath Copy()
            {
                return new BoundaryPath
                {
                    Type = Type,
                    PolylineData = PolylineData == null ? null : new Polyline(PolylineData.Closed, PolylineData.Vertices)
                };
            }

            /// <summary>The vertices of a polyline boundary.</summary>
            public class Polyline
            {
                public Polyline(bool closed, IList<Point2D> vertices)
                {
                    Closed = closed;
                    Vertices = new List<Point2D>(vertices);
                }

                public bool Closed { get; set; }

                public List<Point2D> Vertices { get; private set; }
            }
        }
    }
}
