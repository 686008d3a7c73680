/*
 * Byte-backed wall panels; only PBR, at zero, is defined.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum WallPanelType : byte
    {
        [Description("PBR Panel")]PBR = 0
    }
}
