/*
 * Building enclosure choices, each with Description text. Values step by ten, so FullySheeted (0)
 * is the default value.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum BuildingType
    {
        [Description("Fully sheeted")]FullySheeted = 0,
        /// <summary>
        /// The roof-only choices split on whether the building stays open or is enclosed.
        /// </summary>
        [Description("Roof only to remain open")]RoofOnlyToRemainOpen = 10,
        [Description("Roof only to be enclosed")]RoofOnlyToBeEnclosed = 20,
        [Description("Partially sheeted to remain open")]PartiallySheetedToRemainOpen = 30,
        [Description("Partially sheeted to be enclosed")]PartiallySheetedToBeEnclosed = 40
    }
}
