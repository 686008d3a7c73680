/*
 * Byte-backed wind exposure categories A, B, C at 0, 10, 20.
 */
namespace ALTENOR.Data
{
    public enum WindExposure : byte
    {
        A = 0, B = 10, C = 20
    }
}
