// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model.Tables
{
    /// <summary>
    /// Values that replace those of a dimension style; a value never set is read from the style
    /// at the time it is read.
    /// </summary>
    public class DxfDimensionStyleOverrides
    {
        private readonly DxfDimensionStyle style;
        private LinearUnitFormat? linearUnitFormat;
        private bool? textInsideExtensions;

        public DxfDimensionStyleOverrides(DxfDimensionStyle style)
        {
            this.style = style;
        }

        public DxfDimensionStyle DimensionStyle { get { return style; } }

        public LinearUnitFormat LinearUnitFormat
        {
            get { return linearUnitFormat ?? style.LinearUnitFormat; }
            set { linearUnitFormat = value; }
        }

        public bool TextInsideExtensions
        {
            get { return textInsideExtensions ?? style.TextInsideExtensions; }
            set { textInsideExtensions = value; }
        }

        internal DxfDimensionStyleOverrides CloneFor(DxfDimensionStyle newStyle)
        {
            DxfDimensionStyleOverrides clone = new DxfDimensionStyleOverrides(newStyle);
            clone.linearUnitFormat = linearUnitFormat;
            clone.textInsideExtensions = textInsideExtensions;
            return clone;
        }
    }
}
