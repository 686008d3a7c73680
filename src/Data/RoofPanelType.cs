/*
 * Byte-backed roof panels; the SSR24 member displays as "Standing Seam".
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum RoofPanelType : byte
    {
        [Description("PBR Panel")]PBR = 0, 
        [Description("Standing Seam")]SSR24 = 10
    }
}
