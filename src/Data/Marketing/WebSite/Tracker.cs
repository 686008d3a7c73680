/*
 * Holds one analytics tracker entry: a code string and a tracker type, plus an id and a version
 * id. HostCollection looks trackers up by type to expose the Google and Quantcast codes, and Clone
 * copies all four fields into a new Tracker.
 */
using System;
using System.Web;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing.WebSite
{
	[Serializable()]
	public class Tracker : IIdentifiable, ICloneable
	{
		#region constructors

		/// <summary>
		/// Leaves the code empty and the type as None; Clone relies on this constructor.
		/// </summary>
		public Tracker()
		{
		}

		/// <summary>
		/// Sets only the code and the type; Id and VersionId stay Guid.Empty until assigned.
		/// </summary>
		public Tracker(string trackerCode, TrackerType trackerType)
		{
			this.trackerCode = trackerCode;
			this.trackerType = trackerType;
		}

		#endregion constructors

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

		string trackerCode = string.Empty;
		public string TrackerCode
		{
			get { return trackerCode; }
			set { trackerCode = value; }
		}

		TrackerType trackerType = TrackerType.None;
		public TrackerType TrackerType
		{
			get { return trackerType; }
			set { trackerType = value; }
		}

		#endregion properties

		#region methods

		public object Clone()
		{
			Tracker newObj = new Tracker();
			newObj.CopyFrom(this);
			return newObj;
		}

		void CopyFrom(Tracker from)
		{
			id = from.id;
			versionId = from.versionId;
			trackerCode = from.trackerCode;
			trackerType = from.trackerType;
		}

		public override string ToString()
		{ return String.Format("{0} id = {1}, trackerType = {2}, code = {3}", GetType().Name, id, trackerType, trackerCode); }
	
		#endregion methods
	}

}
