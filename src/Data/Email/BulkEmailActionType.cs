/*
 * Enumerates bulk email action kinds with explicit codes spaced ten apart.
 */
namespace ALTENOR.Data.Email
{
	public enum BulkEmailActionType
	{
		Open = 10,
		Click = 20,
		Unsubscribe = 30,
		Inactive = 40
	}
}
