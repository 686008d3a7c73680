/*
 * Tracks one job folder on a board: its status, assignee, due dates, when the current status began
 * and its queue position. FromCloudFolder builds a new entry from a CloudFolder, and
 * CurrentCycleTime measures how long the entry has held its status.
 */
namespace ALTENOR.Data.Business {
    using System;

    [Serializable]
    public class JobBoard {
        public Guid Id { get; set; }
        public Guid FolderId { get; set; }       // FK → CloudFolder.Id (1:1)
        public Guid JobLogicalId { get; set; }   // denormalized for faster lookup
        public string Name { get; set; }         // denormalized from CloudFolder.Name
        public JobBoardStatus Status { get; set; }
        public DateTime CreateDate { get; set; }
        public Guid? AssignedTo { get; set; }
        public DateTime? ProjectDue { get; set; }
        public DateTime? StatusDue { get; set; }
        public DateTime? StatusEntered { get; set; }
        public int? QueuePosition { get; set; }

        /// <summary>
        /// Returns zero without a StatusEntered value; otherwise UTC now minus that value, e.g.
        /// entered at 08:00 and read at 10:30 UTC gives 2h30m. Subtraction ignores DateTime kind,
        /// so a local StatusEntered is off by the UTC offset.
        /// </summary>
        public TimeSpan CurrentCycleTime {
            get {
                if (!StatusEntered.HasValue)
                    return TimeSpan.Zero;
                return DateTime.UtcNow - StatusEntered.Value;
            }
        }

        /// <summary>
        /// Creates a JobBoard instance from a CloudFolder.
        /// </summary>
        /// <param name="cloudFolder">Source CloudFolder</param>
        /// <param name="initialStatus">Initial job board status</param>
        /// <returns>New JobBoard instance</returns>
        public static JobBoard FromCloudFolder(CloudFolder cloudFolder, JobBoardStatus initialStatus) {
            // Id stays Guid.Empty; CreateDate and StatusEntered come from two separate UtcNow
            // reads and can differ slightly, and a null cloudFolder throws NullReferenceException.
            return new JobBoard {
                FolderId = cloudFolder.Id,
                JobLogicalId = cloudFolder.JobLogicalId,
                Name = cloudFolder.Name,
                CreateDate = DateTime.UtcNow,
                Status = initialStatus,
                StatusEntered = DateTime.UtcNow
            };
        }
    }
}
