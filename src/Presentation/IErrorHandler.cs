/*
 * Error handling contract that takes an exception and optional context text, which defaults to
 * null.
 */
using System;

namespace ALTENOR.Presentation
{
	public interface IErrorHandler
	{
		void HandleError(Exception exception, string context = null);
	}
}
