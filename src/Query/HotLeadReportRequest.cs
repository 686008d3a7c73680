/*
 * Serializable report request with a required company id and a personnel id that may be null.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace ALTENOR.Query
{
    [Serializable]
    public class HotLeadReportRequest
    {
        public Guid CompanyLogicalId { get; set; }
        public Guid? PersonnelLogicalId { get; set; }

        public HotLeadReportRequest()
        {
        }
    }
}
