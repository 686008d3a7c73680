/*
 * Lists three email queue kinds coded 10, 20 and 30, so zero names no member.
 */
namespace ALTENOR.Data.Email
{
	public enum EmailQueueType
	{
		Email = 10,
		BulkEmail = 20,
		EmailSeries = 30
	}
}
