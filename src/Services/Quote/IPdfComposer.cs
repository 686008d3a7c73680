/*
 * Composes a PDF response from a compose request and its job.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface IPdfComposer {
        PdfComposeResponse Compose(PdfComposeRequest request, Job job);
    }
}
