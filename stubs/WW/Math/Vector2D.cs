// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>A 2D direction or displacement.</summary>
    [Serializable]
    public struct Vector2D
    {
        public static readonly Vector2D XAxis = new Vector2D(1, 0);
        public static readonly Vector2D YAxis = new Vector2D(0, 1);

        public double X;
        public double Y;

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double GetLength()
        {
            return System.Math.Sqrt(X * X + Y * Y);
        }

        public double GetLengthSquared()
        {
            return X * X + Y * Y;
        }

        /// <summary>This vector scaled to length 1; a zero vector gives NaN components.</summary>
        public Vector2D GetUnit()
        {
            double length = GetLength();
            return new Vector2D(X / length, Y / length);
        }

        public static double DotProduct(Vector2D a, Vector2D b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        /// <summary>The z component of the 3D cross product.</summary>
        public static double CrossProduct(Vector2D a, Vector2D b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        public static bool AreApproxEqual(Vector2D a, Vector2D b, double tolerance)
        {
            return MathUtil.AreApproxEqual(a.X, b.X, tolerance) && MathUtil.AreApproxEqual(a.Y, b.Y, tolerance);
        }

        public static Vector2D operator +(Vector2D a, Vector2D b) { return new Vector2D(a.X + b.X, a.Y + b.Y); }
        public static Vector2D operator *(Vector2D v, double s) { return new Vector2D(v.X * s, v.Y * s); }
        public static Vector2D operator *(double s, Vector2D v) { return new Vector2D(v.X * s, v.Y * s); }

        public static explicit operator Point2D(Vector2D v) { return new Point2D(v.X, v.Y); }
        public static explicit operator Vector3D(Vector2D v) { return new Vector3D(v.X, v.Y, 0); }
    }
}
