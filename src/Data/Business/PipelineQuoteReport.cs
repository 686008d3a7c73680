/*
 * Serializable pipeline row that pairs a lead's details with one quoted job. It has many of the
 * same lead and tracking fields as LeadReport, plus the job number and identifier, its author,
 * location and zip code, PO amount, area, weight and building description. It carries no logic;
 * its callers assign every value.
 */
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class PipelineQuoteReport : IIdentifiable {

        public Guid Id { get; set; }
        public Guid CustomerLogicalId { get; set; }

        public string CustomerName { get; set; }

        public Guid CompanyLogicalId { get; set; }

        public DateTime CreateDate { get; set; }

        public LeadSourceType LeadSourceType { get; set; }

        public string LeadSourceValue { get; set; }

        public LeadStatus LeadStatus { get; set; }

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
        public Guid JobLogicalId { get; set; }
        public string JobNumber { get; set; }
        public Guid AuthorLogicalId { get; set; }
        public string Location { get; set; }
        public string ZipCode { get; set; }
        /// <summary>
        /// POAmount, SqFt, TotalWtLbs and BuildingDescription mirror the QuoteReport fields of the
        /// same names.
        /// </summary>
        public decimal POAmount { get; set; }
        public double SqFt { get; set; }
        public double TotalWtLbs { get; set; }
        public string BuildingDescription { get; set; }
    }
}
