/*
 * Flat, serializable record of one hot lead for reporting: customer, salesperson, lead status and
 * the descriptive choices captured with the lead, with no logic of its own.
 */
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class HotLeadReport {

        public Guid CustomerLogicalId { get; set; }
        public string CustomerName { get; set; }
        public string SalesPersonName { get; set; }
        public LeadStatus LeadStatus { get; set; }

        /// <summary>
        /// Nullable, so a lead without a timeframe is left null.
        /// </summary>
        public DateTime? Timeframe { get; set; }

        public DateTime CreateDate { get; set; }

        public string LastBuildingDescription { get; set; }
        public string LeadSourceValue { get; set; }
        public string ProjectType { get; set; }
        public string CustomerType { get; set; }
        public string LandOwnership { get; set; }
        public string BuildingType { get; set; }
    }
}
