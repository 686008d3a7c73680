/*
 * Holds one content page of a site: name, header, body text, left and right side bars, meta
 * keywords and description, content area, status and modification data. Clone copies the content
 * into a new Page with Guid.Empty identifiers. AreValuesEqual compares the content field by field,
 * and AreReferencesEqual compares only Id. Navigation uses both methods for its Page member.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing.WebSite
{
	[Serializable()]
	public class Page : IIdentifiable, ICloneable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		Guid logicalId = Guid.Empty;
		public Guid LogicalId
		{
			get { return logicalId; }
			set { logicalId = value; }
		}

		Guid companyLogicalId = Guid.Empty;
		public Guid CompanyLogicalId
		{
			get { return companyLogicalId; }
			set { companyLogicalId = value; }
		}

		/// <summary>
		/// Defaults to the UTC time of construction.
		/// </summary>
		DateTime createDate = DateTime.UtcNow;
		public DateTime CreateDate
		{
			get { return createDate; }
			set { createDate = value; }
		}

		ContentAreaType contentArea = ContentAreaType.Page;
		public ContentAreaType ContentArea
		{
			get { return contentArea; }
			set { contentArea = value; }
		}

		string tag = String.Empty;
		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		string pageName = String.Empty;
		public string PageName
		{
			get { return pageName; }
			set { pageName = value; }
		}

		string pageHeader = String.Empty;
		public string PageHeader
		{
			get { return pageHeader; }
			set { pageHeader = value; }
		}

		string pageText = String.Empty;
		public string PageText
		{
			get { return pageText; }
			set { pageText = value; }
		}

		StatusType status = StatusType.Active;
		public StatusType Status
		{
			get { return status; }
			set { status = value; }
		}

		string sideBarLeft = String.Empty;
		public string SideBarLeft
		{
			get { return sideBarLeft; }
			set { sideBarLeft = value; }
		}

		string sideBarRight = String.Empty;
		public string SideBarRight
		{
			get { return sideBarRight; }
			set { sideBarRight = value; }
		}

		string metaDataKeywords = String.Empty;
		public string MetaDataKeywords
		{
			get { return metaDataKeywords; }
			set { metaDataKeywords = value; }
		}

		string metaDataDescription = String.Empty;
		public string MetaDataDescription
		{
			get { return metaDataDescription; }
			set { metaDataDescription = value; }
		}

		Guid modifiedByPersonId;
		public Guid ModifiedByPersonId
		{
			get { return modifiedByPersonId; }
			set { modifiedByPersonId = value; }
		}
		/// <summary>
		/// Write-only: keeps just the given person's LogicalId.
		/// </summary>
		public PersonnelT ModifiedBy
		{ set { ModifiedByPersonId = value.LogicalId; } }

		/// <summary>
		/// Has no initializer, so a new Page holds DateTime.MinValue here until a caller sets it.
		/// </summary>
		DateTime modifiedDate;
		public DateTime ModifiedDate
		{
			get { return modifiedDate; }
			set { modifiedDate = value; }
		}

		#endregion properties

		#region methods

		public object Clone()
		{
			Page newObj = new Page();
			newObj.CopyFrom(this);
			return newObj;
		}

		/// <summary>
		/// Leaves id, logicalId and modifiedDate at their defaults, so the copy has Guid.Empty
		/// identifiers and DateTime.MinValue as its modified date, while createDate is carried over
		/// from the source.
		/// </summary>
		void CopyFrom(Page from)
		{
			companyLogicalId = from.companyLogicalId;
			createDate = from.createDate;
			contentArea = from.contentArea;
			tag = from.tag;
			pageName = from.pageName;
			pageHeader = from.pageHeader;
			pageText = from.pageText;
			status = from.status;
			sideBarLeft = from.sideBarLeft;
			sideBarRight = from.sideBarRight;
			metaDataKeywords = from.metaDataKeywords;
			metaDataDescription = from.metaDataDescription;
			modifiedByPersonId = from.modifiedByPersonId;
		}

		/// <summary>
		/// Two nulls are equal and one null is not. Id, ModifiedByPersonId and ModifiedDate are
		/// left out, so objects with different Ids but the same LogicalId and content compare
		/// equal, while a clone differs from its source whenever the source's LogicalId is set.
		/// Strings compare with ordinal ==, so "About" and "about" differ.
		/// </summary>
		public static bool AreValuesEqual(Page a, Page b)
		{
			if (a == null && b == null) { return true; }
			if (a == null || b == null) { return false; }
			bool isEqual = 
				a.LogicalId == b.LogicalId
				&& a.CompanyLogicalId == b.CompanyLogicalId
				&& a.CreateDate == b.CreateDate
				&& a.ContentArea == b.ContentArea
				&& a.Tag == b.Tag
				&& a.PageName == b.PageName
				&& a.PageHeader == b.PageHeader
				&& a.PageText == b.PageText
				&& a.Status == b.Status
				&& a.SideBarLeft == b.SideBarLeft
				&& a.SideBarRight == b.SideBarRight
				&& a.MetaDataKeywords == b.MetaDataKeywords
				&& a.MetaDataDescription == b.MetaDataDescription;
			return isEqual;
		}

		/// <summary>
		/// Identity check only: the result is true when both are null or when both share the same
		/// Id, whatever their content.
		/// </summary>
		public static bool AreReferencesEqual(Page a, Page b)
		{
			if (a == null && b == null) { return true; }
			if (a == null || b == null) { return false; }
			bool isEqual = a.Id == b.Id;
			return isEqual;
		}

		public override string ToString()
		{ return String.Format("{0} id = {1}, pageName = {2}", GetType().Name, id, pageName); }
		#endregion methods
	}

}
