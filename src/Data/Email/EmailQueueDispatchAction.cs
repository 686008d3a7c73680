/*
 * Lists three dispatch actions for queued email, numbered zero to two; SendEmail at zero is the
 * default.
 */
namespace ALTENOR.Data.Email
{
	public enum EmailQueueDispatchAction
	{
		SendEmail = 0,
		SendBulkEmail = 1,
		SendDripCampaignEmail = 2
	}
}
