/*
 * Queue item states: Pending 0, Processing 100, Processed 200, Error 255.
 */
namespace ALTENOR.Data.Business
{
    public enum NotificationQueueStatus
    {
        Pending = 0,
        Processing = 100,
        Processed = 200,
        Error = 255
    }
}
