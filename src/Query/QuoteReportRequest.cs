/*
 * Serializable report request with nullable company and author ids and a start and end date. The
 * constructor leaves both dates at their default.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace ALTENOR.Query
{
    [Serializable]
    public class QuoteReportRequest
    {
        public Guid? CompanyLogicalId { get; set; }
        public Guid? AuthorLogicalId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public QuoteReportRequest()
        {

        }

    }
}
