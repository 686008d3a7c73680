/*
 * Serializable graph result that pairs the request's data with integer values keyed and sorted by
 * date, and starts with no values.
 */
using System;
using ALTENOR.Data.Business;
using System.Collections.Generic;

namespace ALTENOR.Report
{
    [Serializable]
    public class GraphResponse
    {
        public IRequestData RequestData { get; set; }
        public SortedList<DateTime, int> Values { get; set; }

        public GraphResponse(IRequestData requestData)
        {
            this.RequestData = requestData;
            Values = new SortedList<DateTime, int>();
        }
    }
}
