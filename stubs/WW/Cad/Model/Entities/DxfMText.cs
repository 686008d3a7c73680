// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>Multi-line text. AttachmentPoint 1..9 is top-left row by row to bottom-right.</summary>
    public class DxfMText : DxfEntity
    {
        public DxfMText(string text, Point3D insertionPoint, double height)
        {
            Text = text;
            InsertionPoint = insertionPoint;
            Height = height;
            AttachmentPoint = 1;
        }

        /// <summary>The text with its DXF formatting codes (\P is a new paragraph).</summary>
        public string Text { get; set; }

        public Point3D InsertionPoint { get; set; }

        public double Height { get; set; }

        /// <summary>The width of the reference rectangle (0: no wrapping).</summary>
        public double ReferenceRectangleWidth { get; set; }

        public int AttachmentPoint { get; set; }

        /// <summary>Rotation in radians.</summary>
        public double Rotation { get; set; }
    }
}
