/*
 * Navigation kinds coded in tens, each with a readable Description attribute label.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Marketing.WebSite
{
	public enum NavigationType
	{
		[Description("Nothing")]
		None = 0,
		[Description("Static Url")]
		Link = 10,
		[Description("Dynamic Content")]
		Page = 20
	}
}
