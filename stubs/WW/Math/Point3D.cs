// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>A 3D position.</summary>
    [Serializable]
    public struct Point3D : IEquatable<Point3D>
    {
        public static readonly Point3D Zero = new Point3D(0, 0, 0);

        public double X;
        public double Y;
        public double Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(Vector3D v)
        {
            X = v.X;
            Y = v.Y;
            Z = v.Z;
        }

        public static bool AreApproxEqual(Point3D a, Point3D b)
        {
            return AreApproxEqual(a, b, MathUtil.Epsilon);
        }

        public static bool AreApproxEqual(Point3D a, Point3D b, double tolerance)
        {
            return MathUtil.AreApproxEqual(a.X, b.X, tolerance) && MathUtil.AreApproxEqual(a.Y, b.Y, tolerance)
                && MathUtil.AreApproxEqual(a.Z, b.Z, tolerance);
        }

        public static Point3D operator +(Point3D p, Vector3D v) { return new Point3D(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
        public static Point3D operator -(Point3D p, Vector3D v) { return new Point3D(p.X - v.X, p.Y - v.Y, p.Z - v.Z); }
        public static Vector3D operator -(Point3D a, Point3D b) { return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static bool operator ==(Point3D a, Point3D b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3D a, Point3D b) { return !(a == b); }

        public static explicit operator Vector3D(Point3D p) { return new Vector3D(p.X, p.Y, p.Z); }
        public static explicit operator Point2D(Point3D p) { return new Point2D(p.X, p.Y); }

        public bool Equals(Point3D other) { return this == other; }
        public override bool Equals(object obj) { return obj is Point3D && this == (Point3D)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }
    }
}
