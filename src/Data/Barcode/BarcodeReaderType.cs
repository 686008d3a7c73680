/*
 * Numbers file formats for barcode reading, from BMP (0) through PDF (6).
 */
namespace ALTENOR.Data.Barcode
{
    public enum BarcodeReaderType
    {
        BMP = 0,
        GIF = 1,
        JPEG = 2,
        EXIF = 3,
        PNG = 4,
        TIF = 5,
        PDF = 6
    }
}
