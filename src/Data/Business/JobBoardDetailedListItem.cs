namespace ALTENOR.Data.Business {
    using System;

    /// <summary>
    /// Represents a job board item with detailed information including joined data
    /// from CloudFolder, Job, Employee, and Company tables
    /// </summary>
    [Serializable]
    public class JobBoardDetailedListItem : JobBoardListItem {
        public string AssignedToName { get; set; }

        // Job table data
        public string JobNumber { get; set; }
        public string CustomerName { get; set; }
        public string DealerName { get; set; }
        public string DealerCode { get; set; }
        public Guid? RequestorId { get; set; }
        public string RequestorName { get; set; }

        // CloudFolder table data
        public Guid? OwnedBy { get; set; }
        public string OwnedByName { get; set; }

        public string PreferredLanguage { get; set; }

        // Computed properties
        public string StatusText {
            // Derived from Status each time it is read, never stored.
            get { return JobBoardStatusHelper.GetDescription(Status); }
        }

        public string CrmUrl {
            // Built from JobLogicalId on each read.
            get { return "http://crm.example/admin/jobedit.aspx?id=" + this.JobLogicalId.ToString(); }
        }
    }
}
