/*
 * A list of job summaries plus a separately set TotalResults, which starts at 0 and is not tied to
 * the list's Count.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Query;

namespace ALTENOR.Query
{
    [Serializable]
    public class JobSummaryCollection : List<JobSummary>
    {
        private int totalResults = 0;
        public int TotalResults
        {
            get { return totalResults; }
            set { totalResults = value; }
        }
    }
}
