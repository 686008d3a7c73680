// Part of the stand-in for WoutWare CadLib, written from the callers in src/.

namespace WW.Cad.Model
{
    /// <summary>What a CloneContext does with a reference (layer, line type, block, dimension style)
    /// that the target model lacks.</summary>
    public enum ReferenceResolutionType
    {
        /// <summary>Use the target's table entry of the same name, or clone the missing one into the target.</summary>
        CloneMissing
    }
}
