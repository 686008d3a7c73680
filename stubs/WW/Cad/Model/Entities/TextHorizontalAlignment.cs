// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model.Entities
{
    /// <summary>Horizontal text alignment (the DXF TEXT code 72 values).</summary>
    public enum TextHorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        /// <summary>Centred horizontally and vertically on the alignment point.</summary>
        Middle = 4
    }
}
