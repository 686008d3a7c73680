/*
 * Holds one bulk email: its content, sender choice, recipient filter, template link and send
 * statistics. The constructor fills Subject, Body and the recipient parameters with empty values
 * and turns FromSalesPerson and CompleteNextTask on, so a new object can be edited without null
 * checks on those fields.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Summary description for BulkEmail.
    /// </summary>
    [Serializable]
    public class BulkEmail : IIdentifiable
    {
        public BulkEmail()
        {
            Id = Guid.Empty;
            Subject = string.Empty;
            Body = string.Empty;
            FromSalesPerson = true;
            // A fresh parameters object covers only the Contacting lead status and has an empty
            // skip list, per its own constructor.
            EmailRecipientListParameters = new EmailRecipientListParameters();
            CompleteNextTask = true;
        }

        public Guid Id { get; set; }
        public DateTime? SentDate { get; set; }
        public int RecipientCount { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool FromSalesPerson { get; set; }
        public Guid CompanyId { get; set; }
        public Guid AuthorId { get; set; }
        public EmailRecipientListParameters EmailRecipientListParameters { get; set; }
        public string EmailRecipientIds { get; set; }
        public Guid? EmailTemplateId { get; set; }
        public bool CompleteNextTask { get; set; }
        public string EmailTemplateTag { get; set; }

        // Calculated
        public string AuthorName { get; set; }

        public string PersonnelName { get; set; }

        public int OpenCount { get; set; }
        public int ClickCount { get; set; }
        public int UnsubscribeCount { get; set; }
        public int InactiveCount { get; set; }
    }
}
