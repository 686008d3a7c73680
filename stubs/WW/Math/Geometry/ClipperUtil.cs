// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace WW.Math.Geometry
{
    /// <summary>Conversions between the polygon types and Clipper2's paths.</summary>
    internal static class ClipperUtil
    {
        /// <summary>The tolerance used where the caller gives none.</summary>
        public const double DefaultTolerance = 1e-6;

        /// <summary>Clipper's decimal places for a tolerance, limited to what it accepts (0..8).</summary>
        public static int GetPrecision(double tolerance)
        {
            if (tolerance <= 0)
                return 8;
            int precision = (int)System.Math.Ceiling(-System.Math.Log10(tolerance));
            return System.Math.Max(0, System.Math.Min(8, precision));
        }

        public static PathD ToPath(IList<Point2D> points)
        {
            PathD path = new PathD(points.Count);
            foreach (Point2D p in points)
            {
                path.Add(new PointD(p.X, p.Y));
            }
            return path;
        }

        public static PathsD ToPaths(IEnumerable<Polygon2D> polygons)
        {
            PathsD paths = new PathsD();
            foreach (Polygon2D polygon in polygons)
            {
                paths.Add(ToPath(polygon));
            }
            return paths;
        }

        public static Polygon2D ToPolygon(PathD path)
        {
            Polygon2D polygon = new Polygon2D(path.Count);
            foreach (PointD p in path)
            {
                polygon.Add(new Point2D(p.x, p.y));
            }
            return polygon;
        }

        /// <summary>
        /// The result polygons, largest area first, so an outer contour comes before the holes it
        /// holds. Outer contours run counter-clockwise and holes clockwise.
        /// </summary>
        public static List<Polygon2D> ToPolygons(PathsD paths)
        {
            // OrderByDescending is a stable sort: it keeps Clipper's order among equal areas.
            return paths.Select(ToPolygon).OrderByDescending(polygon => System.Math.Abs(polygon.GetArea())).ToList();
        }
    }
}
