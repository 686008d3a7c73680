/*
 * Job prep form state: Draft is zero and so the default, then Submitted.
 */
namespace ALTENOR.Data.Business
{
    public enum JobPrepFormStatus
    {
        Draft = 0,
        Submitted = 1
    }
}
