// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A vertex of a 3D polyline or a polyface mesh.</summary>
    public class DxfVertex3D
    {
        public DxfVertex3D(Point3D position)
        {
            Position = position;
        }

        public Point3D Position { get; set; }
    }
}
