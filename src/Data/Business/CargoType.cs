/*
 * Byte-backed cargo kinds; each value is a single bit: 1, 2 and 4.
 */
namespace ALTENOR.Data.Business
{
    public enum CargoType : byte
    {
        Building = 1,
        Insulation = 2,
        Door = 4
    }
}
