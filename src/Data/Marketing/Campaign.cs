/*
 * Holds one dealer's marketing campaign record: identifiers, creation time, description, campaign
 * type, key and the time of its last send. All members are plain get/set properties with no
 * validation, and ToString gives a one-line summary.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing
{
	[Serializable()]
	public class Campaign : IIdentifiable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Defaults to the UTC time of construction, so a caller rebuilding an existing record has
		/// to set CreateDate explicitly or it gets the current time.
		/// </summary>
		DateTime createDate = DateTime.UtcNow;
		public DateTime CreateDate
		{
			get { return createDate; }
			set { createDate = value; }
		}

		Guid dealerId;
		public Guid DealerId
		{
			get { return dealerId; }
			set { dealerId = value; }
		}

		string description = String.Empty;
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		DateTime? lastSendDate = null;
		public DateTime? LastSendDate
		{
			get { return lastSendDate; }
			set { lastSendDate = value; }
		}

		CampaignType campaignType = CampaignType.None;
		public CampaignType CampaignType
		{
			get { return campaignType; }
			set { campaignType = value; }
		}

		String key = String.Empty;
		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		#endregion properties
		public override string ToString()
		{ return String.Format("{0} id = {1}, description = {2}", GetType().Name, id, description); }
}
}
