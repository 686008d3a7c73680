// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>An axis-aligned 2D box: Corner1 is the minimum and Corner2 the maximum.</summary>
    [Serializable]
    public class Bounds2D
    {
        private readonly Point2D corner1;
        private readonly Point2D corner2;

        public Bounds2D(Point2D corner1, Point2D corner2)
        {
            this.corner1 = new Point2D(System.Math.Min(corner1.X, corner2.X), System.Math.Min(corner1.Y, corner2.Y));
            this.corner2 = new Point2D(System.Math.Max(corner1.X, corner2.X), System.Math.Max(corner1.Y, corner2.Y));
        }

        public Point2D Corner1 { get { return corner1; } }
        public Point2D Corner2 { get { return corner2; } }
    }
}
