/*
 * Status values 1 to 3 for a job prep Rfi: Open, Answered and Withdrawn, with description-based
 * conversion.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof (EnumDescriptionTypeConverter))]
    public enum JobPrepRfiStatus
    {
        [Description("Open")] Open = 1,
        [Description("Answered")] Answered = 2,
        [Description("Withdrawn")] Withdrawn = 3,
    }
}
