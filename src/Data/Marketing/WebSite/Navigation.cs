/*
 * Represents a menu entry in a site's navigation tree: a parent link, child entries, menu text, a
 * link or a Page, a status and who last modified it. Clone makes a deep copy of the Page but
 * shares the parent and children. AreValuesEqual compares two entries field by field and treats
 * the parent only by identity, through AreReferencesEqual.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing.WebSite
{
	[Serializable()]
	public class Navigation : IIdentifiable, ICloneable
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

		Navigation parent = null;
		public Navigation Parent
		{
			get { return parent; }
			set { parent = value; }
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

		string menuText = String.Empty;
		public string MenuText
		{
			get { return menuText; }
			set { menuText = value; }
		}

		NavigationType navigationType = NavigationType.None;
		public NavigationType NavigationType
		{
			get { return navigationType; }
			set { navigationType = value; }
		}

		string link = String.Empty;
		public string Link
		{
			get { return link; }
			set { link = value; }
		}

		Page page = null;
		public Page Page
		{
			get { return page; }
			set { page = value; }
		}

		int navigationOrder = 0;
		public int NavigationOrder
		{
			get { return navigationOrder; }
			set { navigationOrder = value; }
		}

		StatusType status = StatusType.Active;
		public StatusType Status
		{
			get { return status; }
			set { status = value; }
		}

		Guid modifiedByPersonId;
		public Guid ModifiedByPersonId
		{
			get { return modifiedByPersonId; }
			set { modifiedByPersonId = value; }
		}
		/// <summary>
		/// Write-only: keeps just the given person's LogicalId in ModifiedByPersonId.
		/// </summary>
		public PersonnelT ModifiedBy
		{ set { ModifiedByPersonId = value.LogicalId; } }

		DateTime modifiedDate;
		public DateTime ModifiedDate
		{
			get { return modifiedDate; }
			set { modifiedDate = value; }
		}

		/// <summary>
		/// Has no initializer, so Children is null until a caller sets it.
		/// </summary>
		List<Navigation> children;
		public List<Navigation> Children
		{
			get { return children; }
			set { children = value; }
		}

		#endregion properties

		#region methods

		public object Clone()
		{
			Navigation newObj = new Navigation();
			newObj.CopyFrom(this);
			return newObj;
		}

		/// <summary>
		/// Id and LogicalId are not copied, so the clone keeps Guid.Empty for both, and
		/// ModifiedDate is left at its default. The parent and the children list are shared with
		/// the source, while Page is cloned, so edits to the copy's page leave the source's page
		/// alone.
		/// </summary>
		void CopyFrom(Navigation from)
		{
			companyLogicalId = from.companyLogicalId;
			parent = from.parent;
			contentArea = from.contentArea;
			tag = from.tag;
			menuText = from.menuText;
			navigationType = from.navigationType;
			link = from.link;
			if (from.page != null)
			{
				page = (Page)from.page.Clone();
			}
			navigationOrder = from.navigationOrder;
			status = from.status;
			modifiedByPersonId = from.modifiedByPersonId;
			children = from.children;
		}

		/// <summary>
		/// Two nulls are equal and one null is not. Parent is compared through AreReferencesEqual
		/// by Id only, so the check does not walk up the tree; Id, ModifiedDate and Children take
		/// no part. Because LogicalId is compared, a fresh clone is unequal to a source whose
		/// LogicalId is set.
		/// </summary>
		public static bool AreValuesEqual(Navigation a, Navigation b)
		{
			if (a == null && b == null) { return true; }
			if (a == null || b == null) { return false; }
			bool isEqual =
				a.LogicalId == b.LogicalId
				&& a.CompanyLogicalId == b.CompanyLogicalId
				&& AreReferencesEqual(a.Parent, b.Parent)
				&& a.ContentArea == b.ContentArea
				&& a.Tag == b.Tag
				&& a.MenuText == b.MenuText
				&& a.NavigationType == b.NavigationType
				&& a.Link == b.Link
				&& ALTENOR.Data.Marketing.WebSite.Page.AreValuesEqual(a.Page, b.Page)
				&& a.NavigationOrder == b.NavigationOrder
				&& a.Status == b.Status
				&& a.ModifiedByPersonId == b.ModifiedByPersonId;
			return isEqual;
		}

		/// <summary>
		/// Compares identity only: the result is true when both are null or when both have the same
		/// Id.
		/// </summary>
		public static bool AreReferencesEqual(Navigation a, Navigation b)
		{
			if (a == null && b == null) { return true; }
			if (a == null || b == null) { return false; }
			bool isEqual = a.Id == b.Id;
			return isEqual;
		}

		public override string ToString()
		{ return String.Format("{0} id = {1}, menuText = {2}", GetType().Name, id, menuText); }

		#endregion methods
	}

}
