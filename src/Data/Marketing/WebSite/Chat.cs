/*
 * Holds chat settings for a site: server, sales and support strings plus an id and a version id.
 * Clone builds a new Chat and copies all five fields through CopyFrom.
 */
using System;
using System.Web;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing.WebSite
{
	[Serializable()]
	public class Chat : IIdentifiable, ICloneable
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

		string server = null;
		public string Server
		{
			get { return server; }
			set { server = value; }
		}

		string sales = null;
		public string Sales
		{
			get { return sales; }
			set { sales = value; }
		}

		string support = null;
		public string Support
		{
			get { return support; }
			set { support = value; }
		}

		#endregion properties

		public object Clone()
		{
			Chat newObj = new Chat();
			newObj.CopyFrom(this);
			return newObj;
		}

		/// <summary>
		/// Private, so copying goes only through Clone; any new field must be added here too or
		/// clones will drop it.
		/// </summary>
		void CopyFrom(Chat from)
		{
			id = from.id;
			versionId = from.versionId;
			server = from.server;
			sales = from.sales;
			support = from.support;
		}

		public override string ToString()
		{ return String.Format("{0} id = {1}, server = {2}", GetType().Name, id, server); }
	}

}
