/*
 * Marketing campaign media codes; None is zero, the default for an unset value.
 */
namespace ALTENOR.Data.Marketing
{
	public enum CampaignType
	{
		None = 0,
		Newspaper = 10,
		Magazine = 20,
		Postcard = 30,
		Letter = 40,
        Email =30
    }
}
