/*
 * Builds a label for a rule: "minimum eave height of" followed by a fixed distance, formatted by
 * the caller's distance unit converter.
 */
using System.Globalization;

namespace ALTENOR.Data
{
  public class MinEaveHeightDescriptionProvider : IDescriptionProvider
  {
    public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
    {
      // Same constant as GetPathDescription, so both texts always match.
      return "minimum eave height of " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(2.7432000000000003);
    }

    public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
    {
      return "minimum eave height of " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(2.7432000000000003);
    }
  }
}
