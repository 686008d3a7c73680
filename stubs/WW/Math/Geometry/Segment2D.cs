// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;

namespace WW.Math.Geometry
{
    /// <summary>A 2D line segment from Start to End; parameter 0 is Start and 1 is End.</summary>
    [Serializable]
    public class Segment2D
    {
        internal const double ParameterEpsilon = 1e-9;

        private Point2D start;
        private Point2D end;

        public Segment2D(Point2D start, Point2D end)
        {
            this.start = start;
            this.end = end;
        }

        public Segment2D(double x1, double y1, double x2, double y2)
            : this(new Point2D(x1, y1), new Point2D(x2, y2))
        {
        }

        public Point2D Start { get { return start; } }
        public Point2D End { get { return end; } }

        public Point2D GetCenter()
        {
            return new Point2D(0.5 * (start.X + end.X), 0.5 * (start.Y + end.Y));
        }

        public Vector2D GetDelta()
        {
            return end - start;
        }

        public double GetLength()
        {
            return GetDelta().GetLength();
        }

        /// <summary>
        /// Finds where a and b meet. On a crossing, s0 and s1 hold one parameter each (along a
        /// and along b); when the segments overlap on one line they hold the two ends of the
        /// overlap. Returns false, with empty arrays, when they do not meet.
        /// </summary>
        public static bool GetIntersectionParameters(Segment2D a, Segment2D b, out double[] s0, out double[] s1)
        {
            Vector2D da = a.GetDelta();
            Vector2D db = b.GetDelta();
            double denominator = Vector2D.CrossProduct(da, db);
            double scale = da.GetLength() * db.GetLength();
            Vector2D ab = b.start - a.start;
            if (scale != 0 && System.Math.Abs(denominator) > 1e-12 * scale)
            {
                double t = Vector2D.CrossProduct(ab, db) / denominator;
                double u = Vector2D.CrossProduct(ab, da) / denominator;
                if (t >= -ParameterEpsilon && t <= 1 + ParameterEpsilon && u >= -ParameterEpsilon && u <= 1 + ParameterEpsilon)
                {
                    s0 = new double[] { Clamp(t) };
                    s1 = new double[] { Clamp(u) };
                    return true;
                }
            }
            else if (scale != 0)
            {
                // Parallel: they meet only when collinear, over the overlap of their ranges.
                double lengthA = da.GetLength();
                double distance = System.Math.Abs(Vector2D.CrossProduct(ab, da)) / lengthA;
                if (distance <= 1e-9 * System.Math.Max(1, lengthA))
                {
                    double aa = Vector2D.DotProduct(da, da);
                    double tb0 = Vector2D.DotProduct(b.start - a.start, da) / aa;
                    double tb1 = Vector2D.DotProduct(b.end - a.start, da) / aa;
                    double lo = System.Math.Max(0, System.Math.Min(tb0, tb1));
                    double hi = System.Math.Min(1, System.Math.Max(tb0, tb1));
                    if (lo <= hi + ParameterEpsilon)
                    {
                        double bb = Vector2D.DotProduct(db, db);
                        List<double> ta = new List<double>();
                        List<double> tb = new List<double>();
                        foreach (double t in lo == hi ? new double[] { lo } : new double[] { lo, hi })
                        {
                            ta.Add(t);
                            tb.Add(Clamp(Vector2D.DotProduct(a.start + da * t - b.start, db) / bb));
                        }
                        s0 = ta.ToArray();
                        s1 = tb.ToArray();
                        return true;
                    }
                }
            }
            s0 = new double[0];
            s1 = new double[0];
            return false;
        }

        private static double Clamp(double t)
        {
            return System.Math.Max(0, System.Math.Min(1, t));
        }
    }
}
