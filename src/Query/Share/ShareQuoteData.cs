/*
 * Bundles a shared quote's sections into one object: header, customer, salesperson, building,
 * pricing, insulation, optional items, erection pricing and loads. It also holds status and
 * availability fields. Each section starts null until set.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteData
    {
        public ShareQuoteHeader Header { get; set; }
        public ShareQuoteCustomer Customer { get; set; }
        public ShareQuoteSalesPerson SalesPerson { get; set; }
        public ShareQuoteBuildingSummary Building { get; set; }
        public ShareQuotePricing Pricing { get; set; }
        public ShareQuoteInsulationOptions InsulationOptions { get; set; }
        public ShareQuoteOptionalItems OptionalItems { get; set; }
        public ShareQuoteErectionPricing ErectionPricing { get; set; }
        public ShareQuoteBuildingLoads BuildingLoads { get; set; }
        public string PricingStatus { get; set; }
        public bool IsBuildingEditable { get; set; }
        /// <summary>
        /// Each availability flag is paired with a nullable UTC time. The two are set separately,
        /// so nothing here ties one to the other.
        /// </summary>
        public bool CustomQuotePdfAvailable { get; set; }
        public DateTime? CustomQuotePdfSavedUtc { get; set; }

        public bool PreliminaryDrawingsAvailable { get; set; }
        public DateTime? PreliminaryDrawingsSavedUtc { get; set; }
        public double TotalFootprintSquareFeet { get; set; }        
    }
}
