/*
 * Adapts a bay's canopy to IDescriptionProvider. It reports a fixed type word and builds its path
 * text by prefixing the owning bay's own path description.
 */
namespace ALTENOR.Data
{
    public class BayCanopyDescriptionProvider : IDescriptionProvider
    {
        public BayCanopyDescriptionProvider(Bay bay, Canopy canopy)
        {
            this.bay = bay;
            this.canopy = canopy;
        }

        public string GetTypeDescription(System.Globalization.CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
        {
            // Returns the same English word for every culture and unit converter; neither argument
            // is read.
            return "canopy";
        }

        public string GetPathDescription(System.Globalization.CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
        {
            // Delegates to the bay with the same culture and converter, so the result follows the
            // bay's wording, for example "canopy in " plus whatever the bay returns.
            return "canopy in " + bay.GetPathDescription(cultureInfo, unitConverterProvider);
        }

        Bay bay;
        Canopy canopy;
    }
}
