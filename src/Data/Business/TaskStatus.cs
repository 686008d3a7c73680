/*
 * Task states stepping by ten from New (0), with Deleted at 255.
 */
namespace ALTENOR.Data.Business
{
    public enum TaskStatus
    {
        New = 0,
        Scheduled = 10,
        InProgress = 20,
        Complete = 30,
        Approved = 40,
        Deleted = 255 
    }
}
