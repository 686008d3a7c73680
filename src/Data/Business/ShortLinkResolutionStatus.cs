/*
 * Result of resolving a short link: found, not found, expired or revoked.
 */
namespace ALTENOR.Data.Business
{
    public enum ShortLinkResolutionStatus
    {
        Found = 1,
        NotFound = 2,
        Expired = 3,
        Revoked = 4
    }
}
