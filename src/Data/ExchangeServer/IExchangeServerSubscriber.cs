/*
 * Describes an identifiable object that carries a settable Exchange server subscription.
 */
namespace ALTENOR.Data.ExchangeServer
{
	public interface IExchangeServerSubscriber : IIdentifiable
	{
		ExchangeServerSubscription ExchangeServerSubscription
		{
			get;
			set;
		}
	}
}
