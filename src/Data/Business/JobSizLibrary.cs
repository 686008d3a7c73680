namespace ALTENOR.Data.Business {
    using System;

    /// <summary>
    /// Represents the assignment of a Siz Library to a job.
    /// Multiple libraries can be assigned to a single job.
    /// </summary>
    [Serializable]
    public class JobSizLibrary {
        /// <summary>
        /// Gets or sets the unique identifier for this assignment.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the logical ID of the job.
        /// </summary>
        public Guid JobLogicalId { get; set; }

        /// <summary>
        /// Gets or sets the logical ID of the Siz Library.
        /// </summary>
        public Guid LibraryId { get; set; }

        /// <summary>
        /// Gets or sets the user ID who assigned this library to the job.
        /// </summary>
        public Guid AddedBy { get; set; }

        /// <summary>
        /// Gets or sets the timestamp when this assignment was made.
        /// </summary>
        public DateTime AddedOn { get; set; }
    }
}
