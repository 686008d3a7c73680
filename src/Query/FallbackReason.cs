/*
 * Fallback reason codes numbered zero to four; None at zero is the default.
 */
namespace ALTENOR.Query
{
    public enum FallbackReason
    {
        None = 0,
        GeocodeFailed = 1,
        GeocodePartialMatch = 2,
        AsceFailed = 3,
        InvalidInput = 4,
    }
}
