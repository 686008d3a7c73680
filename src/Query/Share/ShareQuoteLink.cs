/*
 * Describes a shared quote link: two URL forms, a UTC expiry time, the pricing status and the
 * language.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteLink
    {
        public string Url { get; set; }
        public string LongUrl { get; set; }
        public DateTime ExpiresUtc { get; set; }
        public string PricingStatus { get; set; }
        public string Language { get; set; }
    }
}
