/*
 * Lists drip campaign kinds numbered from one, so the default value zero names no member.
 */
namespace ALTENOR.Data.Email
{
    public enum EmailDripCampaignType    {
        Nurture = 1,
        Quoting = 2,
        NewCustomer = 3,
        Quoted = 4
    }
}
