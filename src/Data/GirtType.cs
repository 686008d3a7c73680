/*
 * Byte-backed girt kinds: Bypass is zero and the default, Flush ten.
 */
namespace ALTENOR.Data
{
    public enum GirtType : byte
    {
        Bypass = 0,
        Flush = 10
    }
}
