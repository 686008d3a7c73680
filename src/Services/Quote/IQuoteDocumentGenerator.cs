/*
 * Generates a job's cover letter, optionally for a language string, and a quote document from a
 * job and a template.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface IQuoteDocumentGenerator {
        CoverLetterDto GenerateCoverLetter(Job job);
        CoverLetterDto GenerateCoverLetter(Job job, string language);
        QuoteDocumentDto GenerateQuoteDocument(Job job, QuoteTemplate template);
    }
}
