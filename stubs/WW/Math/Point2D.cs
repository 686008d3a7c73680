// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>A 2D position.</summary>
    [Serializable]
    public struct Point2D : IEquatable<Point2D>
    {
        public static readonly Point2D Zero = new Point2D(0, 0);

        public double X;
        public double Y;

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static bool AreApproxEqual(Point2D a, Point2D b, double tolerance)
        {
            return MathUtil.AreApproxEqual(a.X, b.X, tolerance) && MathUtil.AreApproxEqual(a.Y, b.Y, tolerance);
        }

        public static Point2D operator +(Point2D p, Vector2D v) { return new Point2D(p.X + v.X, p.Y + v.Y); }
        public static Point2D operator -(Point2D p, Vector2D v) { return new Point2D(p.X - v.X, p.Y - v.Y); }
        public static Vector2D operator -(Point2D a, Point2D b) { return new Vector2D(a.X - b.X, a.Y - b.Y); }
        public static bool operator ==(Point2D a, Point2D b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point2D a, Point2D b) { return !(a == b); }

        public static explicit operator Vector2D(Point2D p) { return new Vector2D(p.X, p.Y); }
        public static explicit operator Point3D(Point2D p) { return new Point3D(p.X, p.Y, 0); }

        public bool Equals(Point2D other) { return this == other; }
        public override bool Equals(object obj) { return obj is Point2D && this == (Point2D)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
    }
}
