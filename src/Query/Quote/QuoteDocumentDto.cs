/*
 * Carries a quote document's file name, bytes and the template used. The content type defaults to
 * "application/pdf".
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class QuoteDocumentDto
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public string ContentType { get; set; } = "application/pdf";
        public string TemplateUsed { get; set; }
    }
}
