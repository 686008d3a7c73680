/*
 * Holds the filters that select bulk email recipients: company, personnel, lead status range,
 * source, timeframe, hot flag, creation date window, task due type, state and addresses to skip.
 * AreValuesEqual compares two filter sets by value so a caller can tell whether the selection
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Summary description for EmailRecipientListParameters.
    /// </summary>
    [Serializable]
    public class EmailRecipientListParameters : IIdentifiable
    {
        public EmailRecipientListParameters()
        {
            Id = Guid.Empty;
            TaskDueType = TaskDueType.None;
            State = string.Empty;
            // The default range starts and ends at Contacting, so it covers that one status.
            LeadStatusRange = new LeadStatusRange(LeadStatus.Contacting, LeadStatus.Contacting);
            SkipEmails = new List<string>();
        }

        public Guid Id { get; set; }
        public Guid CompanyId { get; set; }
        public Guid? PersonnelId { get; set; }
        public LeadStatusRange LeadStatusRange { get; set; }
        public Guid? LeadSourceId { get; set; }
        public Guid? TimeframeId { get; set; }
        public bool? IsHot { get; set; }
        public DateTime? MinimumCreateDate { get; set; }
        public DateTime? MaximumCreateDate { get; set; }
        public TaskDueType TaskDueType { get; set; }
        public string State { get; set; }
        public List<string> SkipEmails { get; set; }

        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise every filter field must match,
        /// while Id is ignored, so copies stored under different ids still compare equal.
        /// </summary>
        public static bool AreValuesEqual(EmailRecipientListParameters x, EmailRecipientListParameters y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            else if (x == null || y == null)
            {
                return false;
            }
            else
            {
                // SkipEmails is compared in order: a list of a then b against b then a gives
                // false.
                return x.CompanyId == y.CompanyId && x.PersonnelId == y.PersonnelId &&
                       x.LeadStatusRange == y.LeadStatusRange && x.LeadSourceId == y.LeadSourceId &&
                       x.TimeframeId == y.TimeframeId && x.IsHot == y.IsHot &&
                       Comparer.AreEqual(x.MinimumCreateDate, y.MinimumCreateDate) &&
                       Comparer.AreEqual(x.MaximumCreateDate, y.MaximumCreateDate) &&
                       x.TaskDueType == y.TaskDueType && x.State == y.State &&
                       x.SkipEmails.SequenceEqual(y.SkipEmails);
            }
        }
    }
}
