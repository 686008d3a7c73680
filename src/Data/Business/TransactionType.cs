/*
 * Transaction kinds: Credit is zero and the default, then Charge and Payment.
 */
namespace ALTENOR.Data.Business
{
    public enum TransactionType
    {
        Credit = 0,
        Charge = 1,
        Payment = 2
    }
}
