/*
 * Byte-backed wind framing choices by tens; None has no Description, unlike the other four.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum WindFramingType : byte
    {
        None = 0,
        [Description("Panel shear")]PanelShear = 10,
        [Description("Diagonal bracing")]DiagonalBracing = 20,
        [Description("Wind column")]WindColumn = 30,
        [Description("Portal frame")]PortalFrame = 40
    }
}
