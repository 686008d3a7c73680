// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>A 3D direction or displacement.</summary>
    [Serializable]
    public struct Vector3D
    {
        public static readonly Vector3D XAxis = new Vector3D(1, 0, 0);
        public static readonly Vector3D YAxis = new Vector3D(0, 1, 0);
        public static readonly Vector3D ZAxis = new Vector3D(0, 0, 1);

        public double X;
        public double Y;
        public double Z;

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double GetLength()
        {
            return System.Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>This vector scaled to length 1; a zero vector gives NaN components.</summary>
        public Vector3D GetUnit()
        {
            double length = GetLength();
            return new Vector3D(X / length, Y / length, Z / length);
        }

        public static double DotProduct(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3D CrossProduct(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3D operator +(Vector3D a, Vector3D b) { return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3D operator -(Vector3D v) { return new Vector3D(-v.X, -v.Y, -v.Z); }
        public static Vector3D operator *(Vector3D v, double s) { return new Vector3D(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3D operator *(double s, Vector3D v) { return new Vector3D(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3D operator /(Vector3D v, double s) { return new Vector3D(v.X / s, v.Y / s, v.Z / s); }

        public static explicit operator Point3D(Vector3D v) { return new Point3D(v.X, v.Y, v.Z); }
    }
}
