/*
 * Holds a shared quote's heading fields: project name, job number, revision and proposal date.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteHeader
    {
        public string ProjectName { get; set; }
        public string JobNumber { get; set; }
        public int Revision { get; set; }
        public DateTime ProposalDate { get; set; }
    }
}
