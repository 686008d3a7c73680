/*
 * Describes one queued notification: when it was created and queued, its priority and retry count,
 * and its target and author. It also records the optional email, bulk email, series and template
 * it relates to, with their titles, plus its processing status, type and start and stop times.
 * Properties are plain fields with no checks; the constructor sets the starting state of a new
 * entry.
 */
using System; 

namespace ALTENOR.Data.Business {    

	[Serializable]
	public class NotificationQueue : IIdentifiable {
	
		#region Identity Roles
		private Guid id;
		public Guid Id {
			get { return id; }
            set { id = value; }
		} 		
		#endregion Identity Roles
		private DateTime createDateTime;
		public DateTime CreateDateTime {
			get { return createDateTime; }
			set { createDateTime = value; }
		} 		
		private DateTime queueDateTime;
		public DateTime QueueDateTime {
			get { return queueDateTime; }
			set { queueDateTime = value; }
		} 		
		private int priority;
		public int Priority {
			get { return priority; }
			set { priority = value; }
		} 		
		private int retries;
		public int Retries {
			get { return retries; }
			set { retries = value; }
		} 		
		private Guid targetLogicalId;
		public Guid TargetLogicalId {
			get { return targetLogicalId; }
			set { targetLogicalId = value; }
		} 		
		private string authorName;
		public string AuthorName {
			get { return authorName; }
			set { authorName = value; }
        }
        /// <summary>
        /// Each email reference is a nullable Guid, so an entry can carry any combination of them,
        /// including none.
        /// </summary>
        private Nullable<Guid> emailId;
        public Nullable<Guid> EmailId
        {
            get { return emailId; }
            set { emailId = value; }
        }
        private Nullable<Guid> bulkEmailId;
        public Nullable<Guid> BulkEmailId
        {
            get { return bulkEmailId; }
            set { bulkEmailId = value; }
        }
        private Nullable<Guid> emailSeriesId;
        public Nullable<Guid> EmailSeriesId
        {
            get { return emailSeriesId; }
            set { emailSeriesId = value; }
        }
        private string emailSeriesTitle;
        public string EmailSeriesTitle
        {
            get { return emailSeriesTitle; }
            set { emailSeriesTitle = value; }
        }
        private Nullable<Guid> emailTemplateId;
        public Nullable<Guid> EmailTemplateId
        {
            get { return emailTemplateId; }
            set { emailTemplateId = value; }
        }
        private string emailTemplateSubject;
        public string EmailTemplateSubject
        {
            get { return emailTemplateSubject; }
            set { emailTemplateSubject = value; }
        }
		private NotificationQueueStatus status;
		public NotificationQueueStatus Status {
			get { return status; }
			set { status = value; }
		} 		
		private NotificationQueueType type;
		public NotificationQueueType Type {
			get { return type; }
			set { type = value; }
		} 		
        /// <summary>
        /// Null after construction, as is ProcessStop.
        /// </summary>
        private Nullable<DateTime> processStart;
		public Nullable<DateTime> ProcessStart {
			get { return processStart; }
			set { processStart = value; }
		} 		
        private Nullable<DateTime> processStop;
		public Nullable<DateTime> ProcessStop {
			get { return processStop; }
			set { processStop = value; }
		}

        /// <summary>
        /// A new entry starts with an empty Guid Id, the current UTC time as CreateDateTime, no
        /// process times, zero retries and Pending status. QueueDateTime, Priority, Type and the
        /// remaining fields keep their type defaults (DateTime.MinValue, zero or null) until set.
        /// </summary>
        public NotificationQueue()
        {
            this.Id = Guid.Empty;
            this.CreateDateTime = System.DateTime.UtcNow;			
            this.ProcessStart = null; 
            this.ProcessStop = null;
            this.Retries = 0;
            this.Status = NotificationQueueStatus.Pending;
        }
	}
}
