/*
 * Audience of a drawing share, Internal 1 or Customer 2; 0 matches no member.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DrawingShareAudience
    {
        [Description("Internal")] Internal = 1,
        [Description("Customer")] Customer = 2,
    }
}
