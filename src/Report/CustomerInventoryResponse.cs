/*
 * Serializable report result that pairs the request's data with counts for each lead status.
 * Values is kept sorted by LeadStatus, and each entry holds Value, Input and Output integers.
 */
using System;
using ALTENOR.Data.Business;
using System.Collections.Generic;

namespace ALTENOR.Report
{
    [Serializable]
    public class CustomerInventoryResponse
    {            
        public IRequestData RequestData { get; set; }
        /// <summary>
        /// SortedList holds only one entry per LeadStatus. Add throws on a duplicate, while the
        /// indexer overwrites it.
        /// </summary>
        public SortedList<LeadStatus, CustomerInventoryValue> Values { get; set; }

        public CustomerInventoryResponse(IRequestData requestData)
        {
            this.RequestData = requestData;
            Values = new SortedList<LeadStatus, CustomerInventoryValue>();
        }

        [Serializable]
        public class CustomerInventoryValue
        {
            public int Value { get; set; }
            public int Input { get; set; }
            public int Output { get; set; }
        }        
    }
}
