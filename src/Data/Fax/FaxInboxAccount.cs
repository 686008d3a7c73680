/*
 * Holds one company's fax inbox account: the target address, a description and its Exchange server
 * subscription.
 */
using System;
using ALTENOR.Data.ExchangeServer;

namespace ALTENOR.Data.Fax
{
    [Serializable]
    public class FaxInboxAccount : IIdentifiable, IExchangeServerSubscriber
    {
        public FaxInboxAccount ()
		{
            Id = Guid.Empty;
            CreateDate = DateTime.UtcNow;
		    ToEmail = string.Empty;
		    Description = string.Empty;

            // The new subscription starts in Retry status with LastCall set to now, so its
            // ShouldBeInactive becomes true after 90 minutes unless it is updated.
            ExchangeServerSubscription = new ExchangeServerSubscription();
        }

        public Guid Id { get; set; }

        public DateTime? CreateDate { get; set; }
        public Guid CompanyId { get; set; }
        public string ToEmail { get; set; }
        public string Description { get; set; }
        public ExchangeServerSubscription ExchangeServerSubscription { get; set; }
        
        // Calculated
        public string CompanyName { get; set; }
    }
}
