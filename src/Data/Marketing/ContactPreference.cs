/*
 * Contact channel preferences coded in tens, with None as the zero default.
 */
namespace ALTENOR.Data.Marketing
{
	public enum ContactPreference
	{
		None = 0,
		Phone = 10,
		Email = 20,
		Either = 30
	}
}
