// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model.Entities
{
    /// <summary>The kind of a hatch boundary path (the DXF code 92 flag).</summary>
    public enum BoundaryPathType
    {
        Polyline = 2
    }
}
