/*
 * Request data for quote reports with no fields. Accept passes it to the visitor's Visit.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Report
{
    [Serializable]
    public class RequestQuoteData : IRequestData
    {
        public void Accept(IRequestDataVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
