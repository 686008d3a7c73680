/*
 * Serializable request and response types for a lead report: the request carries an optional
 * company id and a date range, and the response carries the report rows.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class LeadReportResponse
    {
        public IList<LeadReport> Values { get; set; }

        public LeadReportResponse()
        {
            // Starts empty rather than null, so a new response can be added to or iterated at
            // once.
            Values = new List<LeadReport>();
        }
    }

    [Serializable]
    public class LeadReportRequest
    {
        public Guid? CompanyLogicalId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
