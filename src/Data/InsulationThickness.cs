namespace ALTENOR.Data
{
	/// <summary>
	/// The standard insulation thicknesses in metres: 3, 4 and 6 in. Zero means no insulation and
	/// is not listed.
	/// </summary>
	public static class InsulationThickness
	{
		public static readonly double[] All = { 0.0762, 0.1016, 0.1524 };
	}
}
