/*
 * Byte-backed ZIP code kinds: Normal is zero, the rest step by tens.
 */
namespace ALTENOR.Data.Business
{
    public enum ZipCodeType : byte
    {
        Normal = 0, 
        Unique = 10,
        POBox = 20, 
        Military = 30
    }
}
