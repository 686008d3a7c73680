/*
 * Byte-backed change order states stepping by ten from None through Canceled.
 */
namespace ALTENOR.Data.Business
{
    public enum ChangeOrderStatus: byte
    {
        None = 0,
        WaitingForApproval = 10,
        Approved = 20,
        Canceled = 30
    }
}
