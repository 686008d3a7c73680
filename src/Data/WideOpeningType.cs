/*
 * Byte-backed wide opening kinds stepping by ten from Slide.
 */
namespace ALTENOR.Data
{
    public enum WideOpeningType : byte
    {
        Slide = 0,
        Stack = 10,
        BiFold = 20,
        Hydraulic = 30
    }
}
