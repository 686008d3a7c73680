// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model.Entities
{
    /// <summary>Vertical text alignment (the DXF TEXT code 73 values).</summary>
    public enum TextVerticalAlignment
    {
        Baseline = 0,
        Bottom = 1,
        Middle = 2,
        Top = 3
    }
}
