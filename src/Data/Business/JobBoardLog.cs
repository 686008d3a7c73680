/*
 * Records one status period of a job board entry: the status, when it was entered and optionally
 * exited, the assignee, an integer event type, the acting person, free-text detail and an optional
 * OmsPublishedOn time.
 */
namespace ALTENOR.Data.Business {

    using System;

    /// <summary>
    /// Represents a log entry for a job board status change
    /// </summary>
    [Serializable]
    public class JobBoardLog {
        public Guid Id { get; set; }
        public Guid JobBoardId { get; set; }
        public JobBoardStatus Status { get; set; }
        public DateTime EnteredOn { get; set; }
        public DateTime? ExitedOn { get; set; }
        public Guid? AssignedTo { get; set; }
        public int EventType { get; set; }
        public Guid? ActorLogicalId { get; set; }
        public string ActorFullName { get; set; }
        public string Detail { get; set; }
        public DateTime? OmsPublishedOn { get; set; }
    }
}
