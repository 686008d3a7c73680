/*
 * Request data for bulk email reports, holding an action type and an optional bulk email id.
 * Accept passes it to the visitor's Visit.
 */
using System;
using ALTENOR.Data.Email;

namespace ALTENOR.Report
{
    [Serializable]
    public class RequestBulkEmailData : IRequestData
    {
        public BulkEmailActionType BulkEmailActionType { get; set; }
        public Guid? BulkEmailId { get; set; }
        
        public void Accept(IRequestDataVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
