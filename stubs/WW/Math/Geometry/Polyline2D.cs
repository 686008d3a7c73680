// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;

namespace WW.Math.Geometry
{
    /// <summary>An open 2D polyline.</summary>
    [Serializable]
    public class Polyline2D : List<Point2D>
    {
        public Polyline2D()
        {
        }

        public Polyline2D(int capacity)
            : base(capacity)
        {
        }

        public Polyline2D(IEnumerable<Point2D> points)
            : base(points)
        {
        }

        public Polyline2D(params Point2D[] points)
            : base(points)
        {
        }

        /// <summary>A reversed copy.</summary>
        public Polyline2D GetReverse()
        {
            Polyline2D reverse = new Polyline2D(this);
            reverse.Reverse();
            return reverse;
        }

        /// <summary>A copy of count points starting at index start.</summary>
        public Polyline2D GetSubPolyline(int start, int count)
        {
            return new Polyline2D(GetRange(start, count));
        }

        /// <summary>
        /// Shifts the open polyline sideways by offset, in place; positive goes to the right of the
        /// direction of travel. Every vertex stays, in the same order: the ends move square to
        /// their segment, and each inner vertex goes to the mitre point where its two offset
        /// segments meet (straight across where they run on in one line or double back).
        /// </summary>
        public static void Offset(Polyline2D polyline, double offset)
        {
            int count = polyline.Count;
            if (count < 2)
                return;

            // The right-hand unit normal of each segment; a zero-length segment borrows the normal
            // of its nearest neighbour that has a length.
            Vector2D?[] normals = new Vector2D?[count - 1];
            for (int i = 0; i < count - 1; i++)
            {
                Vector2D d = polyline[i + 1] - polyline[i];
                double length = d.GetLength();
                if (length > 0)
                    normals[i] = new Vector2D(d.Y / length, -d.X / length);
            }
            for (int i = 1; i < normals.Length; i++)
            {
                if (normals[i] == null)
                    normals[i] = normals[i - 1];
            }
            for (int i = normals.Length - 2; i >= 0; i--)
            {
                if (normals[i] == null)
                    normals[i] = normals[i + 1];
            }
            if (normals[0] == null)
                return;

            Point2D[] result = new Point2D[count];
            result[0] = polyline[0] + normals[0].Value * offset;
            result[count - 1] = polyline[count - 1] + normals[count - 2].Value * offset;
            for (int i = 1; i < count - 1; i++)
            {
                Vector2D n0 = normals[i - 1].Value;
                Vector2D n1 = normals[i].Value;
                double cos = Vector2D.DotProduct(n0, n1);
                if (cos > 1 - 1e-12 || cos < -1 + 1e-9)
                {
                    result[i] = polyline[i] + n1 * offset;
                }
                else
                {
                    // n0 + n1 bisects the corner; scaled by 1 / (1 + cos) it reaches both offset lines.
                    result[i] = polyline[i] + (n0 + n1) * (offset / (1 + cos));
                }
            }
            for (int i = 0; i < count; i++)
            {
                polyline[i] = result[i];
            }
        }
    }
}
