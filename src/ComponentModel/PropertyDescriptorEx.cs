using System;
using System.ComponentModel;

namespace ALTENOR.ComponentModel
{
	/// <summary>
	/// A property descriptor that passes everything on to the descriptor it wraps, except the type
	/// converter, which can be replaced. Derived classes override GetValue and SetValue to change
	/// the value on its way.
	/// </summary>
	public class PropertyDescriptorEx : PropertyDescriptor
	{
		private PropertyDescriptor basePropertyDescriptor;
		private TypeConverter typeConverter;

		public PropertyDescriptorEx(PropertyDescriptor basePropertyDescriptor)
			: base(basePropertyDescriptor)
		{
			this.basePropertyDescriptor = basePropertyDescriptor;
		}

		/// <summary>
		/// The wrapped descriptor.
		/// </summary>
		public PropertyDescriptor Base
		{
			get { return basePropertyDescriptor; }
		}

		/// <summary>
		/// Replaces the converter the grid uses for this property; null restores the wrapped one.
		/// </summary>
		public void SetTypeConverter(TypeConverter typeConverter)
		{
			this.typeConverter = typeConverter;
		}

		public override TypeConverter Converter
		{
			get { return typeConverter ?? basePropertyDescriptor.Converter; }
		}

		public override Type ComponentType
		{
			get { return basePropertyDescriptor.ComponentType; }
		}

		public override bool IsReadOnly
		{
			get { return basePropertyDescriptor.IsReadOnly; }
		}

		public override Type PropertyType
		{
			get { return basePropertyDescriptor.PropertyType; }
		}

		public override bool CanResetValue(object component)
		{
			return basePropertyDescriptor.CanResetValue(component);
		}

		public override object GetValue(object component)
		{
			return basePropertyDescriptor.GetValue(component);
		}

		public override void ResetValue(object component)
		{
			basePropertyDescriptor.ResetValue(component);
		}

		public override void SetValue(object component, object value)
		{
			basePropertyDescriptor.SetValue(component, value);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return basePropertyDescriptor.ShouldSerializeValue(component);
		}

		public override void AddValueChanged(object component, EventHandler handler)
		{
			basePropertyDescriptor.AddValueChanged(component, handler);
		}

		public override void RemoveValueChanged(object component, EventHandler handler)
		{
			basePropertyDescriptor.RemoveValueChanged(component, handler);
		}
	}
}
