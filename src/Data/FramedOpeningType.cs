/*
 * Byte-backed framed opening choices with display text; FactoryLocate is zero, so an unset value
 * reads as factory locate.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum FramedOpeningType : byte
    {
        [Description("Factory locate")]FactoryLocate = 0,
        [Description("Field locate")]FieldLocate = 10,
        [Description("Sheeted for future use")]SheetedForFutureUse = 20,
        [Description("Include sheeting (but no girts)")]IncludeSheeting = 30
    }
}
