namespace ALTENOR.Data
{
	/// <summary>
	/// Imperial units expressed in the model's units (metres, kilograms). The model takes a pound as
	/// 1/2.2 kg.
	/// </summary>
	public static class UnitConstants
	{
		public const double Feet = 0.3048;

		public const double Inches = 0.0254;

		/// <summary>
		/// A pound per square foot in kg/m² (about 4.892687).
		/// </summary>
		public const double Psf = 1 / (2.2 * Feet * Feet);
	}
}
