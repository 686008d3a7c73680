// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// A single line of text. AlignmentPoint1 is the baseline start; with any alignment other than
    /// left/baseline the text is placed at AlignmentPoint2, or at AlignmentPoint1 while that is null.
    /// </summary>
    public class DxfText : DxfEntity
    {
        public DxfText(string text, Point3D position, double height)
        {
            Text = text;
            AlignmentPoint1 = position;
            Height = height;
        }

        public string Text { get; set; }

        /// <summary>The same content as Text.</summary>
        public string Value
        {
            get { return Text; }
            set { Text = value; }
        }

        public Point3D AlignmentPoint1 { get; set; }

        public Point3D? AlignmentPoint2 { get; set; }

        public double Height { get; set; }

        /// <summary>Rotation in radians, counter-clockwise.</summary>
        public double Rotation { get; set; }

        public TextHorizontalAlignment HorizontalAlignment { get; set; }

        public TextVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>The point the alignment refers to.</summary>
        internal Point3D AnchorPoint
        {
            get
            {
                bool leftBaseline = HorizontalAlignment == TextHorizontalAlignment.Left && VerticalAlignment == TextVerticalAlignment.Baseline;
                return leftBaseline || AlignmentPoint2 == null ? AlignmentPoint1 : AlignmentPoint2.Value;
            }
        }
    }
}
