/*
 * Bundles the inputs for a combined quote: session id bytes, the job, the options and a 3D
 * drawing.
 */
using System;

using ALTENOR.Data.Business;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class CombinedQuoteRequest
    {
        public byte[] SessionId { get; set; }
        
        public Job Job { get; set; }
        
        public CombinedQuoteOptions Options { get; set; }
        
        public Drawing3D Drawing3D { get; set; }
    }
}
