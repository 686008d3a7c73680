namespace ALTENOR.Data.Email {
    using ALTENOR.Data.Business;
    using System;
    
    /// <summary>
    /// Represents an email drip campaign master record.
    /// Contains campaign metadata and targeting criteria.
    /// </summary>
    [Serializable]
	public class EmailDripCampaign : IIdentifiable
	{
		public Guid Id { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public EmailDripCampaignType CampaignType { get; set; }
		/// <summary>
		/// Maximum lead status allowed to receive campaign enrollments.
		/// Defaults to Sold.
		/// </summary>
		public LeadStatus MaxLeadStatus { get; set; }
		public Boolean AllowMultipleEntries { get; set; }
		public Guid? DealerLogicalId { get; set; }
		public EmailDripCampaignStatus Status { get; set; }
		public DateTime CreatedDate { get; set; }
		public Guid CreatedBy { get; set; }
		public DateTime ModifiedDate { get; set; }
		public Guid? ModifiedBy { get; set; }
		public DateTime? ActivatedDate { get; set; }
		public DateTime? ArchivedDate { get; set; }
		
		/// <summary>
		/// Default constructor with default values.
		/// </summary>
		public EmailDripCampaign() {
			// An empty Id marks a campaign that has not been stored yet; nothing here assigns a
			// real one.
			Id = Guid.Empty;
			Name = string.Empty;
			Description = string.Empty;
			CampaignType = EmailDripCampaignType.Nurture;
			// Sold is the highest status admitted by default, so enrollment is open at every lead
			// stage up to and including Sold.
			MaxLeadStatus = LeadStatus.Sold;
			AllowMultipleEntries = false;
			DealerLogicalId = null;
			Status = EmailDripCampaignStatus.Draft;
			// Both timestamps come from separate UtcNow reads, so they can differ by a few ticks
			// on a new record.
			CreatedDate = DateTime.UtcNow;
			ModifiedDate = DateTime.UtcNow;
		}
	}

    /// <summary>
    /// Represents a step (email) within an email drip campaign.
    /// Each step is an email in the sequence with configurable delay.
    /// </summary>
    [Serializable]
	public class EmailDripCampaignStep : IIdentifiable
	{
		public Guid Id { get; set; }
		public Guid CampaignId { get; set; }
		public int StepOrder { get; set; }
		public int DelayHours { get; set; }
		public String Subject { get; set; }
		public String HtmlContent { get; set; }
		/// <summary>
		/// The Es fields hold a second language copy of the subject and body; they default to
		/// empty, not null.
		/// </summary>
		public String SubjectEs { get; set; }
		public String HtmlContentEs { get; set; }
		public Boolean IsActive { get; set; }
		public Boolean UseAIPersonalization { get; set; }
		public String AIPrompt { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime ModifiedDate { get; set; }
		
		/// <summary>
		/// Default constructor with default values.
		/// </summary>
		public EmailDripCampaignStep() {
			Id = Guid.Empty;
			CampaignId = Guid.Empty;
			// Steps are numbered from 1, while an enrollment's CurrentStep starts at 0, meaning no
			// step sent yet.
			StepOrder = 1;
			// A new step waits 24 hours by default before its email is due.
			DelayHours = 24;
			Subject = string.Empty;
			HtmlContent = string.Empty;
			SubjectEs = string.Empty;
			HtmlContentEs = string.Empty;
			IsActive = true;
			UseAIPersonalization = false;
			AIPrompt = string.Empty;
			CreatedDate = DateTime.UtcNow;
			ModifiedDate = DateTime.UtcNow;
		}
	}

    /// <summary>
    /// Represents a prospect's enrollment in an email drip campaign.
    /// Tracks the prospect's progress through the campaign.
    /// </summary>
    [Serializable]
	public class EmailDripCampaignEnrollment : IIdentifiable
	{
		public Guid Id { get; set; }
		public Guid CampaignId { get; set; }
		public Guid CustomerLogicalId { get; set; }
		public EmailDripCampaignEnrollmentStatus Status { get; set; }
		public int CurrentStep { get; set; }
		public DateTime EnrolledDate { get; set; }
		public DateTime? CompletedDate { get; set; }
		public DateTime? CanceledDate { get; set; }
		public String CancellationReason { get; set; }
		public DateTime? LastEmailSentDate { get; set; }
		public DateTime? NextEmailScheduledDate { get; set; }
		public String EnrollmentProperties { get; set; }
		
		/// <summary>
		/// Default constructor with default values.
		/// </summary>
		public EmailDripCampaignEnrollment() {
			Id = Guid.Empty;
			CampaignId = Guid.Empty;
			CustomerLogicalId = Guid.Empty;
			Status = EmailDripCampaignEnrollmentStatus.Active;
			// Zero means the prospect has not yet received any step of the campaign.
			CurrentStep = 0;
			EnrolledDate = DateTime.UtcNow;
			CompletedDate = null;
			CanceledDate = null;
			CancellationReason = string.Empty;
			LastEmailSentDate = null;
			NextEmailScheduledDate = null;
			// Empty rather than null, so readers of this free-form text need no null check on a
			// fresh enrollment.
			EnrollmentProperties = string.Empty;
		}
	}
}
