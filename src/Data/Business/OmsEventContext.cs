using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// The job fields kept in sync with OMS Engineering.
    /// </summary>
    [Serializable]
    public class OmsEventContext
    {
        public Guid JobId { get; set; }
        public string JobNumber { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerEmail { get; set; }
        public string BillingAddress { get; set; }
        public string ShippingAddress { get; set; }
        public string ProjectName { get; set; }
        public DrawingCertification DrawingCertification { get; set; }
        /// <summary>
        /// Whether this job's drawings were issued with foundation plans.
        /// </summary>
        public bool IncludeFoundationPlans { get; set; }
        /// <summary>
        /// The directory id of the job's shared drawings, or null when none.
        /// </summary>
        public Guid? SharedDirectoryId { get; set; }
        /// <summary>
        /// Every approval file URL on this job.
        /// </summary>
        public List<string> ApprovalFileUrls { get; set; }

        public OmsEventContext()
        {
            // The list starts empty so consumers can enumerate without a null check.
            this.ApprovalFileUrls = new List<string>();
        }

        /// <summary>
        /// The address parts as a single display string, or null when no part of it
        /// is present at all.
        /// </summary>
        public static string FormatAddress(string line1, string line2, string city, string state, string zipCode)
        {
            var parts = new List<string>();
            AddPart(parts, line1);
            AddPart(parts, line2);
            AddPart(parts, city);
            // State and zip are joined with a space first and count as one part; with only a state
            // "FL" gives "FL", and with both it gives "FL 33101".
            string stateZip = (state ?? "").Trim() + " " + (zipCode ?? "").Trim();
            AddPart(parts, stateZip.Trim());
            // Example: ("1 Main St", null, "Austin", "TX", "78701") gives "1 Main St, Austin, TX
            // 78701". With no parts present the result is null, not an empty string.
            return parts.Count == 0 ? null : String.Join(", ", parts.ToArray());
        }

        private static void AddPart(List<string> parts, string value)
        {
            // Whitespace-only values are skipped and kept values are trimmed.
            if (!String.IsNullOrEmpty(value) && value.Trim().Length > 0) {
                parts.Add(value.Trim());
            }
        }
    }
}
