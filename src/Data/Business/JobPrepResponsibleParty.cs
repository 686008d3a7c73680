/*
 * Responsible party for a job prep item, numbered 1 to 3, converted through
 * EnumDescriptionTypeConverter.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof (EnumDescriptionTypeConverter))]
    public enum JobPrepResponsibleParty
    {
        [Description("By others")] ByOthers = 1,
        [Description("By us")] ByUs = 2,
        [Description("Undetermined")] Undetermined = 3,
    }
}
