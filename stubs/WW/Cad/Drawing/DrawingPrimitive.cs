// Part of the stand-in for WoutWare CadLib, written from the callers in src/: the shapes its plain renderers draw.
using System.Collections.Generic;
using System.Drawing;
using WW.Math;

namespace WW.Cad.Drawing
{
    /// <summary>
    /// One thing to draw, in the coordinates of the drawn space: a polyline, an area filled by the
    /// even-odd rule, or a text line given by its baseline start, baseline end and top-left point.
    /// An empty Color means the foreground colour.
    /// </summary>
    internal sealed class DrawingPrimitive
    {
        public enum PrimitiveKind
        {
            Polyline,
            Fill,
            Text
        }

        public PrimitiveKind Kind;
        public Color Color;
        /// <summary>Polyline: the vertices (a closed one repeats the first). Text: origin, baseline end, top.</summary>
        public Point3D[] Points;
        /// <summary>Fill: the loops.</summary>
        public List<Point3D[]> Loops;
        public string Text;

        /// <summary>Every point that bounds the primitive.</summary>
        public IEnumerable<Point3D> GetBoundingPoints()
        {
            if (Kind == PrimitiveKind.Fill)
            {
                foreach (Point3D[] loop in Loops)
                {
                    foreach (Point3D p in loop)
                    {
                        yield return p;
                    }
                }
                yield break;
            }
            foreach (Point3D p in Points)
            {
                yield return p;
            }
            if (Kind == PrimitiveKind.Text)
            {
                yield return Points[1] + (Points[2] - Points[0]);
            }
        }
    }
}
