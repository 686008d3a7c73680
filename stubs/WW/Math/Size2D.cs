// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>A width (X) and height (Y).</summary>
    [Serializable]
    public struct Size2D
    {
        public double X;
        public double Y;

        public Size2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
