/*
 * Serializable snapshot of a job at one moment: the lane it sits in, when that happened and when
 * its status is due. It also carries customer contact details, addresses, description, priority,
 * requirement flags and file links.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business {
    [Serializable]
    public class OmsJobEvent {
        public string JobNumber { get; set; }
        public string BoardLogId { get; set; }
        public int Lane { get; set; }
        public string LaneName { get; set; }
        public DateTime OccurredAt { get; set; }
        public DateTime? StatusDue { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerEmail { get; set; }
        public string BillingAddress { get; set; }
        public string ShippingAddress { get; set; }
        public string Description { get; set; }
        public string Priority { get; set; }
        public string PeRequirement { get; set; }
        public bool FoundationPlansRequired { get; set; }
        public List<string> FileUrls { get; set; }

        /// <summary>
        /// Starts FileUrls as an empty list so callers can add to it at once; the setter can still
        /// replace it with null.
        /// </summary>
        public OmsJobEvent() { FileUrls = new List<string>(); }
    }
}
