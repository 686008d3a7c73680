/*
 * Models the result of building a bulk email recipient list. Each recipient carries customer and
 * lead details on top of a normalized mail address, and the list keeps recipients by address,
 * their personnel by id, and counts of customers left out for each reason.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;
using ALTENOR.Data.ExchangeServer;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Summary description for EmailRecipient.
    /// </summary>
    [Serializable]
    public class EmailRecipient : SerialMailAddress
    {
        /// <summary>
        /// Inherits the Address setter, which keeps only the first part containing '@' with angle
        /// brackets trimmed, or an empty string when there is none.
        /// </summary>
        public EmailRecipient() { }

        /// <summary>
        /// Date the customer was created.
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Customer LogicalId.
        /// </summary>
        public Guid CustomerLogicalId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public LeadStatus LeadStatus { get; set; }

        public string LeadSource { get; set; }

        public bool IsHot { get; set; }

        public Guid PersonnelLogicalId { get; set; }

        public string PersonnelFullName { get; set; }
    }

    /// <summary>
    /// Summary description for EmailRecipientList.
    /// </summary>
    [Serializable]
    public class EmailRecipientList
    {
        public EmailRecipientList()
        {
            // The default string comparer is case-sensitive, so addresses that differ only in
            // letter case become separate keys.
            Recipients = new Dictionary<string, EmailRecipient>();
            Personnel = new Dictionary<Guid, PersonnelT>();
            InvalidEmailCount = 0;
            NoEmailCount = 0;
            OptOutCount = 0;
            SkipEmailCount = 0;
        }

        /// <summary>
        /// Key == address
        /// </summary>
        public Dictionary<string, EmailRecipient> Recipients { get; set; }

        /// <summary>
        /// Key == PersonnelLogicalId
        /// </summary>
        public Dictionary<Guid, PersonnelT> Personnel { get; set; }

        public int InvalidEmailCount { get; set; }

        public int NoEmailCount { get; set; }

        public int OptOutCount { get; set; }

        public int SkipEmailCount { get; set; }
    }
}
