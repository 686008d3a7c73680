/*
 * Pairs a read-only accessory with a settable count.
 */
namespace ALTENOR.Data.Business
{
    public interface IAccessoryQuantity
    {
        IAccessory Accessory { get; }

        int Quantity { get; set; }
    }
}
