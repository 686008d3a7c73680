/*
 * Describes one host site: its name, URL, keyword, virtual sales person, a list of trackers and
 * whether it has its own site. KeywordUrl derives a URL-safe keyword on each read, and Clone
 * produces a copy through CopyFrom.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing.WebSite
{
	[Serializable()]
	public class Host : IIdentifiable, ICloneable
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

		string hostName = string.Empty;
		public string HostName
		{
			get { return hostName; }
			set { hostName = value; }
		}

		string hostUrl = string.Empty;
		public string HostUrl
		{
			get { return hostUrl; }
			set { hostUrl = value; }
		}

		string keyword = string.Empty;
		public string Keyword
		{
			get { return keyword; }
			set { keyword = value; }
		}

		public string KeywordUrl
		{
			// Lowercases the keyword, strips spaces, then URL-encodes the result; for example "A&B
			// Homes" becomes "a%26bhomes".
			get { return HttpUtility.UrlEncode( keyword.ToLower().Replace(" ", "")); }
		}

		PersonnelT virtualSalesPerson;
		public PersonnelT VirtualSalesPerson
		{
			get { return virtualSalesPerson; }
			set { virtualSalesPerson = value; }
		}

		List<Tracker> trackers = new List<Tracker>();
		public List<Tracker> Trackers
		{
			get { return trackers; }
			set { trackers = value; }
		}


		bool hasSite = false;
		public bool HasSite
		{
			get { return hasSite; }
			set { hasSite = value; }
		}

		#endregion properties

		public object Clone()
		{
			Host newObj = new Host();
			newObj.CopyFrom(this);
			return newObj;
		}

		/// <summary>
		/// Trackers is copied by reference, so the clone and the original share one list and a
		/// tracker added to either shows in both; VirtualSalesPerson is assigned directly as well.
		/// </summary>
		void CopyFrom(Host from)
		{
			id = from.id;
			versionId = from.versionId;
			hostName = from.hostName;
			hostUrl = from.hostUrl;
			keyword = from.keyword;
			virtualSalesPerson = from.virtualSalesPerson;
			trackers = from.trackers;
			hasSite = from.hasSite;
		}

		public override string ToString()
		{ return String.Format("{0} id = {1}, hostName = {2}, url = {3}, keyword = {4}", GetType().Name, id, hostName, hostUrl, keyword); }
	}

}
