// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model
{
    /// <summary>How a dimension style prints lengths (the DXF DIMLUNIT values).</summary>
    public enum LinearUnitFormat
    {
        None = 0,
        Decimal = 2,
        /// <summary>Feet and decimal inches; the value is in inches.</summary>
        Engineering = 3,
        /// <summary>Feet and fractional inches; the value is in inches.</summary>
        Architectural = 4
    }
}
