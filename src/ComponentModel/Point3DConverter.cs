using ALTENOR.Data;
using WW.Math;

namespace ALTENOR.ComponentModel
{
	/// <summary>
	/// Shows a <see cref="Point3D"/> as "x; y; z" in the target length unit.
	/// </summary>
	public class Point3DConverter : UnitComponentsConverter
	{
		public Point3DConverter(UnitConverter unitConverter)
			: base(unitConverter)
		{
		}

		protected override int ComponentCount
		{
			get { return 3; }
		}

		protected override double[] GetComponents(object value)
		{
			Point3D point = (Point3D)value;
			return new[] { point.X, point.Y, point.Z };
		}

		protected override object CreateValue(double[] components)
		{
			return new Point3D(components[0], components[1], components[2]);
		}
	}
}
