/*
 * Single-method contract that turns a combined quote request into a combined quote response.
 */
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface ICombinedQuoteOrchestrator {
        CombinedQuoteResponse Generate(CombinedQuoteRequest request);
    }
}
