/*
 * Records one change notification from an Exchange server subscription, naming the subscription
 * and item, and tracks its processing state. New events are stamped in UTC and start Waiting.
 */
using System;

namespace ALTENOR.Data.ExchangeServer
{
    /// <summary>
    /// Summary description for ExchangeEvent.
    /// </summary>
    [Serializable]
    public class ExchangeEvent : IIdentifiable
    {
        public ExchangeEvent()
        {
            Id = Guid.Empty;
            CreateDate = DateTime.UtcNow;
            QueueStatusType = QueueStatusType.Waiting;
        }

        public Guid Id { get; set; }
        public Guid ExchangeServerSubscriptionId { get; set; }
        public string SubscriptionId { get; set; }
        public string ItemId { get; set; }
        public DateTime CreateDate { get; set; }
        public ExchangeEventType ExchangeEventType { get; set; }
        public QueueStatusType QueueStatusType { get; set; }

        public override string ToString()
        {
            // Prints every field except ExchangeServerSubscriptionId; CreateDate uses the current
            // culture's default date format.
            return string.Format("Id: {0}, SubscriptionId: {1}, ItemId: {2}, CreateDate: {3}, ExchangeEventType: {4}, QueueStatusType: {5}",
                                 Id, SubscriptionId, ItemId, CreateDate, ExchangeEventType, QueueStatusType);
        }
    }
}
