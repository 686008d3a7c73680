// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Cad.Model.Tables;

namespace WW.Cad.Model
{
    /// <summary>The header variables of a model that the callers use ($DIMSTYLE, $LTSCALE).</summary>
    public class DxfHeader
    {
        private DxfDimensionStyle dimensionStyle;
        private DxfDimensionStyleOverrides dimensionStyleOverrides;

        internal DxfHeader(DxfDimensionStyle dimensionStyle)
        {
            DimensionStyle = dimensionStyle;
            LineTypeScale = 1.0;
        }

        /// <summary>The current dimension style ($DIMSTYLE).</summary>
        public DxfDimensionStyle DimensionStyle
        {
            get { return dimensionStyle; }
            internal set
            {
                dimensionStyle = value;
                dimensionStyleOverrides = new DxfDimensionStyleOverrides(value);
            }
        }

        /// <summary>Overrides of the current dimension style; unset values come from the style.</summary>
        public DxfDimensionStyleOverrides DimensionStyleOverrides
        {
            get { return dimensionStyleOverrides; }
        }

        /// <summary>The global line type scale ($LTSCALE).</summary>
        public double LineTypeScale { get; set; }
    }
}
