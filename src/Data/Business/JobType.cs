/*
 * Job kinds: Default is zero, then Local 100 and Fastrack 128.
 */
namespace ALTENOR.Data.Business
{
    public enum JobType
    {
        Default = 0,
        Local = 100,
        Fastrack = 128
    }
}
