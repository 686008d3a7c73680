/*
 * Sale states; NotSold is -1, so the zero default means Sold.
 */
namespace ALTENOR.Data.Business
{
    public enum SoldType: int
    {
        NotSold = -1,
        Sold = 0,
        PermitHold = 10
    }
}
