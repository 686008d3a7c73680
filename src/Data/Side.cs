/*
 * Wall sides 0 to 3 with display text, in the same order and with the same values as Direction.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum Side
    {
        [Description("Left wall")]Left = 0,
        [Description("Front wall")]Front = 1,
        [Description("Right wall")]Right = 2,
        [Description("Back wall")]Back = 3
    }
}
