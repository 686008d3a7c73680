/*
 * Reports the outcome of a combined quote. It holds a success flag, an error message and warnings,
 * the color chart used (nullable), whether the quote document came from a sheet, the PDF, a shared
 * file URL and the updated job.
 */
using System;

using ALTENOR.Data.Business;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class CombinedQuoteResponse
    {
        public bool Success { get; set; }
        
        public string ErrorMessage { get; set; }
        
        public string[] Warnings { get; set; }
        
        public CommonTags? ColorChartUsed { get; set; }
        
        public bool QuoteDocumentFromSheet { get; set; }
        
        public CombinedQuotePdfDto CombinedQuotePdf { get; set; }
        
        public string SharedFileUrl { get; set; }
        
        public Job UpdatedJob { get; set; }
    }
}
