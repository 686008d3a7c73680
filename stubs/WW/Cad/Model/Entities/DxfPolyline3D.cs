// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WW.Cad.Model.Entities
{
    /// <summary>A 3D polyline.</summary>
    public class DxfPolyline3D : DxfEntity
    {
        private List<DxfVertex3D> vertices = new List<DxfVertex3D>();

        public DxfPolyline3D()
        {
        }

        public DxfPolyline3D(Color color)
        {
            Color = color;
        }

        public List<DxfVertex3D> Vertices { get { return vertices; } }

        public bool Closed { get; set; }

        internal override void CopyParts(CloneContext context)
        {
            vertices = vertices.Select(v => new DxfVertex3D(v.Position)).ToList();
        }
    }
}
