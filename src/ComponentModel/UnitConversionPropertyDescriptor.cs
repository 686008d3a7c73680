/*
 * Wraps another property descriptor so its values pass through a UnitConverter. Reads convert to
 * the target unit, writes convert back, and null goes through unchanged in both directions.
 */
using ALTENOR.Data;

namespace ALTENOR.ComponentModel
{
    public class UnitConversionPropertyDescriptor : PropertyDescriptorEx
    {
        private UnitConverter unitConverter;

        public UnitConversionPropertyDescriptor(System.ComponentModel.PropertyDescriptor basePropertyDescriptor, UnitConverter unitConverter)
            : base(basePropertyDescriptor)
        {
            this.unitConverter = unitConverter;
        }

        public override object GetValue(object component)
        {
            object result = Base.GetValue(component);
            if (result == null)
                return result;

            // The boxed value must be a double or the unboxing cast throws. The result is rounded
            // to 6 decimals, so 1.23456789 reads as 1.234568.
            return System.Math.Round(unitConverter.ToTargetUnit((double)result), 6);
        }

        public override void SetValue(object component, object value)
        {
            if (value == null) {
                Base.SetValue(component, value);
            } else {
                // Written values are not rounded, so a read right after a write can differ in the
                // last decimals.
                Base.SetValue(component, unitConverter.FromTargetUnit((double)value));
            }
        }
    }
}
