/*
 * Holds the choices for assembling a combined quote PDF, together with the resulting PDF. The
 * constructor switches every section and the shared-files save on, picks the
 * ColorChartDomesticTexas tag and sets the language to "en", so callers set only what differs.
 * CombinedQuotePdfDto carries a file name and bytes, with a content type that defaults to
 * "application/pdf". Both classes are marked Serializable for runtime serialization.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class CombinedQuoteOptions
    {
        public CombinedQuoteOptions()
        {
            this.IncludeCoverLetter = true;
            this.IncludeQuoteDocument = true;
            this.IncludeColorChart = true;
            this.IncludeArchitecturalView = true;
            this.Include3DView = true;
            this.Include2DElevations = true;
            this.SaveToSharedFiles = true;
            this.ColorChartTag = CommonTags.ColorChartDomesticTexas;
            this.Language = "en";
        }

        public bool IncludeCoverLetter { get; set; }
        public bool IncludeQuoteDocument { get; set; }
        public bool IncludeColorChart { get; set; }
        
        public bool IncludeArchitecturalView { get; set; }
        public bool Include3DView { get; set; }
        public bool Include2DElevations { get; set; }
        
        public bool SaveToSharedFiles { get; set; }
        
        public CommonTags ColorChartTag { get; set; }
        
        public string Language { get; set; }
    }

    [Serializable]
    public class CombinedQuotePdfDto
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public string ContentType { get; set; } = "application/pdf";
    }
}
