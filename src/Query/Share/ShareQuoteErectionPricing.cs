/*
 * Pairs an erection eligibility flag with a decimal cost.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteErectionPricing
    {
        public bool IsEligible { get; set; }
        public decimal Cost { get; set; }
    }
}
