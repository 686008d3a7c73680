/*
 * Represents one row of the outgoing email queue. Both specialised constructors chain to the
 * parameterless one, so every such row starts Pending with zero retries and a UTC creation time.
 * Each then copies identities from a single email or a bulk send and sets a type and priority.
 * EmailQueueDispatch.Classify later routes the row by Type and rejects it when the id that type
 * needs is missing; neither constructor sets the series or drip step ids that EmailSeries rows
 * need.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Summary description for EmailQueue.
    /// </summary>
    [Serializable]
    public class EmailQueue : IIdentifiable
    {
        public EmailQueue()
        {
            Id = Guid.Empty;
            CreateDateTime = DateTime.UtcNow;
            ProcessStart = null;
            ProcessStop = null;
            Retries = 0;
            Status = EmailQueueStatus.Pending;
        }

        public EmailQueue(Business.Email email)
            : this()
        {
            QueueDateTime = DateTime.UtcNow;
            CustomerLogicalId = email.ToId;
            CustomerName = email.ToName;
            AuthorLogicalId = email.FromId;
            AuthorName = email.FromName;
            // Classify requires EmailId for Email rows; this sets it from the email's id.
            EmailId = email.Id;

            Priority = 100;
            Type = EmailQueueType.Email;
        }

        public EmailQueue(BulkEmailSend email)
            : this()
        {
            // Schedules the row QueueOffset minutes from now: an offset of 30 on a row built at
            // 10:00 UTC gives 10:30.
            QueueDateTime = DateTime.UtcNow.AddMinutes(email.QueueOffset);
            CustomerLogicalId = email.CustomerLogicalId;
            CustomerName = email.CustomerName;
            AuthorLogicalId = email.AuthorLogicalId;
            AuthorName = email.AuthorName;
            // The id comes from the send record itself, and Classify requires it for BulkEmail
            // rows.
            BulkEmailId = email.Id;

            Priority = 50;
            Type = EmailQueueType.BulkEmail;
        }

        public Guid Id { get; set; }

        public DateTime CreateDateTime { get; set; }

        public DateTime QueueDateTime { get; set; }

        public int Priority { get; set; }

        public int Retries { get; set; }

        public Guid CustomerLogicalId { get; set; }

        public string CustomerName { get; set; }

        public Guid AuthorLogicalId { get; set; }

        public string AuthorName { get; set; }

        public Guid? EmailId { get; set; }

        public Guid? BulkEmailId { get; set; }

        public Guid? EmailSeriesId { get; set; }

        public string EmailSeriesTitle { get; set; }

        public Guid? EmailTemplateId { get; set; }

        public string EmailTemplateSubject { get; set; }

        public Guid? EmailDripCampaignStepId { get; set; }

        public EmailQueueStatus Status { get; set; }

        public EmailQueueType Type { get; set; }

        public DateTime? ProcessStart { get; set; }

        public DateTime? ProcessStop { get; set; }
    }
}
