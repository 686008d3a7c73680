// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Drawing;

namespace WW.Cad.Model.Tables
{
    /// <summary>A layer; entities without a colour of their own take the layer's.</summary>
    public class DxfLayer
    {
        public DxfLayer(string name)
        {
            Name = name;
            Color = Color.White;
        }

        public string Name { get; set; }

        /// <summary>White stands for the DXF colour 7, shown black on a light background.</summary>
        public Color Color { get; set; }
    }
}
