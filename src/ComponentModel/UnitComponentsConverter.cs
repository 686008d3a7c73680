/*
 * Converts values made of several lengths to and from display text. Derived classes supply the
 * component count and how to split a value into doubles and rebuild it. ConvertTo turns each
 * component into the target unit, rounds it, and joins the parts with the culture's list separator
 * plus a space. ConvertFrom splits, checks the count, parses each part and turns it back into
 * model units before CreateValue rebuilds the value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using ALTENOR.Data;

namespace ALTENOR.ComponentModel
{
	/// <summary>
	/// Shows a value made of lengths (a point, vector or size) as its components in the target
	/// unit, separated by the culture's list separator, and reads such text back into model units.
	/// </summary>
	public abstract class UnitComponentsConverter : TypeConverter
	{
		/// <summary>
		/// Used both ways: ToTargetUnit when showing a value, FromTargetUnit when reading text
		/// back.
		/// </summary>
		private UnitConverter unitConverter;

		protected UnitComponentsConverter(UnitConverter unitConverter)
		{
			this.unitConverter = unitConverter;
		}

		protected abstract int ComponentCount { get; }

		/// <summary>
		/// Must return ComponentCount values in the same order that CreateValue reads them.
		/// </summary>
		protected abstract double[] GetComponents(object value);

		protected abstract object CreateValue(double[] components);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);

			culture = culture ?? CultureInfo.CurrentCulture;
			// StringSplitOptions.None keeps empty parts, so "1,,2" counts as three parts and the
			// empty one fails in double.Parse.
			string[] parts = text.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None);
			if (parts.Length != ComponentCount)
				throw new FormatException("Expected " + ComponentCount + " values separated by '" + culture.TextInfo.ListSeparator + "'.");
			double[] components = new double[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				components[i] = unitConverter.FromTargetUnit(double.Parse(parts[i].Trim(), NumberStyles.Float, culture));
			return CreateValue(components);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Null values and non-string targets go to the base TypeConverter.
			if (destinationType != typeof(string) || value == null)
				return base.ConvertTo(context, culture, value, destinationType);

			culture = culture ?? CultureInfo.CurrentCulture;
			double[] components = GetComponents(value);
			string[] parts = new string[components.Length];
			// Rounded to 6 decimals like UnitConversionPropertyDescriptor, so conversion noise does
			// not show.
			for (int i = 0; i < components.Length; i++)
				parts[i] = Math.Round(unitConverter.ToTargetUnit(components[i]), 6).ToString(culture);
			return string.Join(culture.TextInfo.ListSeparator + " ", parts);
		}
	}
}
