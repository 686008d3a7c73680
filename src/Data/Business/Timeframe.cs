using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A span of dates to filter on, such as a lead's expected purchase date.
	/// </summary>
	[Serializable]
	public class Timeframe
	{
	}
}
