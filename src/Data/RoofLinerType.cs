/*
 * Byte-backed roof liner choice: None at zero or Full at ten.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum RoofLinerType : byte
    {
        [Description("None")]None = 0,
        [Description("Full")]Full = 10
    }
}
