/*
 * Serializable report request with a nullable company id and a start and end date. The constructor
 * leaves both dates at their default value.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace ALTENOR.Query
{
    [Serializable]
    public class PipelineReportRequest
    {
        public Guid? CompanyLogicalId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public PipelineReportRequest()
        {

        }

    }
}
