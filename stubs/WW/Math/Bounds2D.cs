// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>
    /// An axis-aligned 2D box, grown in place by Update. Corner1 is the minimum and Corner2 the
    /// maximum; both are meaningless until Initialized.
    /// </summary>
    [Serializable]
    public class Bounds2D
    {
        private bool initialized;
        private Point2D corner1;
        private Point2D corner2;

        public Bounds2D()
        {
        }

        public Bounds2D(Point2D corner1, Point2D corner2)
        {
            Update(corner1);
            Update(corner2);
        }

        public bool Initialized { get { return initialized; } }
        public Point2D Corner1 { get { return corner1; } }
        public Point2D Corner2 { get { return corner2; } }
        public Point2D Center { get { return new Point2D(0.5 * (corner1.X + corner2.X), 0.5 * (corner1.Y + corner2.Y)); } }
        public Vector2D Delta { get { return corner2 - corner1; } }

        public void Update(Point2D p)
        {
            if (!initialized)
            {
                corner1 = p;
                corner2 = p;
                initialized = true;
            }
            else
            {
                corner1 = new Point2D(System.Math.Min(corner1.X, p.X), System.Math.Min(corner1.Y, p.Y));
                corner2 = new Point2D(System.Math.Max(corner2.X, p.X), System.Math.Max(corner2.Y, p.Y));
            }
        }

        public void Update(Bounds2D bounds)
        {
            if (bounds.initialized)
            {
                Update(bounds.corner1);
                Update(bounds.corner2);
            }
        }

        public void Reset()
        {
            initialized = false;
            corner1 = Point2D.Zero;
            corner2 = Point2D.Zero;
        }
    }
}
