namespace ALTENOR.Data
{
	/// <summary>
	/// Imperial units expressed in the model's units (metres, kilograms). The model takes a pound as
	/// 1/2.2 kg.
	/// </summary>
	public static class UnitConstants
	{
		public const double Feet = UnitConverter.FeetToMeter;

		public const double Inches = UnitConverter.InchToMeter;

		/// <summary>
		/// A pound per square foot in kg/m² (about 4.892687).
		/// </summary>
		public const double Psf = 1 / (2.2 * Feet * Feet);
	}
}
