/*
 * Location load source: Cached is zero and so the default; None is 2.
 */
namespace ALTENOR.Data.Business
{
    public enum LocationLoadSource
    {
        Cached = 0,
        Refreshed = 1,
        None = 2
    }
}
