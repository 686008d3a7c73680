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
        private double? linearScaleFactor;
        private int? decimalPlaces;
        private double? textHeight;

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

        public double LinearScaleFactor
        {
            get { return linearScaleFactor ?? style.LinearScaleFactor; }
            set { linearScaleFactor = value; }
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces ?? style.DecimalPlaces; }
            set { decimalPlaces = value; }
        }

        public double TextHeight
        {
            get { return textHeight ?? style.TextHeight; }
            set { textHeight = value; }
        }

        /// <summary>The text height times the style's overall scale.</summary>
        public double GetEffectiveTextHeight()
        {
            return TextHeight * (style.ScaleFactor == 0.0 ? 1.0 : style.ScaleFactor);
        }

        internal DxfDimensionStyleOverrides CloneFor(DxfDimensionStyle newStyle)
        {
            DxfDimensionStyleOverrides clone = new DxfDimensionStyleOverrides(newStyle);
            clone.linearUnitFormat = linearUnitFormat;
            clone.textInsideExtensions = textInsideExtensions;
            clone.linearScaleFactor = linearScaleFactor;
            clone.decimalPlaces = decimalPlaces;
            clone.textHeight = textHeight;
            return clone;
        }
    }
}
