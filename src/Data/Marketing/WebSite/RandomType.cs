/*
 * Random content kinds, just None at zero and Building at ten.
 */
namespace ALTENOR.Data.Marketing.WebSite
{
	public enum RandomType
	{
		None = 0,
		Building = 10
	}
}
