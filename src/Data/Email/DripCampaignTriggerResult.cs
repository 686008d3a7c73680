/*
 * Reports what drip campaign trigger processing did: whether an enrollment was started or one was
 * cancelled, and the ids involved.
 */
using System;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Result of trigger processing for drip campaigns
    /// </summary>
    [Serializable]
    public class DripCampaignTriggerResult
    {
        public string Message { get; set; }
        public bool EnrollmentTriggered { get; set; }
        public bool CancellationTriggered { get; set; }
        public Guid? EnrollmentId { get; set; }
        public Guid? CancelledEnrollmentId { get; set; }

        /// <summary>
        /// True when either flag is set; both false means neither an enrollment nor a cancellation
        /// happened.
        /// </summary>
        public bool ActionTaken => EnrollmentTriggered || CancellationTriggered;

        public DripCampaignTriggerResult()
        {
            Message = string.Empty;
            EnrollmentTriggered = false;
            CancellationTriggered = false;
        }
    }
}
