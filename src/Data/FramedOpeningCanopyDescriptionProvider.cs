using System;
using System.Globalization;

namespace ALTENOR.Data
{
	/// <summary>
	/// Describes a canopy by its position over a framed opening within a bay. The strings are fixed
	/// English text.
	/// </summary>
	public class FramedOpeningCanopyDescriptionProvider : IDescriptionProvider
	{
		private Bay bay;
		private FramedOpening framedOpening;
		private Canopy canopy;

		public FramedOpeningCanopyDescriptionProvider(
			Bay bay, FramedOpening framedOpening, Canopy canopy)
		{
			this.bay = bay;
			this.framedOpening = framedOpening;
			this.canopy = canopy;
		}

		#region IDescriptionProvider Implementation

		/// <summary>
		/// Gets a localized description of the type of the object, for example "Framed Opening"
		/// or "Front Wall".
		/// </summary>
		/// <returns>The localized type description of the object.</returns>
		public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			return "canopy";
		}

		/// <summary>
		/// Gets a localized description of the location where the object can be found, for example
		/// "Framed Opening 3 in Bay 2" or "Right Wall".
		/// </summary>
		/// <returns>The localized description of the location of the object.</returns>
		public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			// The index is one-based. An opening that is not in the bay's list yields 0.
			return "canopy over framed opening " +
				   (this.bay.FramedOpenings.IndexOf(this.framedOpening) + 1).
					   ToString(cultureInfo) + " in " +
				   this.bay.GetPathDescription(cultureInfo, unitConverterProvider);
		}

		#endregion
	}
}
