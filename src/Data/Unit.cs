/*
 * Maps a measurement system to its distance abbreviation, "ft" or "m"; any other value gives an
 * empty string.
 */
namespace ALTENOR.Data
{
    public static class Unit
    {
        #region Public methods

        public static string GetAbbrevation(MeasurementsSystem distanceUnit)
        {
            switch (distanceUnit)
            {
                case MeasurementsSystem.Imperial:
                    return "ft";
                case MeasurementsSystem.Metric:
                    return "m";
            }

            return string.Empty;
        }

        #endregion //Public methods
    }
}
