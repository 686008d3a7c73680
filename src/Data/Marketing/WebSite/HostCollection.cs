/*
 * Groups hosts in a list that also carries its own identity, name, dates, random type, company
 * details, contact data and chat settings. The first-host properties read this[0] and so need at
 * least one host, while SiteId chooses between the first host and the company. Clone copies the
 * collection's own fields through CopyFrom.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing.WebSite
{
	[Serializable()]
	public class HostCollection : List<Host>, IIdentifiable, ICloneable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		Guid versionId = Guid.Empty;
		public Guid VersionId
		{
			get { return versionId; }
			set { versionId = value; }
		}

		string hostCollectionName = string.Empty;
		public string HostCollectionName
		{
			get { return hostCollectionName; }
			set { hostCollectionName = value; }
		}

		DateTime createDate = DateTime.UtcNow;
		public DateTime CreateDate
		{
			get { return createDate; }
			set { createDate = value; }
		}

		DateTime modifiedDate = DateTime.UtcNow;
		public DateTime ModifiedDate
		{
			get { return modifiedDate; }
			set { modifiedDate = value; }
		}

		RandomType randomType = RandomType.Building;
		public RandomType RandomType
		{
			get { return randomType; }
			set { randomType = value; }
		}

		Company company = null;
		public Company Company
		{
			get { return company; }
			set { company = value; }
		}

		string companyName = string.Empty;
		public string CompanyName
		{
			get { return companyName; }
			set { companyName = value; }
		}

		string url = string.Empty;
		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		string email = string.Empty;
		public string Email
		{
			get { return email; }
			set { email = value; }
		}

		Chat chat = null;
		public Chat Chat
		{
			get { return chat; }
			set { chat = value; }
		}

		#endregion properties

		#region first host properties

		/// <summary>
		/// Each property in this group indexes element 0 directly; on an empty collection,
		/// List&lt;T&gt; throws ArgumentOutOfRangeException.
		/// </summary>
		public string HostName
		{
			get { return this[0].HostName; }
		}

		public string HostUrl
		{
			get { return this[0].HostUrl; }
		}

		public string Keyword
		{
			get { return this[0].Keyword; }
		}

		public string KeywordUrl
		{
			get { return this[0].KeywordUrl; }
		}

		public PersonnelT VirtualSalesPerson
		{
			get { return this[0].VirtualSalesPerson; }
		}

		/// <summary>
		/// Scans the first host's trackers in order and returns the code of the first Google
		/// tracker, or null when there is none; any later Google trackers are ignored.
		/// </summary>
		public string GoogleCode
		{
			get
			{
				foreach (Tracker obj in this[0].Trackers)
				{
					if (obj.TrackerType == TrackerType.Google)
					{ return obj.TrackerCode; }
				}
				return null;
			}
		}

		/// <summary>
		/// Same search as GoogleCode, but for the Quantcast tracker type.
		/// </summary>
		public string QuantcastCode
		{
			get
			{
				foreach (Tracker obj in this[0].Trackers)
				{
					if (obj.TrackerType == TrackerType.Quantcast)
					{ return obj.TrackerCode; }
				}
				return null;
			}
		}

		#endregion first host properties

		#region site and company properties

		/// <summary>
		/// Returns the first host's Id when the collection holds a host and that host has a site;
		/// otherwise it returns Company.Id, so Company must be set whenever that path can be taken.
		/// </summary>
		public Guid SiteId
		{
			get 
			{
				if (Count >= 1 && this[0] != null && this[0].HasSite)
				{ return this[0].Id; }
				else
				{ return Company.Id; }
			}
		}

		#endregion site and company properties

		#region methods

		public object Clone()
		{
			HostCollection newObj = new HostCollection();
			newObj.CopyFrom(this);
			return newObj;
		}

		/// <summary>
		/// Copies the collection-level fields; the Chat object is assigned directly, so both
		/// collections share the same Chat.
		/// </summary>
		void CopyFrom(HostCollection from)
		{
			id = from.id;
			versionId = from.versionId;
			hostCollectionName = from.hostCollectionName;
			createDate = from.createDate;
			modifiedDate = from.modifiedDate;
			randomType = from.randomType;
			company = from.company;
			companyName = from.companyName;
			url = from.url;
			email = from.email;
			chat = from.chat;
		}

		public override string ToString()
		{ return String.Format("{0} id = {1}, hostCollectionName = {2}", this.GetType().Name, id, hostCollectionName); }

		#endregion methods
	}

}
