/*
 * Holds a quote template's name, type label and raw bytes.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class QuoteTemplate
    {
        public string Name { get; set; }
        public byte[] Content { get; set; }
        public string TemplateType { get; set; }
    }
}
