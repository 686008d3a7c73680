/*
 * Request data for alert reports with an optional completion flag. Accept passes the object to the
 * visitor's Visit.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Report
{
    [Serializable]
    public class RequestAlertData : IRequestData
    {
        public bool? IsComplete { get; set; }

        public void Accept(IRequestDataVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
