/*
 * Identifies the customer on a shared quote by name and id, together with a ship-to address.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteCustomer
    {
        public string FullName { get; set; }
        public Guid LogicalId { get; set; }
        public ShareQuoteAddress ShipToAddress { get; set; }
    }
}
