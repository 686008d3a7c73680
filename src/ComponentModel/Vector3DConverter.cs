using ALTENOR.Data;
using WW.Math;

namespace ALTENOR.ComponentModel
{
	/// <summary>
	/// Shows a <see cref="Vector3D"/> as "x; y; z" in the target length unit.
	/// </summary>
	public class Vector3DConverter : UnitComponentsConverter
	{
		public Vector3DConverter(UnitConverter unitConverter)
			: base(unitConverter)
		{
		}

		protected override int ComponentCount
		{
			get { return 3; }
		}

		protected override double[] GetComponents(object value)
		{
			Vector3D vector = (Vector3D)value;
			return new[] { vector.X, vector.Y, vector.Z };
		}

		protected override object CreateValue(double[] components)
		{
			return new Vector3D(components[0], components[1], components[2]);
		}
	}
}
