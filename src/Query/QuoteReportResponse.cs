/*
 * Holds two serializable list responses for quote reports, each of whose constructors starts its
 * list empty. It also holds a value class that pairs a Job with a ProposalDrawingsRequest.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ALTENOR.Data.Business;


namespace ALTENOR.Query
{
    [Serializable]
    public class QuoteReportResponse
    {
        public IList<QuoteReport> Values { get; set; }

        public QuoteReportResponse()
        {
            Values = new List<QuoteReport>();
        }

        
    }

    [Serializable]
    public class QuoteReportResponseOld
    {
        public IList<QuoteReportValue> Values { get; set; }

        public QuoteReportResponseOld()
        {
            Values = new List<QuoteReportValue>();
        }
    }

    /// <summary>
    /// This is the element type of QuoteReportResponseOld's list. A new instance leaves both of its
    /// members null.
    /// </summary>
    [Serializable]
    public class QuoteReportValue
    {
        public Job Job { get; set; }
        public ProposalDrawingsRequest ProposalDrawingsRequest { get; set; }

        public QuoteReportValue()
        {

        }
    }
}
