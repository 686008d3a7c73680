using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Result of checking whether a drip campaign step can be sent to a customer
    /// </summary>
    [Serializable]
    public class DripCampaignSendCheck
    {
        public bool CanSend { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// Per-enrollment state used to compute and update the ceiling lead status during drip campaign send.
    /// </summary>
    [Serializable]
    public class DripEnrollmentSendState
    {
        public Guid EnrollmentId { get; set; }
        public EmailDripCampaignEnrollmentStatus EnrollmentStatus { get; set; }
        public LeadStatus MaxLeadStatus { get; set; }
        public bool EmailOptOut { get; set; }
        public LeadStatus LeadStatus { get; set; }
    }
}
