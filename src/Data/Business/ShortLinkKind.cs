/*
 * Short link targets: a quote (1) or a drawing share (2), with description-based conversion.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof (EnumDescriptionTypeConverter))]
    public enum ShortLinkKind
    {
        [Description("Quote")]Quote = 1,
        [Description("Drawing Share")]DrawingShare = 2,
    }
}
