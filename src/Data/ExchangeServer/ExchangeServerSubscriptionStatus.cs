/*
 * Subscription states coded 0, 10 and 255, with gaps left between them.
 */
namespace ALTENOR.Data.ExchangeServer
{
	public enum ExchangeServerSubscriptionStatus
	{
		Ok = 0,
		Retry = 10,
		Stopped = 255
	}
}
