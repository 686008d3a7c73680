// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>
    /// A 3x3 matrix, used as a 2D homogeneous transform on column vectors:
    /// Transform(p) is M * [x y 1]. Fields are named M{row}{column}.
    /// </summary>
    [Serializable]
    public struct Matrix3D
    {
        public double M00, M01, M02;
        public double M10, M11, M12;
        public double M20, M21, M22;

        public Matrix3D(
            double m00, double m01, double m02,
            double m10, double m11, double m12,
            double m20, double m21, double m22)
        {
            M00 = m00; M01 = m01; M02 = m02;
            M10 = m10; M11 = m11; M12 = m12;
            M20 = m20; M21 = m21; M22 = m22;
        }

        /// <summary>M * [x y 1], without a perspective divide.</summary>
        public Point2D Transform(Point2D p)
        {
            return new Point2D(M00 * p.X + M01 * p.Y + M02, M10 * p.X + M11 * p.Y + M12);
        }

        public static Matrix3D operator *(Matrix3D a, Matrix3D b)
        {
            return new Matrix3D(
                a.M00 * b.M00 + a.M01 * b.M10 + a.M02 * b.M20,
                a.M00 * b.M01 + a.M01 * b.M11 + a.M02 * b.M21,
                a.M00 * b.M02 + a.M01 * b.M12 + a.M02 * b.M22,
                a.M10 * b.M00 + a.M11 * b.M10 + a.M12 * b.M20,
                a.M10 * b.M01 + a.M11 * b.M11 + a.M12 * b.M21,
                a.M10 * b.M02 + a.M11 * b.M12 + a.M12 * b.M22,
                a.M20 * b.M00 + a.M21 * b.M10 + a.M22 * b.M20,
                a.M20 * b.M01 + a.M21 * b.M11 + a.M22 * b.M21,
                a.M20 * b.M02 + a.M21 * b.M12 + a.M22 * b.M22);
        }
    }
}
