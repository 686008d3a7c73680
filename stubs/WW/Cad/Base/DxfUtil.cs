// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Math;

namespace WW.Cad.Base
{
    /// <summary>Drawing helpers.</summary>
    public static class DxfUtil
    {
        public static Matrix4D GetScaleTransform(Point3D from1, Point3D from2, Point3D fromReference, Point3D to1, Point3D to2, Point3D toReference)
        {
            double scale;
            return GetScaleTransform(from1, from2, fromReference, to1, to2, toReference, out scale);
        }

        /// <summary>
        /// Fits the box from1..from2 into to1..to2 with one uniform scale (the largest that fits in
        /// X and Y) and maps fromReference onto toReference. An axis whose target corners run the
        /// other way than the source corners is flipped (GDI's downward Y).
        /// </summary>
        public static Matrix4D GetScaleTransform(Point3D from1, Point3D from2, Point3D fromReference, Point3D to1, Point3D to2, Point3D toReference, out double scale)
        {
            double fromX = from2.X - from1.X, fromY = from2.Y - from1.Y;
            double toX = to2.X - to1.X, toY = to2.Y - to1.Y;
            scale = double.MaxValue;
            if (System.Math.Abs(fromX) > 1e-12)
            {
                scale = System.Math.Min(scale, System.Math.Abs(toX / fromX));
            }
            if (System.Math.Abs(fromY) > 1e-12)
            {
                scale = System.Math.Min(scale, System.Math.Abs(toY / fromY));
            }
            if (scale == double.MaxValue || scale == 0.0)
            {
                scale = 1.0;
            }
            double scaleX = (fromX * toX < 0) ? -scale : scale;
            double scaleY = (fromY * toY < 0) ? -scale : scale;
            return Transformation4D.Translation(toReference.X, toReference.Y, toReference.Z)
                * Transformation4D.Scaling(scaleX, scaleY, scale)
                * Transformation4D.Translation(-fromReference.X, -fromReference.Y, -fromReference.Z);
        }
    }
}
