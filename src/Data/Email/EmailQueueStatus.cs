/*
 * Queue states with gapped codes; the highest, Error at 255, still fits in one byte.
 */
namespace ALTENOR.Data.Email
{
	public enum EmailQueueStatus
	{
		Pending = 0,
		Processing = 100,
		Processed = 200,
		Canceled = 201,
		Error = 255
	}
}
