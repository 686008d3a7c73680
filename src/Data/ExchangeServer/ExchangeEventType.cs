/*
 * Exchange event kinds with implicit values zero to five in declaration order, so reordering
 * members renumbers them.
 */
using System;

namespace ALTENOR.Data.ExchangeServer
{
	[Serializable]
	public enum ExchangeEventType
	{
		CopiedEvent,
		CreatedEvent,
		DeletedEvent,
		ModifiedEvent,
		MovedEvent,
		NewMailEvent
	}
}
