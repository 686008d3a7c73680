/*
 * Notification queue kinds: Email 10, BulkEmail 20, EmailSeries 30; zero matches no member.
 */
namespace ALTENOR.Data.Business
{
    public enum NotificationQueueType
    {
        Email = 10,
        BulkEmail = 20,
        EmailSeries = 30
    }
}
