/*
 * Produces the text "minimum eave height of" plus the fixed distance 2.4384, rendered through the
 * supplied distance unit converter.
 */
using System.Globalization;

namespace ALTENOR.Data
{
  public class MinLowEaveHeightDescriptionProvider : IDescriptionProvider
  {
    public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
    {
      // Identical to GetPathDescription; either call gives one string.
      return "minimum eave height of " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(2.4384);
    }

    public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
    {
      return "minimum eave height of " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(2.4384);
    }
  }
}
