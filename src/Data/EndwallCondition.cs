/*
 * Byte-backed end wall framing conditions with display text; BearingFrame is zero and so the
 * default.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum EndWallCondition : byte
    {
        [Description("Bearing frame")]BearingFrame = 0,
        [Description("Hot Rolled Rafter")]HotRolledRafter = 10,
        [Description("Non expandable rigid frame")]NonExpandableRigid = 20,
        [Description("Expandable rigid frame")]ExpandableRigid = 30
    }
}
