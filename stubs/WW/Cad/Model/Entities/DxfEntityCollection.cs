// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;

namespace WW.Cad.Model.Entities
{
    /// <summary>The entities of a layout or a block, in drawing order.</summary>
    public class DxfEntityCollection : List<DxfEntity>
    {
    }
}
