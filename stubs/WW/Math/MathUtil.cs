// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
namespace WW.Math
{
    /// <summary>Small numeric helpers.</summary>
    public static class MathUtil
    {
        /// <summary>The tolerance Point3D.AreApproxEqual uses when none is given.</summary>
        public const double Epsilon = 1e-9;

        /// <summary>True when a and b differ by no more than tolerance.</summary>
        public static bool AreApproxEqual(double a, double b, double tolerance)
        {
            return System.Math.Abs(a - b) <= tolerance;
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }
    }
}
