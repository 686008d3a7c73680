// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
namespace WW.Math
{
    /// <summary>Builds 2D homogeneous transforms as Matrix3D (column vectors).</summary>
    public static class Transformation3D
    {
        public static Matrix3D Scaling(double x, double y)
        {
            return new Matrix3D(
                x, 0, 0,
                0, y, 0,
                0, 0, 1);
        }

        public static Matrix3D Translation(double x, double y)
        {
            return new Matrix3D(
                1, 0, x,
                0, 1, y,
                0, 0, 1);
        }
    }
}
