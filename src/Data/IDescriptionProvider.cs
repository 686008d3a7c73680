/*
 * Supplies type and path description strings for a given culture and unit converter provider.
 */
using System.Globalization;

namespace ALTENOR.Data
{
    public interface IDescriptionProvider
    {
        string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider);

        string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider);
    }
}
