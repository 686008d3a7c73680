/*
 * Labels the offered insulation thicknesses, which are stored in metres (0.0762 is 3 × 0.0254).
 * Thicknesses are compared with a tolerance of 1e-05 rather than exact double equality.
 */
using System;

using ALTENOR.Data;

namespace ALTENOR.Presentation
{
    public class InsulationThicknessName : NamedObject<double>
    {
        public InsulationThicknessName(double thickness, string name)
            : base(thickness, name)
        { }

        /// <summary>
        /// Each call returns a new array, so a caller can change it without affecting All.
        /// </summary>
        public static InsulationThicknessName[] CreateAll()
        {
            return new InsulationThicknessName[] {
            new InsulationThicknessName(0d, "None"),
            new InsulationThicknessName(0.0762, "Three inch"),
            new InsulationThicknessName(0.1016, "Four inch"),
            new InsulationThicknessName(0.1524, "Six inch"),
        };
        }

        public static readonly InsulationThicknessName[] All = CreateAll();

        public override bool Equals(object obj)
        {
            // A bare double is compared against the wrapped thickness, so a computed 0.07620001
            // still equals the "Three inch" entry.
            if (obj is double)
            {
                double v = (double)obj;
                return WW.Math.MathUtil.AreApproxEqual(this.Value, v, 1e-05);
            }
            else
            {
                InsulationThicknessName other = obj as InsulationThicknessName;
                if (other == null)
                {
                    return false;
                }
                return WW.Math.MathUtil.AreApproxEqual(this.Value, other.Value, 1e-05);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Overrides the base comparison so that IEquatable callers get the same tolerance as
        /// Equals(object).
        /// </summary>
        public override bool Equals(NamedObject<double> other)
        {
            if (other == null)
            {
                return false;
            }
            return WW.Math.MathUtil.AreApproxEqual(this.Value, other.Value, 1e-05);
        }
    }
}
