/*
 * Records one mailing sent for a campaign to a lead: when it was sent, when it was opened, and the
 * latest tracked activity with its type. Campaign and MailingLead hold references to the related
 * objects and start null, so the record is unlinked until both are assigned.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing
{
	[Serializable()]
	public class MailingActivity : IIdentifiable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		Campaign campaign = null;
		public Campaign Campaign
		{
			get { return campaign; }
			set { campaign = value; }
		}

		MailingLead mailingLead = null;
		public MailingLead MailingLead
		{
			get { return mailingLead; }
			set { mailingLead = value; }
		}

		DateTime sendDate = DateTime.UtcNow;
		public DateTime SendDate
		{
			get { return sendDate; }
			set { sendDate = value; }
		}

		/// <summary>
		/// OpenDate and TrackingActivityDate stay null until set, and TrackingActivityType starts
		/// at None.
		/// </summary>
		DateTime? openDate = null;
		public DateTime? OpenDate
		{
			get { return openDate; }
			set { openDate = value; }
		}

		DateTime? trackingActivityDate = null;
		public DateTime? TrackingActivityDate
		{
			get { return trackingActivityDate; }
			set { trackingActivityDate = value; }
		}

		TrackingActivityType trackingActivityType = TrackingActivityType.None;
		public TrackingActivityType TrackingActivityType
		{
			get { return trackingActivityType; }
			set { trackingActivityType = value; }
		}

		#endregion properties
		public override string ToString()
		{ return String.Format("{0} id = {1}", GetType().Name, id); }
	}

}
