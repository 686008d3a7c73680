// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model.Tables
{
    /// <summary>
    /// A dimension style with the DXF variables the drawings use. The defaults are AutoCAD's
    /// imperial ones (DIMTXT 0.18, DIMDEC 4).
    /// </summary>
    public class DxfDimensionStyle
    {
        public DxfDimensionStyle(DxfModel model)
        {
            Name = "Standard";
            TextHeight = 0.18;
            ArrowSize = 0.18;
            ExtensionLineExtension = 0.18;
            ExtensionLineOffset = 0.0625;
            TextGap = 0.09;
            ScaleFactor = 1.0;
            LinearScaleFactor = 1.0;
            LinearUnitFormat = LinearUnitFormat.Decimal;
            DecimalPlaces = 4;
        }

        public string Name { get; set; }

        /// <summary>DIMTXT.</summary>
        public double TextHeight { get; set; }

        /// <summary>DIMASZ.</summary>
        public double ArrowSize { get; set; }

        /// <summary>DIMEXE.</summary>
        public double ExtensionLineExtension { get; set; }

        /// <summary>DIMEXO.</summary>
        public double ExtensionLineOffset { get; set; }

        /// <summary>DIMGAP.</summary>
        public double TextGap { get; set; }

        /// <summary>DIMSCALE: the overall scale of sizes such as the text height.</summary>
        public double ScaleFactor { get; set; }

        /// <summary>DIMLFAC: measured lengths are multiplied by its absolute value.</summary>
        public double LinearScaleFactor { get; set; }

        /// <summary>DIMLUNIT.</summary>
        public LinearUnitFormat LinearUnitFormat { get; set; }

        /// <summary>DIMDEC: decimals, or the power of two of the smallest inch fraction.</summary>
        public int DecimalPlaces { get; set; }

        /// <summary>DIMTIX.</summary>
        public bool TextInsideExtensions { get; set; }

        /// <summary>The text height times the overall scale (a scale of 0 counts as 1).</summary>
        public double GetEffectiveTextHeight()
        {
            return TextHeight * (ScaleFactor == 0.0 ? 1.0 : ScaleFactor);
        }

        internal DxfDimensionStyle CloneRecord()
        {
            return (DxfDimensionStyle)MemberwiseClone();
        }
    }
}
