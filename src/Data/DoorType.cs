/*
 * Byte-backed door kinds by tens; every Description but None's says "not provided".
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum DoorType : byte
    {
        [Description("None")]None = 0,
        [Description("Roll up (not provided)")]RollUp = 10,
        [Description("Sectional (not provided)")]Sectional = 20,
        [Description("Walk door (not provided)")]WalkDoor = 30
    }
}
