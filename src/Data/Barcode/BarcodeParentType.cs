/*
 * Lists parent kinds for a barcode (none, fax, email or job), numbered by tens.
 */
namespace ALTENOR.Data.Barcode
{
    public enum BarcodeParentType
    {
        None = 0,
        Fax = 10,
        Email = 20,
        Job = 30
    }
}
