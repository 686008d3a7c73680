using System;
using System.Globalization;

namespace ALTENOR.Data
{
	/// <summary>
	/// Describes a framed opening by its one-based position within its bay.
	/// </summary>
	public class FramedOpeningDescriptionProvider : IDescriptionProvider
	{
		private Bay bay;
		private FramedOpening framedOpening;

		public FramedOpeningDescriptionProvider(Bay bay, FramedOpening framedOpening)
		{
			this.bay = bay;
			this.framedOpening = framedOpening;
		}

		#region IDescriptionProvider Implementation

		/// <summary>
		/// Gets a localized description of the type of the object, for example "Framed Opening"
		/// or "Front Wall".
		/// </summary>
		/// <returns>The localized type description of the object.</returns>
		public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			return "framed opening";
		}

		/// <summary>
		/// Gets a localized description of the location where the object can be found, for example
		/// "Framed Opening 3 in Bay 2" or "Right Wall".
		/// </summary>
		/// <returns>The localized description of the location of the object.</returns>
		public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			// The number is formatted with the current culture, not with cultureInfo.
			return "framed opening " +
				   (this.bay.FramedOpenings.IndexOf(this.framedOpening) + 1).ToString() + " in " +
				   this.bay.GetPathDescription(cultureInfo, unitConverterProvider);
		}

		#endregion
	}
}
