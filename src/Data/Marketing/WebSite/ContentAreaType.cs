/*
 * Website content area kinds coded in tens, from None at zero to SeoPage at ninety.
 */
using ALTENOR.Query.Share;
using System;

namespace ALTENOR.Data.Marketing.WebSite
{
	public enum ContentAreaType
	{
		None = 0,
		Page = 10,
		IndividualPage = 20,
		Sidebar = 30,
		SiteText = 40,
		Blog = 50,
		News = 60,
		Event = 70,
		Random = 80,
		SeoPage = 90
	}
}
