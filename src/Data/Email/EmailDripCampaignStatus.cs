/*
 * Lists drip campaign states, explicitly numbered zero through three, with Draft as the zero
 * default.
 */
namespace ALTENOR.Data.Email
{
    public enum EmailDripCampaignStatus
    {
        Draft = 0,
        Active = 1,
        Paused = 2,
        Archived = 3
    }
}
