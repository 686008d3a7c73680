/*
 * Lists drip campaign enrollment states, explicitly numbered zero through three.
 */
namespace ALTENOR.Data.Email
{
    public enum EmailDripCampaignEnrollmentStatus
    {
        Active = 0,
        Completed = 1,
        Canceled = 2,
        Paused = 3
    }
}
