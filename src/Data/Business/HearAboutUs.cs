/*
 * Referral sources with display text. None is zero, and Other sits apart at 255, above the tens
 * used by the rest.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum HearAboutUs
    {
        None = 0,
        [Description("Search engine or web site")] Internet = 10,
        [Description("Postcard or letter")] Mailing = 20,
        [Description("Newspaper or magazine")] Print = 30,
        [Description("A friend")] Acquaintance = 40,
        Other = 255
    }
}
