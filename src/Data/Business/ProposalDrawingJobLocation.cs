/*
 * Proposal drawing locations with short code Descriptions, stepping by ten from None at zero.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum ProposalDrawingJobLocation
    {
        [Description("")]None = 0,
        [Description("FSW")]FSW = 10,
        [Description("LEW")]LEW = 20,
        [Description("BSW")]BSW = 30,
        [Description("REW")]REW = 40
    }
}
