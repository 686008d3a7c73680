// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Drawing;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A flat face of three or four corners (a triangle repeats its last corner).</summary>
    public class Dxf3DFace : DxfEntity
    {
        public Dxf3DFace(Point3D point1, Point3D point2, Point3D point3, Point3D point4)
        {
            Point1 = point1;
            Point2 = point2;
            Point3 = point3;
            Point4 = point4;
        }

        public Dxf3DFace(Color color, Point3D point1, Point3D point2, Point3D point3, Point3D point4)
            : this(point1, point2, point3, point4)
        {
            Color = color;
        }

        public Point3D Point1 { get; set; }

        public Point3D Point2 { get; set; }

        public Point3D Point3 { get; set; }

        public Point3D Point4 { get; set; }
    }
}
