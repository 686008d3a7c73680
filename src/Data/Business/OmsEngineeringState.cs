using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Latest OMS Engineering status of a job, as a current-state snapshot. Status fields hold
    /// the raw OMS strings for display.
    /// </summary>
    [Serializable]
    public class OmsEngineeringState
    {
        /// <summary>OMS's own stored job number.</summary>
        public string JobNumber { get; set; }
        public string ApprovalStatus { get; set; }
        public bool RevisionRequested { get; set; }
        public string RevisionReason { get; set; }
        /// <summary>
        /// Dates here are kept as OMS strings rather than DateTime, so no parsing or time zone
        /// conversion happens on read.
        /// </summary>
        public string RevisionDate { get; set; }
        public int RevisionCount { get; set; }
        public string ConstructionStatus { get; set; }
        public string PeRequirement { get; set; }
        public string PeStatus { get; set; }
        public bool FoundationPlansRequired { get; set; }
        public bool FoundationPlansLinked { get; set; }
        public string DetailingStatus { get; set; }
        public string DetailingStarted { get; set; }
        public string ProcurementReleased { get; set; }
        public string ShopReleased { get; set; }
        public string OpsReleaseStatus { get; set; }
        public string ShipperStatus { get; set; }
        public string ErectionPlansStatus { get; set; }
        public string CommittedDate { get; set; }
        public string Priority { get; set; }
        /// <summary>
        /// Null when OMS gives no rank.
        /// </summary>
        public int? Rank { get; set; }
        public string DriveFolderUrl { get; set; }
        /// <summary>
        /// The next milestone and its label.
        /// </summary>
        public string DownstreamStage { get; set; }
        public string DownstreamLabel { get; set; }
        public string LastActivityAt { get; set; }
        /// <summary>
        /// Every approval file URL attached to this job.
        /// </summary>
        public List<string> ApprovalFileUrls { get; set; }
        /// <summary>
        /// When this snapshot was read; the other fields may be stale relative to OMS after this
        /// time.
        /// </summary>
        public DateTime ReadAt { get; set; }

        public OmsEngineeringState()
        {
            // The list starts empty so consumers can enumerate without a null check.
            this.ApprovalFileUrls = new List<string>();
        }
    }
}
