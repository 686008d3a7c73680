/*
 * Holds a lead's tracking data: status, source, linked job, timing, marketing URLs and campaign
 * values, and free-text project details. Sync folds a newer lead into an existing one, copying a
 * value only when it differs from the unset state the field defaults give. AreValuesEqual compares
 * the tracked values but not the two ids, and matches LeadSource by its Id.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class Lead : IIdentifiable
	{
		private Guid id = Guid.Empty;
		private Guid logicalId;
		/// <summary>
		/// Starts as the single shared LeadSource.Empty instance, so every new Lead points at the
		/// same object until another source is assigned; changing properties on it instead of
		/// replacing it affects all such leads.
		/// </summary>
		private LeadSource leadSource = LeadSource.Empty;
		private LeadStatus leadStatus = LeadStatus.New;
		private Guid? primaryJobId;
		private HearAboutUs hearAboutUs = HearAboutUs.None;
		private DateTime? timeframe;
		private bool isHot;
		private string projectType = "";
		private string customerType = "";
		/// <summary>
		/// Sync treats "en" here and "Unknown" below as unset, so they never overwrite a stored
		/// value.
		/// </summary>
		private string preferredLanguage = "en";
		private string landOwnership = "Unknown";
		private string buildingType = "";
		private string entryUrl;
		private string formUrl;
		private string adClickUrl;
		private string medium;
		private string campaign;
		private string buildingSize;

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		public Guid LogicalId
		{
			get { return logicalId; }
			set { logicalId = value; }
		}

		public LeadSource LeadSource
		{
			get { return leadSource; }
			set { leadSource = value; }
		}

		public LeadStatus LeadStatus
		{
			get { return leadStatus; }
			set { leadStatus = value; }
		}

		public Guid? PrimaryJobId
		{
			get { return primaryJobId; }
			set { primaryJobId = value; }
		}

		public HearAboutUs HearAboutUs
		{
			get { return hearAboutUs; }
			set { hearAboutUs = value; }
		}

		public DateTime? Timeframe
		{
			get { return timeframe; }
			set { timeframe = value; }
		}

		public bool IsHot
		{
			get { return isHot; }
			set { isHot = value; }
		}

		/// <summary>
		/// utm_medium query string variable value.
		/// </summary>
		public string Medium
		{
			get { return medium; }
			set { medium = value; }
		}

		///<summary>
		/// The URL of the web page where the customer filled out submitted the CaptureForm entry that resulted in this Lead.
		/// </summary>
		public string EntryUrl
		{
			get { return entryUrl; }
			set { entryUrl = value; }
		}

		///<summary>
		/// The URL of the web page where was filled out the web form that resulted in this Lead.
		/// The web form might be in Iframe, and the EntryUrl will be the URL in the parent page of the Iframe.
		/// </summary>
		public string FormUrl
		{
			get { return formUrl; }
			set { formUrl = value; }
		}

		/// <summary>
		/// Ad click URL.
		/// </summary>
		public string AdClickUrl
		{
			get { return adClickUrl; }
			set { adClickUrl = value; }
		}

		/// <summary>
		/// Campaign name
		/// </summary>
		public string Campaign
		{
			get { return campaign; }
			set { campaign = value;  }
		}

		public string ProjectType
		{
			get { return projectType; }
			set { projectType = value; }
		}

		public string CustomerType
		{
			get { return customerType; }
			set { customerType = value; }
		}

		public string BuildingSize
		{
			get { return buildingSize; }
			set { buildingSize = value; }
		}

		public string PreferredLanguage
		{
			get { return preferredLanguage; }
			set { preferredLanguage = value; }
		}

		public string LandOwnership
		{
			get { return landOwnership; }
			set { landOwnership = value; }
		}

		public string BuildingType
		{
			get { return buildingType; }
			set { buildingType = value; }
		}

		public string LastBuildingDescription { get; set; }

		/// <summary>
		/// Id and LogicalId are not compared and LeadSource matches by Id, so two leads with
		/// different ids but identical details and source Id are equal.
		/// </summary>
		public static bool AreValuesEqual(Lead a, Lead b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return
				a.LeadStatus == b.LeadStatus &&
				LeadSource.AreReferencesEqual(a.LeadSource, b.LeadSource) &&
				a.PrimaryJobId == b.PrimaryJobId &&
				a.HearAboutUs == b.HearAboutUs &&
				Comparer.AreEqual(a.Timeframe, b.Timeframe) &&
				a.IsHot == b.IsHot &&
				a.LastBuildingDescription == b.LastBuildingDescription &&
				a.EntryUrl == b.EntryUrl &&
				a.FormUrl == b.FormUrl &&
				a.AdClickUrl == b.AdClickUrl &&
				a.Medium == b.Medium &&
				a.Campaign == b.Campaign &&
				a.ProjectType == b.ProjectType &&
				a.CustomerType == b.CustomerType &&
				a.BuildingSize == b.BuildingSize &&
				a.PreferredLanguage == b.PreferredLanguage &&
				a.LandOwnership == b.LandOwnership &&
				a.BuildingType == b.BuildingType;
		}

		/// <summary>
		/// Merges newLead into originalLead in place; both must be non-null. LeadSource, the URL
		/// fields, Medium, Campaign, BuildingSize and LastBuildingDescription are left as they
		/// were.
		/// </summary>
		public static void Sync(Lead originalLead, Lead newLead)
		{
			// Compared by enum order, so the status only advances: an original at a later status
			// than newLead keeps its own.
			if (originalLead.LeadStatus < newLead.LeadStatus)
				originalLead.LeadStatus = newLead.LeadStatus;

			if (newLead.PrimaryJobId.HasValue)
				originalLead.PrimaryJobId = newLead.PrimaryJobId;

			// Only a HearAboutUs whose numeric value is above zero replaces the stored one.
			if (newLead.HearAboutUs > 0)
				originalLead.HearAboutUs = newLead.HearAboutUs;

			if (newLead.Timeframe.HasValue)
				originalLead.Timeframe = newLead.Timeframe;

			// Only ever set to true here, so a later lead that is not hot never clears the flag.
			if (newLead.IsHot)
				originalLead.IsHot = true;

			// Original "fr" with new "en" stays "fr"; original "en" with new "de" becomes "de".
			if (!string.IsNullOrEmpty(newLead.PreferredLanguage) && newLead.PreferredLanguage != "en")
				originalLead.PreferredLanguage = newLead.PreferredLanguage;

			if (!string.IsNullOrEmpty(newLead.ProjectType))
				originalLead.ProjectType = newLead.ProjectType;

			if (!string.IsNullOrEmpty(newLead.CustomerType))
				originalLead.CustomerType = newLead.CustomerType;

			if (!string.IsNullOrEmpty(newLead.BuildingType))
				originalLead.BuildingType = newLead.BuildingType;

			if (!string.IsNullOrEmpty(newLead.LandOwnership) && newLead.LandOwnership != "Unknown")
				originalLead.LandOwnership = newLead.LandOwnership;
		}
	}
}
