/*
 * Job prep document kinds: a file (1) or a link (2); 0 matches no member.
 */
namespace ALTENOR.Data.Business
{
    public enum JobPrepDocumentKind
    {
        File = 1,
        Link = 2
    }
}
