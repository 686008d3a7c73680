/*
 * Byte-backed girt placement modes with display text. Automatic is zero and the default, and
 * IntervalSpacing shows as "Defined by interval".
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum GirtLocationType : byte
    {
        [Description("Automatic")]Automatic = 0,
        [Description("User defined")]UserDefined = 10,
        [Description("Same as side wall")]SameAsSideWall = 20,
        [Description("Partially defined")]PartiallyDefined = 30,
        [Description("Defined by interval")]IntervalSpacing = 40
    }
}
