/*
 * Serializable response wrapping a list of PipelineQuoteReport values. The constructor starts it
 * as an empty list, so callers can add to it directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class PipelineQuoteReportResponse
    {
        public IList<PipelineQuoteReport> Values { get; set; }
        public PipelineQuoteReportResponse()
        {
            Values = new List<PipelineQuoteReport>();
        }
    }
}
