// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Drawing;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A straight line.</summary>
    public class DxfLine : DxfEntity
    {
        public DxfLine(Point3D start, Point3D end)
        {
            Start = start;
            End = end;
        }

        public DxfLine(Point2D start, Point2D end)
            : this((Point3D)start, (Point3D)end)
        {
        }

        public DxfLine(Color color, Point3D start, Point3D end)
            : this(start, end)
        {
            Color = color;
        }

        public DxfLine(Color color, Point2D start, Point2D end)
            : this(start, end)
        {
            Color = color;
        }

        public DxfLine(Point3D start, Point3D end, Color color)
            : this(color, start, end)
        {
        }

        public Point3D Start { get; set; }

        public Point3D End { get; set; }
    }
}
