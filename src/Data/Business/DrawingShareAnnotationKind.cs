/*
 * Annotation shapes for shared drawings, numbered 1 to 6, with TypeDescriptor conversion through
 * EnumDescriptionTypeConverter; the value 0 matches no member.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DrawingShareAnnotationKind
    {
        [Description("Pin")] Pin = 1,
        [Description("Callout")] Callout = 2,
        [Description("Rectangle")] Rectangle = 3,
        [Description("Cloud")] Cloud = 4,
        [Description("Freehand")] Freehand = 5,
        [Description("Text")] Text = 6,
    }
}
