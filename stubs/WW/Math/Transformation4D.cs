// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
namespace WW.Math
{
    /// <summary>Builds 3D affine transforms as Matrix4D (column vectors, angles in radians).</summary>
    public static class Transformation4D
    {
        /// <summary>Counter-clockwise rotation about the X axis.</summary>
        public static Matrix4D RotateX(double angle)
        {
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle);
            return new Matrix4D(
                1, 0, 0, 0,
                0, c, -s, 0,
                0, s, c, 0,
                0, 0, 0, 1);
        }

        /// <summary>Counter-clockwise rotation about the Y axis.</summary>
        public static Matrix4D RotateY(double angle)
        {
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle);
            return new Matrix4D(
                c, 0, s, 0,
                0, 1, 0, 0,
                -s, 0, c, 0,
                0, 0, 0, 1);
        }

        /// <summary>Counter-clockwise rotation about the Z axis.</summary>
        public static Matrix4D RotateZ(double angle)
        {
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle);
            return new Matrix4D(
                c, -s, 0, 0,
                s, c, 0, 0,
                0, 0, 1, 0,
                0, 0, 0, 1);
        }

        public static Matrix4D Scaling(double scale)
        {
            return Scaling(scale, scale, scale);
        }

        public static Matrix4D Scaling(double x, double y, double z)
        {
            return new Matrix4D(
                x, 0, 0, 0,
                0, y, 0, 0,
                0, 0, z, 0,
                0, 0, 0, 1);
        }

        public static Matrix4D Translation(double x, double y, double z)
        {
            return new Matrix4D(
                1, 0, 0, x,
                0, 1, 0, y,
                0, 0, 1, z,
                0, 0, 0, 1);
        }

        public static Matrix4D Translation(Vector3D v)
        {
            return Translation(v.X, v.Y, v.Z);
        }
    }
}
