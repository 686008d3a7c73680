/*
 * Request data for note reports with no fields. Accept passes it to the visitor.
 */
using System;

namespace ALTENOR.Report
{
    [Serializable]
    public class RequestNoteData : IRequestData
    {
        public void Accept(IRequestDataVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
