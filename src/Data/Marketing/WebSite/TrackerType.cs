/*
 * Web tracker kinds coded in tens, with None as the zero default.
 */
namespace ALTENOR.Data.Marketing.WebSite
{
	public enum TrackerType
	{
		None = 0,
		Google = 10,
		Quantcast = 20
	}
}
