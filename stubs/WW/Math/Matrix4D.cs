// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>
    /// A 4x4 matrix acting on column vectors: Transform(p) is M * [x y z 1]. Fields are named
    /// M{row}{column}; the 16-value constructor takes the values row by row.
    /// </summary>
    [Serializable]
    public struct Matrix4D
    {
        public static readonly Matrix4D Identity = new Matrix4D(
            1, 0, 0, 0,
            0, 1, 0, 0,
            0, 0, 1, 0,
            0, 0, 0, 1);

        public double M00, M01, M02, M03;
        public double M10, M11, M12, M13;
        public double M20, M21, M22, M23;
        public double M30, M31, M32, M33;

        public Matrix4D(
            double m00, double m01, double m02, double m03,
            double m10, double m11, double m12, double m13,
            double m20, double m21, double m22, double m23,
            double m30, double m31, double m32, double m33)
        {
            M00 = m00; M01 = m01; M02 = m02; M03 = m03;
            M10 = m10; M11 = m11; M12 = m12; M13 = m13;
            M20 = m20; M21 = m21; M22 = m22; M23 = m23;
            M30 = m30; M31 = m31; M32 = m32; M33 = m33;
        }

        /// <summary>The element at row, column.</summary>
        public double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
                    case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
                    case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
                    case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
                    case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
                    case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
                    case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>M * [x y z 1], without a perspective divide.</summary>
        public Point3D Transform(Point3D p)
        {
            return new Point3D(
                M00 * p.X + M01 * p.Y + M02 * p.Z + M03,
                M10 * p.X + M11 * p.Y + M12 * p.Z + M13,
                M20 * p.X + M21 * p.Y + M22 * p.Z + M23);
        }

        /// <summary>M * [x y z 0]: the translation is left out.</summary>
        public Vector3D Transform(Vector3D v)
        {
            return new Vector3D(
                M00 * v.X + M01 * v.Y + M02 * v.Z,
                M10 * v.X + M11 * v.Y + M12 * v.Z,
                M20 * v.X + M21 * v.Y + M22 * v.Z);
        }

        /// <summary>Transforms p and drops Z.</summary>
        public Point2D TransformTo2D(Point3D p)
        {
            Point3D r = Transform(p);
            return new Point2D(r.X, r.Y);
        }

        /// <summary>Transforms p taken at Z = 0.</summary>
        public Point3D TransformTo3D(Point2D p)
        {
            return Transform(new Point3D(p.X, p.Y, 0));
        }

        /// <summary>The inverse, by Gauss-Jordan elimination; a singular matrix throws.</summary>
        public Matrix4D GetInverse()
        {
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    a[r, c] = this[r, c];
                a[r, r + 4] = 1;
            }
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++)
                {
                    if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c]))
                        pivot = r;
                }
                if (a[pivot, c] == 0)
                    throw new InvalidOperationException("The matrix is singular.");
                if (pivot != c)
                {
                    for (int k = 0; k < 8; k++)
                    {
                        double t = a[c, k];
                        a[c, k] = a[pivot, k];
                        a[pivot, k] = t;
                    }
                }
                double d = a[c, c];
                for (int k = 0; k < 8; k++)
                    a[c, k] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == c || a[r, c] == 0)
                        continue;
                    double f = a[r, c];
                    for (int k = 0; k < 8; k++)
                        a[r, k] -= f * a[c, k];
                }
            }
            Matrix4D result = new Matrix4D();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    result[r, c] = a[r, c + 4];
            }
            return result;
        }

        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            Matrix4D m = new Matrix4D();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
                }
            }
            return m;
        }
    }
}
