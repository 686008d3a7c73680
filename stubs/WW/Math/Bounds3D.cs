// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;

namespace WW.Math
{
    /// <summary>
    /// An axis-aligned 3D box, filled in place by Update. Corner1 is the minimum and Corner2 the
    /// maximum; both are meaningless until Initialized.
    /// </summary>
    [Serializable]
    public class Bounds3D
    {
        private bool initialized;
        private Point3D corner1;
        private Point3D corner2;

        public Bounds3D()
        {
        }

        public Bounds3D(Point3D corner1, Point3D corner2)
        {
            Update(corner1);
            Update(corner2);
        }

        public bool Initialized { get { return initialized; } }
        public Point3D Corner1 { get { return corner1; } }
        public Point3D Corner2 { get { return corner2; } }

        public Point3D Center
        {
            get
            {
                return new Point3D(0.5 * (corner1.X + corner2.X), 0.5 * (corner1.Y + corner2.Y), 0.5 * (corner1.Z + corner2.Z));
            }
        }

        public Vector3D Delta { get { return corner2 - corner1; } }

        public void Update(Point3D p)
        {
            if (!initialized)
            {
                corner1 = p;
                corner2 = p;
                initialized = true;
            }
            else
            {
                corner1 = new Point3D(System.Math.Min(corner1.X, p.X), System.Math.Min(corner1.Y, p.Y), System.Math.Min(corner1.Z, p.Z));
                corner2 = new Point3D(System.Math.Max(corner2.X, p.X), System.Math.Max(corner2.Y, p.Y), System.Math.Max(corner2.Z, p.Z));
            }
        }

        public void Reset()
        {
            initialized = false;
            corner1 = Point3D.Zero;
            corner2 = Point3D.Zero;
        }
    }
}
