/*
 * Tracking activity kinds, just None at zero and Key at ten.
 */
namespace ALTENOR.Data.Marketing
{
	public enum TrackingActivityType
	{
		None = 0,
		Key = 10
	}
}
