/*
 * Returns the composed PDF together with a success flag and an error message.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class PdfComposeResponse
    {
        public bool Success { get; set; }
        public CombinedQuotePdfDto ComposedPdf { get; set; }
        public string ErrorMessage { get; set; }
    }
}
