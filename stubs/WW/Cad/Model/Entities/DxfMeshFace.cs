// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WW.Cad.Model.Entities
{
    /// <summary>A face of a polyface mesh: 3 or 4 corners, each with the visibility of the edge
    /// that starts at it. An empty Color means the mesh's colour.</summary>
    public class DxfMeshFace
    {
        private readonly List<Corner> corners;

        public DxfMeshFace(Color color, params DxfVertex3D[] vertices)
        {
            Color = color;
            corners = vertices.Select(v => new Corner(v, true)).ToList();
        }

        public DxfMeshFace(params Corner[] corners)
        {
            this.corners = new List<Corner>(corners);
        }

        public Color Color { get; set; }

        public List<Corner> Corners { get { return corners; } }

        internal DxfMeshFace Copy(Func<DxfVertex3D, DxfVertex3D> mapVertex)
        {
            DxfMeshFace copy = new DxfMeshFace(corners.Select(c => new Corner(mapVertex(c.Vertex), c.EdgeVisible)).ToArray());
            copy.Color = Color;
            return copy;
        }

        /// <summary>A corner of a face.</summary>
        public class Corner
        {
            public Corner(DxfVertex3D vertex, bool edgeVisible)
            {
                Vertex = vertex;
                EdgeVisible = edgeVisible;
            }

            public DxfVertex3D Vertex { get; set; }

            /// <summary>Whether the edge from this corner to the next is drawn.</summary>
            public bool EdgeVisible { get; set; }
        }
    }
}
