// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace WW.Math.Geometry
{
    /// <summary>A closed 2D polygon; the last point connects back to the first.</summary>
    [Serializable]
    public class Polygon2D : List<Point2D>
    {
        public Polygon2D()
        {
        }

        public Polygon2D(int capacity)
            : base(capacity)
        {
        }

        public Polygon2D(IEnumerable<Point2D> points)
            : base(points)
        {
        }

        public Polygon2D(params Point2D[] points)
            : base(points)
        {
        }

        /// <summary>The signed area: positive when the points run counter-clockwise.</summary>
        public double GetArea()
        {
            double twiceArea = 0;
            for (int i = 0, j = Count - 1; i < Count; j = i++)
            {
                twiceArea += (this[j].X * this[i].Y) - (this[i].X * this[j].Y);
            }
            return 0.5 * twiceArea;
        }

        /// <summary>True when p lies inside the polygon (even-odd rule).</summary>
        public bool IsInside(Point2D p)
        {
            bool inside = false;
            for (int i = 0, j = Count - 1; i < Count; j = i++)
            {
                Point2D a = this[i];
                Point2D b = this[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Moves the outline outwards by distance (inwards when negative), with mitred corners.
        /// The polygon keeps its direction; it becomes empty when shrunk away.
        /// </summary>
        public void Outset(double distance)
        {
            bool counterClockwise = GetArea() >= 0;
            PathsD result = Clipper.InflatePaths(new PathsD { ClipperUtil.ToPath(this) }, distance, JoinType.Miter, EndType.Polygon,
                2.0, ClipperUtil.GetPrecision(ClipperUtil.DefaultTolerance));
            List<Polygon2D> polygons = ClipperUtil.ToPolygons(result);
            Clear();
            if (polygons.Count > 0)
            {
                Polygon2D outline = polygons[0];
                if ((outline.GetArea() >= 0) != counterClockwise)
                {
                    outline.Reverse();
                }
                AddRange(outline);
            }
        }

        public static List<Polygon2D> GetUnion(IList<Polygon2D> a, IList<Polygon2D> b)
        {
            return GetUnion(a, b, ClipperUtil.DefaultTolerance);
        }

        /// <summary>
        /// The area covered by a or b, as outer contours (counter-clockwise) and holes (clockwise),
        /// largest first. Coordinates are rounded to the tolerance.
        /// </summary>
        public static List<Polygon2D> GetUnion(IList<Polygon2D> a, IList<Polygon2D> b, double tolerance)
        {
            return BooleanOp(ClipType.Union, a, b, tolerance);
        }

        public static List<Polygon2D> GetDifference(IList<Polygon2D> a, IList<Polygon2D> b)
        {
            return GetDifference(a, b, ClipperUtil.DefaultTolerance);
        }

        /// <summary>The area of a outside b; see GetUnion for the form of the result.</summary>
        public static List<Polygon2D> GetDifference(IList<Polygon2D> a, IList<Polygon2D> b, double tolerance)
        {
            return BooleanOp(ClipType.Difference, a, b, tolerance);
        }

        /// <summary>The area inside both a and b; see GetUnion for the form of the result.</summary>
        public static List<Polygon2D> GetIntersection(IList<Polygon2D> a, IList<Polygon2D> b)
        {
            return BooleanOp(ClipType.Intersection, a, b, ClipperUtil.DefaultTolerance);
        }

        private static List<Polygon2D> BooleanOp(ClipType clipType, IList<Polygon2D> a, IList<Polygon2D> b, double tolerance)
        {
            PathsD result = Clipper.BooleanOp(clipType, ClipperUtil.ToPaths(a), ClipperUtil.ToPaths(b), FillRule.NonZero,
                ClipperUtil.GetPrecision(tolerance));
            return ClipperUtil.ToPolygons(result);
        }
    }
}
