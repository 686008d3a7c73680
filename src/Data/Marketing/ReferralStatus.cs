/*
 * Serializable referral states coded in tens, with None as the zero default.
 */
using System;

namespace ALTENOR.Data.Marketing
{
	[Serializable]
	public enum ReferralStatus
	{
		None = 0,
		New = 10,
		Active = 20,
		Inactive = 30
	}
}
