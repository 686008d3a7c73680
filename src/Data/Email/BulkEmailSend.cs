/*
 * Carries one prepared MIME message for one bulk recipient, with sender and customer identities;
 * EmailQueue's bulk constructor copies it into a queue row.
 */
using System;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Summary description for BulkEmailSend.
    /// </summary>
    [Serializable]
    public class BulkEmailSend : IIdentifiable
    {
        public BulkEmailSend()
        {
            CreateDate = DateTime.UtcNow;
        }

        public Guid Id { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Minutes added to the current UTC time to schedule that queue row.
        /// </summary>
        public int QueueOffset { get; set; }
        public string MimeMessage { get; set; }
        public string FromEmail { get; set; }
        public Guid CustomerLogicalId { get; set; }
        public string CustomerName { get; set; }
        public Guid AuthorLogicalId { get; set; }
        public string AuthorName { get; set; }
    }
}
