// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WW.Cad.Model.Entities
{
    /// <summary>A mesh of faces that share the vertices in Vertices.</summary>
    public class DxfPolyfaceMesh : DxfEntity
    {
        private List<DxfVertex3D> vertices = new List<DxfVertex3D>();
        private List<DxfMeshFace> faces = new List<DxfMeshFace>();

        public DxfPolyfaceMesh()
        {
        }

        public DxfPolyfaceMesh(Color color)
        {
            Color = color;
        }

        public List<DxfVertex3D> Vertices { get { return vertices; } }

        public List<DxfMeshFace> Faces { get { return faces; } }

        internal override void CopyParts(CloneContext context)
        {
            Dictionary<DxfVertex3D, DxfVertex3D> map = new Dictionary<DxfVertex3D, DxfVertex3D>();
            vertices = vertices.Select(v => map[v] = new DxfVertex3D(v.Position)).ToList();
            faces = faces.Select(face => face.Copy(v =>
            {
                DxfVertex3D copy;
                return map.TryGetValue(v, out copy) ? copy : new DxfVertex3D(v.Position);
            })).ToList();
        }
    }
}
