/*
 * Foundation kinds numbered 1 to 4, converted through EnumDescriptionTypeConverter; 0 matches no
 * member.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum FoundationType
    {
        [Description("Full slab")] FullSlab = 1,
        [Description("Stem wall")] StemWall = 2,
        [Description("Footings")] Footings = 3,
        /// <summary>
        /// The Description abbreviates "with" as "w/".
        /// </summary>
        [Description("Footings w/ perimeter beam")] FootingsWithPerimeterBeam = 4,
    }
}
