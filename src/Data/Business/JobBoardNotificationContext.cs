namespace ALTENOR.Data.Business {

    using System;

    /// <summary>
    /// Context information for job board status notifications.
    /// Contains sales person and job details for email notifications.
    /// </summary>
    [Serializable]
    public class JobBoardNotificationContext {
        /// <summary>
        /// Null when the job has no sales person to notify.
        /// </summary>
        public Guid? SalesPersonLogicalId { get; set; }
        public string JobNumber { get; set; }
        public string CustomerName { get; set; }
    }
}
