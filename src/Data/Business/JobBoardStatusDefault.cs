namespace ALTENOR.Data.Business {

    using System;

    /// <summary>
    /// Default settings for each job board status
    /// </summary>
    [Serializable]
    public class JobBoardStatusDefault {
        public JobBoardStatus JobBoardStatus { get; set; }
        public Guid? DefaultAssignedTo { get; set; }
        /// <summary>
        /// Null means no default due date is applied; the unit is not fixed by this type.
        /// </summary>
        public int? ProjectDueDuration { get; set; }
        public int? StatusDueDuration { get; set; }
    }
}
