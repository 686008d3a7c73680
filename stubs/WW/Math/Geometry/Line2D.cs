// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math.Geometry
{
    /// <summary>An infinite 2D line through Origin along Direction.</summary>
    [Serializable]
    public struct Line2D
    {
        public Point2D Origin;
        public Vector2D Direction;

        public Line2D(Point2D origin, Vector2D direction)
        {
            Origin = origin;
            Direction = direction;
        }

        public Line2D(double originX, double originY, double directionX, double directionY)
        {
            Origin = new Point2D(originX, originY);
            Direction = new Vector2D(directionX, directionY);
        }

        /// <summary>The crossing point of two lines; null when they are parallel.</summary>
        public static Point2D? GetIntersection(Line2D a, Line2D b)
        {
            double t;
            if (!GetIntersectionParameter(a, b.Origin, b.Direction, out t))
                return null;
            return a.Origin + a.Direction * t;
        }

        /// <summary>
        /// The point where the line crosses the segment, ends included; null when the segment
        /// misses the line or runs parallel to it.
        /// </summary>
        public static Point2D? GetIntersection(Line2D line, Segment2D segment)
        {
            Line2D segmentLine = new Line2D(segment.Start, segment.GetDelta());
            double s;
            if (!GetIntersectionParameter(segmentLine, line.Origin, line.Direction, out s))
                return null;
            if (s < -Segment2D.ParameterEpsilon || s > 1 + Segment2D.ParameterEpsilon)
                return null;
            return segment.Start + segment.GetDelta() * System.Math.Max(0, System.Math.Min(1, s));
        }

        /// <summary>
        /// Solves a.Origin + t a.Direction = origin + u direction for t; false when the
        /// directions are parallel.
        /// </summary>
        internal static bool GetIntersectionParameter(Line2D a, Point2D origin, Vector2D direction, out double t)
        {
            double denominator = Vector2D.CrossProduct(a.Direction, direction);
            double scale = a.Direction.GetLength() * direction.GetLength();
            if (scale == 0 || System.Math.Abs(denominator) <= 1e-12 * scale)
            {
                t = 0;
                return false;
            }
            t = Vector2D.CrossProduct(origin - a.Origin, direction) / denominator;
            return true;
        }
    }
}
