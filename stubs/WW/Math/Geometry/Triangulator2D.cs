// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace WW.Math.Geometry
{
    /// <summary>Splits polygon areas, holes included, into triangles.</summary>
    public static class Triangulator2D
    {
        /// <summary>
        /// One triangle as three indexes into the vertex list, counter-clockwise. EdgeNFixed tells
        /// whether the edge from corner N to the next corner lies on a contour (true) or was added
        /// inside the area by the triangulation (false).
        /// </summary>
        [Serializable]
        public struct Triangle
        {
            public int I0;
            public int I1;
            public int I2;
            public bool Edge0Fixed;
            public bool Edge1Fixed;
            public bool Edge2Fixed;

            public Triangle(int i0, int i1, int i2, bool edge0Fixed, bool edge1Fixed, bool edge2Fixed)
            {
                I0 = i0;
                I1 = i1;
                I2 = i2;
                Edge0Fixed = edge0Fixed;
                Edge1Fixed = edge1Fixed;
                Edge2Fixed = edge2Fixed;
            }
        }

        /// <summary>
        /// Triangulates the area the contours cover (non-zero winding: outer contours together
        /// with holes running the other way, and separate pieces, may all be passed at once).
        /// Adds the triangles to outTriangles and the vertices they index to outVertices; points
        /// closer than epsilon are merged.
        /// </summary>
        public static void Triangulate(IList<Polygon2D> contours, List<Triangle> outTriangles, List<Point2D> outVertices, double epsilon)
        {
            int precision = ClipperUtil.GetPrecision(epsilon);
            double tolerance = System.Math.Max(epsilon, System.Math.Pow(10, -precision));
            PathsD area = Clipper.Union(ClipperUtil.ToPaths(contours), new PathsD(), FillRule.NonZero, precision);
            if (area.Count == 0)
                return;

            PathsD triangles;
            if (Clipper.Triangulate(area, precision, out triangles, true) != TriangulateResult.success || triangles == null)
                return;

            int firstIndex = outVertices.Count;
            Dictionary<long, List<int>> grid = new Dictionary<long, List<int>>();
            foreach (PathD triangle in triangles)
            {
                if (triangle.Count != 3)
                    continue;
                Point2D a = new Point2D(triangle[0].x, triangle[0].y);
                Point2D b = new Point2D(triangle[1].x, triangle[1].y);
                Point2D c = new Point2D(triangle[2].x, triangle[2].y);
                double twiceArea = Vector2D.CrossProduct(b - a, c - a);
                if (System.Math.Abs(twiceArea) <= tolerance * tolerance)
                    continue;
                if (twiceArea < 0)
                    MathUtil.Swap(ref b, ref c);
                outTriangles.Add(new Triangle(
                    GetVertexIndex(a, outVertices, firstIndex, grid, tolerance),
                    GetVertexIndex(b, outVertices, firstIndex, grid, tolerance),
                    GetVertexIndex(c, outVertices, firstIndex, grid, tolerance),
                    IsOnContour(a, b, area, tolerance),
                    IsOnContour(b, c, area, tolerance),
                    IsOnContour(c, a, area, tolerance)));
            }
        }

        /// <summary>The index of the vertex within tolerance of p, adding p when there is none.</summary>
        private static int GetVertexIndex(Point2D p, List<Point2D> vertices, int firstIndex, Dictionary<long, List<int>> grid, double tolerance)
        {
            long cx = (long)System.Math.Floor(p.X / tolerance);
            long cy = (long)System.Math.Floor(p.Y / tolerance);
            for (long x = cx - 1; x <= cx + 1; x++)
            {
                for (long y = cy - 1; y <= cy + 1; y++)
                {
                    List<int> cell;
                    if (grid.TryGetValue(GetCellKey(x, y), out cell))
                    {
                        foreach (int index in cell)
                        {
                            if (Point2D.AreApproxEqual(vertices[index], p, tolerance))
                                return index;
                        }
                    }
                }
            }
            int newIndex = vertices.Count;
            vertices.Add(p);
            List<int> newCell;
            long key = GetCellKey(cx, cy);
            if (!grid.TryGetValue(key, out newCell))
            {
                newCell = new List<int>();
                grid.Add(key, newCell);
            }
            newCell.Add(newIndex);
            return newIndex;
        }

        private static long GetCellKey(long x, long y)
        {
            return unchecked(x * 73856093L ^ y * 19349663L);
        }

        /// <summary>True when the edge a-b runs along one of the contour edges.</summary>
        private static bool IsOnContour(Point2D a, Point2D b, PathsD contours, double tolerance)
        {
            foreach (PathD contour in contours)
            {
                for (int i = 0, j = contour.Count - 1; i < contour.Count; j = i++)
                {
                    Point2D p = new Point2D(contour[j].x, contour[j].y);
                    Point2D q = new Point2D(contour[i].x, contour[i].y);
                    if (GetDistance(a, p, q) <= tolerance && GetDistance(b, p, q) <= tolerance)
                        return true;
                }
            }
            return false;
        }

        /// <summary>The distance from point x to the segment p-q.</summary>
        private static double GetDistance(Point2D x, Point2D p, Point2D q)
        {
            Vector2D d = q - p;
            double lengthSquared = d.GetLengthSquared();
            double t = lengthSquared == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, Vector2D.DotProduct(x - p, d) / lengthSquared));
            return (x - (p + d * t)).GetLength();
        }
    }
}
