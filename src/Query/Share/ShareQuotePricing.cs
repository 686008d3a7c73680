/*
 * Holds a shared quote's money figures as decimals: deposit, tax with an included flag, shipping,
 * discount, total and balance due. None of them is computed here.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuotePricing
    {
        public decimal Deposit { get; set; }
        public decimal Tax { get; set; }
        public bool TaxIncluded { get; set; }
        public decimal BuildingShipping { get; set; }
        public decimal InsulationShipping { get; set; }
        public decimal Discount { get; set; }
        public decimal Total { get; set; }
        public decimal BalanceDue { get; set; }
    }
}
