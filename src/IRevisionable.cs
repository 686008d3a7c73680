/*
 * Adds to IIdentifiable a read-only state, which can optionally be set on children, and the
 * creation of new revisions.
 */
using System;

namespace ALTENOR
{
	public interface IRevisionable : IIdentifiable
	{
		Boolean IsReadOnly { get; }

		Boolean SetIsReadOnly(Boolean isReadOnly, Boolean applyToChildren);

		IRevisionable CreateNewRevision();
	}
}
