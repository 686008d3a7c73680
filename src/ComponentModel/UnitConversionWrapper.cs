/*
 * Presents an object's properties through a custom type descriptor so that their values are shown
 * in chosen units. The constructor derives area, volume, fourth-power length and mass-per-length
 * factors from the provider's distance and weight converters. It also builds point, vector and
 * size converters from the distance converter. Each GetProperties call fetches the wrapped
 * object's descriptors and passes them through WrapProperties, which gives each property a
 * converting descriptor or a type converter and sorts the result by PropertyIndexAttribute.
 * GetPropertyOwner hands back the wrapped object, so reads and writes reach it rather than the
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ALTENOR.Data;
using WW.ComponentModel;
using WW.Math;

namespace ALTENOR.ComponentModel
{
	/// <summary>Wrapper for types which changes the units for which properties are shown.</summary>
	public class UnitConversionWrapper : CustomTypeDescriptor
	{
		private Object wrappee;
		private Type   type;
		private IUnitConverterProvider unitConverterProvider;
		private UnitConverter areaUnitConverter;
		private UnitConverter volumeUnitConverter;
		private UnitConverter length4UnitConverter;
		private UnitConverter massPerLengthConverter;
		private Point3DConverter point3DConverter;
		private Vector3DConverter vector3DConverter;
		private Size2DConverter size2DConverter;

		public UnitConversionWrapper(Object wrappee, IUnitConverterProvider unitConverterProvider)
		{
			this.wrappee = wrappee;
			// A null wrappee throws a NullReferenceException here, and a null provider does the
			// same two lines down.
			type = wrappee.GetType();
			this.unitConverterProvider = unitConverterProvider;
			UnitConverter distanceConverter = unitConverterProvider.DistanceUnitConverter;
			double distFactor = distanceConverter.ToFactor;
			// The factors are powers of the distance factor: with a ToFactor of 2, area is 4,
			// volume 8 and length4 16.
			double areaFactor = distFactor * distFactor;
			double volumeFactor = areaFactor * distFactor;
			double length4Factor = volumeFactor * distFactor;
			areaUnitConverter = new UnitConverter(areaFactor, String.Empty);
			volumeUnitConverter = new UnitConverter(volumeFactor, String.Empty);
			length4UnitConverter = new UnitConverter(length4Factor, String.Empty);
			point3DConverter = new Point3DConverter(unitConverterProvider.DistanceUnitConverter);
			vector3DConverter = new Vector3DConverter(unitConverterProvider.DistanceUnitConverter);
			size2DConverter = new Size2DConverter(unitConverterProvider.DistanceUnitConverter);
			// Mass per length divides the weight factor by the distance factor, for example 6 / 2
			// = 3. A distance factor of zero gives an infinite or NaN factor rather than an
			// exception.
			massPerLengthConverter = new UnitConverter(unitConverterProvider.WeightUnitConverter.ToFactor / distFactor, String.Empty);
		}

		public Object Wrapee
		{
			get { return wrappee; }
		}

		/// <summary>
		/// WrapProperties reads this field on every call, so a replacement converter takes effect
		/// on the next GetProperties call.
		/// </summary>
		public UnitConverter AreaUnitConverter
		{
			get { return areaUnitConverter; }
			set { areaUnitConverter = value; }
		}

		public UnitConverter VolumeUnitConverter
		{
			get { return volumeUnitConverter; }
			set { volumeUnitConverter = value; }
		}

		public UnitConverter Length4UnitConverter
		{
			get { return length4UnitConverter; }
			set { length4UnitConverter = value; }
		}

		public UnitConverter MassPerLengthConverter
		{
			get { return massPerLengthConverter; }
			set { massPerLengthConverter = value; }
		}

		/// <summary>
		/// Returning the wrapped object lets a property grid call the descriptors' GetValue and
		/// SetValue on it instead of on this wrapper.
		/// </summary>
		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return wrappee;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection wrappeeProps = TypeDescriptor.GetProperties(wrappee);
			return WrapProperties(wrappeeProps);
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection wrappeeProps = TypeDescriptor.GetProperties(wrappee, attributes);
			return WrapProperties(wrappeeProps);
		}

		private PropertyDescriptorCollection WrapProperties(PropertyDescriptorCollection wrappeeProps)
		{
			List<PropertyDescriptor> wrappedProps = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor wrappeeProp in wrappeeProps)
			{
				// The check is an exact type match by reference, so a Nullable<Point3D> property
				// falls through to the attribute check.
				if (ReferenceEquals(wrappeeProp.PropertyType, typeof(Point3D)))
				{
					PropertyDescriptorEx pdx = new PropertyDescriptorEx(wrappeeProp);
					pdx.SetTypeConverter(point3DConverter);
					wrappedProps.Add(pdx);
				}
				else if (ReferenceEquals(wrappeeProp.PropertyType, typeof(Vector3D)))
				{
					PropertyDescriptorEx pdx = new PropertyDescriptorEx(wrappeeProp);
					pdx.SetTypeConverter(vector3DConverter);
					wrappedProps.Add(pdx);
				}
				else if (ReferenceEquals(wrappeeProp.PropertyType, typeof(Size2D)))
				{
					PropertyDescriptorEx pdx = new PropertyDescriptorEx(wrappeeProp);
					pdx.SetTypeConverter(size2DConverter);
					wrappedProps.Add(pdx);
				}
				else
				{
					// The indexer yields null when the property carries no
					// PropertyQuantityAttribute, and such properties pass through unchanged.
					PropertyQuantityAttribute pqa = (PropertyQuantityAttribute)wrappeeProp.Attributes[typeof(PropertyQuantityAttribute)];
					if (pqa != null)
					{
						switch (pqa.Quantity)
						{
							case Quantity.Angle:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, unitConverterProvider.AngleUnitConverter));
								break;
							case Quantity.Length:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, unitConverterProvider.DistanceUnitConverter));
								break;
							case Quantity.Area:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, areaUnitConverter));
								break;
							case Quantity.Volume:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, volumeUnitConverter));
								break;
							case Quantity.Length4:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, length4UnitConverter));
								break;
							case Quantity.Mass:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, unitConverterProvider.WeightUnitConverter));
								break;
							case Quantity.MassPerLength:
								wrappedProps.Add(new UnitConversionPropertyDescriptor(wrappeeProp, massPerLengthConverter));
								break;
							// Quantities with no case here keep the original descriptor and show
							// unconverted values.
							default:
								wrappedProps.Add(wrappeeProp);
								break;
						}
					}
					else
						wrappedProps.Add(wrappeeProp);
				}
			}
			// Lower PropertyIndex values come first. List.Sort is not stable, so equal indices,
			// and descriptors lacking the attribute (which compare equal to everything), need not
			// keep their input order.
			wrappedProps.Sort(new PropertyDescriptorComparer());
			// Passing true makes the returned collection read-only.
			return new PropertyDescriptorCollection(wrappedProps.ToArray(), true);
		}

		/// <summary>
		/// Compares descriptors by PropertyIndexAttribute.Index; for example, 1 against 3 gives -1.
		/// </summary>
		public class PropertyDescriptorComparer : IComparer<PropertyDescriptor>
		{
			public Int32 Compare(PropertyDescriptor x, PropertyDescriptor y)
			{
				PropertyIndexAttribute pi1 = (PropertyIndexAttribute)x.Attributes[typeof(PropertyIndexAttribute)];
				PropertyIndexAttribute pi2 = (PropertyIndexAttribute)y.Attributes[typeof(PropertyIndexAttribute)];
				if (pi1 == null || pi2 == null)
					return 0;
				if (pi1.Index < pi2.Index)
					return -1;
				if (pi1.Index > pi2.Index)
					return 1;
				return 0;
			}
		}
	}
}
