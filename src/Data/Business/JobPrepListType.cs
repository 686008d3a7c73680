/*
 * Job prep list kinds: Exclusion 1, Assumption 2, Rfi 3; zero matches no member.
 */
namespace ALTENOR.Data.Business
{
    public enum JobPrepListType
    {
        Exclusion = 1,
        Assumption = 2,
        Rfi = 3
    }
}
