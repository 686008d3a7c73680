/*
 * Builds one-line text summaries of a building's dimensions for display. Each overload that takes
 * a Building wraps it in a BuildingSummary and delegates to the overload that does the formatting.
 * All lengths go through the provider's distance unit converter, so the text follows that
 * converter's target unit. The long form adds the frame profile description and a roof pitch,
 * while the short form joins width, length and height with "x" and no unit abbreviations. A
 * separate helper builds a building-count suffix for listings.
 */
using ALTENOR.Query;
using ALTENOR.Data;

namespace ALTENOR.Presentation
{
    public static class BuildingUtil
    {
        public static string GetBuildingSummary(
            Building building,
            IUnitConverterProvider unitConverterProvider
            )
        {
            BuildingSummary buildingSummary = new BuildingSummary(building);
            return GetBuildingSummary(buildingSummary, unitConverterProvider);
        }

        public static string GetBuildingSummary(
            BuildingSummary buildingSummary,
            IUnitConverterProvider unitConverterProvider
            )
        {
            string result = StringUtil.GetEnumDescription(buildingSummary.FrameProfile) + ", ";

            UnitConverter unitConverter = unitConverterProvider.DistanceUnitConverter;
            string heightPortion;
            // Asymmetrical frames show both eave heights as back/front. Every other profile,
            // single slope included, shows only the front eave height.
            if (buildingSummary.FrameProfile == FrameProfile.Asymmetrical)
            {
                heightPortion = unitConverter.ToTargetUnitShortString(buildingSummary.BackEaveHeight) +
                    "/" + unitConverter.ToTargetUnitShortString(buildingSummary.FrontEaveHeight);
            }
            else if (Building.IsSingleSlope(buildingSummary.FrameProfile))
            {
                heightPortion = unitConverter.ToTargetUnitShortString(buildingSummary.FrontEaveHeight);
            }
            else
            {
                heightPortion = unitConverter.ToTargetUnitShortString(buildingSummary.FrontEaveHeight);
            }
            // Pitch is given as rise per 12 of run: a back roof slope of 0.25 gives 12 * 0.25 = 3
            // and the text "3 : 12". At most one decimal is kept.
            var pitchPortion = (12d * buildingSummary.BackRoofSlope).ToString("0.#") + " : 12";

            // The result reads as "<profile>, <width> x <length> x <height> - <pitch>".
            result += unitConverter.ToTargetUnitShortString(buildingSummary.Width)
                + " x " + unitConverter.ToTargetUnitShortString(buildingSummary.Length)
                + " x " + heightPortion + " - " + pitchPortion
                ;

            return result;
        }

        public static string GetBuildingSummaryShort(
            Building building,
            IUnitConverterProvider unitConverterProvider
            )
        {
            var buildingSummary = new BuildingSummary(building);
            return GetBuildingSummaryShort(buildingSummary, unitConverterProvider);
        }

        public static string GetBuildingSummaryShort(
            BuildingSummary buildingSummary,
            IUnitConverterProvider unitConverterProvider
            )
        {
            string result = string.Empty;
            UnitConverter unitConverter = unitConverterProvider.DistanceUnitConverter;
            string heightPortion;
            // Uses the same height rule as the long form, but through the converter's
            // unabbreviated format.
            if (buildingSummary.FrameProfile == FrameProfile.Asymmetrical)
            {
                heightPortion = unitConverter.ToTargetUnitShortStringNoAbbr(buildingSummary.BackEaveHeight) +
                    "/" + unitConverter.ToTargetUnitShortStringNoAbbr(buildingSummary.FrontEaveHeight);
            }
            else if (Building.IsSingleSlope(buildingSummary.FrameProfile))
            {
                heightPortion = unitConverter.ToTargetUnitShortStringNoAbbr(buildingSummary.FrontEaveHeight);
            }
            else
            {
                heightPortion = unitConverter.ToTargetUnitShortStringNoAbbr(buildingSummary.FrontEaveHeight);
            }

            result = string.Format("{0}x{1}x{2}",
                unitConverter.ToTargetUnitShortStringNoAbbr(buildingSummary.Width),
                unitConverter.ToTargetUnitShortStringNoAbbr(buildingSummary.Length),
                heightPortion);

            return result;
        }

        /// <summary>
        /// Counts the buildings beyond the first. A total of 3 gives " + 2 buildings" and 2 gives "
        /// + 1 building"; a total of 1, 0 or less gives an empty string.
        /// </summary>
        public static string GetAdditionalBuildingsSuffix(int totalBuildingCount)
        {
            int otherBuildingsCount = totalBuildingCount - 1;
            if (otherBuildingsCount <= 0)
            {
                return string.Empty;
            }

            return string.Format(" + {0} building{1}", otherBuildingsCount, otherBuildingsCount == 1 ? string.Empty : "s");
        }
    }
}
