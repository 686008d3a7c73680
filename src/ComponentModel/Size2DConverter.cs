using ALTENOR.Data;
using WW.Math;

namespace ALTENOR.ComponentModel
{
	/// <summary>
	/// Shows a <see cref="Size2D"/> as "x; y" in the target length unit.
	/// </summary>
	public class Size2DConverter : UnitComponentsConverter
	{
		public Size2DConverter(UnitConverter unitConverter)
			: base(unitConverter)
		{
		}

		protected override int ComponentCount
		{
			get { return 2; }
		}

		protected override double[] GetComponents(object value)
		{
			Size2D size = (Size2D)value;
			return new[] { size.X, size.Y };
		}

		protected override object CreateValue(double[] components)
		{
			return new Size2D(components[0], components[1]);
		}
	}
}
