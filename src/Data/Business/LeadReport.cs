/*
 * Serializable, flat row describing one lead for reporting. It holds customer and company
 * identifiers, how and when the lead arrived, and tracking details such as entry and form
 * addresses, medium and campaign. It also carries the prospect's stated project details and site
 * location. It holds data only; nothing here fills or checks the values.
 */
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class LeadReport : IIdentifiable {

        public Guid Id { get; set; }
        public Guid CustomerLogicalId { get; set; }

        public string CustomerName { get; set; }

        public Guid CompanyLogicalId { get; set; }

        public DateTime CreateDate { get; set; }

        public LeadSourceType LeadSourceType { get; set; }

        public string LeadSourceValue { get; set; }

        public LeadStatus LeadStatus { get; set; }

        /// <summary>
        /// Nullable, so a lead with no stated timeframe stays null rather than a default date.
        /// </summary>
        public DateTime? Timeframe { get; set; }

        public string LastBuildingDescription { get; set; }

        public string EntryUrl { get; set; }

        public string FormUrl { get; set; }

        public string Medium { get; set; }

        public string Campaign { get; set; }

        public string ProjectType { get; set; }
        public string CustomerType { get; set; }
        public string BuildingSize { get; set; }
        public string PreferredLanguage { get; set; }
        public string LandOwnership { get; set; }
        public string BuildingType { get; set; }
        public bool IsHot { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string County { get; set; }
    }
}
