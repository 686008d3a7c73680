/*
 * Barcode kinds on a long base; with that base, QR's 0x80000000 is a positive value.
 */
namespace ALTENOR.Data.Barcode
{
    public enum BarcodeType : long
    {
        None = 0L,
        QR = 0x80000000,
        Code128 = 64,
        Code39Standard = 4
    }
}
