/*
 * Carries a search query, an optional employer id and an autocomplete flag.
 */
using System;

namespace ALTENOR.Query
{
    [Serializable]
    public class SearchParameters
    {
        public Guid? SalesPersonEmployerLogicalId { get; set; }
        public string Query { get; set; }
        public bool Autocomplete { get; set; }

        /// <summary>
        /// The only constructor requires all three values, though the properties remain settable
        /// afterwards.
        /// </summary>
        public SearchParameters(Guid? salesPersonEmployerLogicalId, string query, bool autocomplete)
        {
            this.SalesPersonEmployerLogicalId = salesPersonEmployerLogicalId;
            this.Query = query;
            this.Autocomplete = autocomplete;
        }
    }
}
