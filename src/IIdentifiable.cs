/*
 * Declares a Guid Id that implementers expose for reading and writing.
 */
using System;

namespace ALTENOR
{
	public interface IIdentifiable
	{
		Guid  Id { get; set; }
	}
}
