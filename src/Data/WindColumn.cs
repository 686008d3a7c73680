/*
 * Models a wind column with its dimensions, elevation and an optional foot, and raises Modified
 * whenever a property setter runs. The TypeConverter attribute lets property grids expand the
 * object, and the length properties carry a quantity tag from the project's component model. Clone
 * copies the values into a new column without raising events.
 */
using System;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
	[Serializable()]
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class WindColumn : ICloneable
	{
		/// <summary>
		/// Marked NonSerialized so handlers are not written out with the object; a deserialized
		/// column starts with no subscribers.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Modified;

		bool present = false;
		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double Height
		{
			get { return height; }
			// Each setter stores the value and then calls OnModified, even when the value is
			// unchanged, so setting Height to its current value still notifies listeners.
			set
			{
				height = value;
				OnModified();
			}
		}

		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double Width
		{
			get { return width; }
			set
			{
				width = value;
				OnModified();
			}
		}

		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double Thickness
		{
			get { return thickness; }
			set
			{
				thickness = value;
				OnModified();
			}
		}

		double height;
		double width;
		double thickness;
		double elevation;
		bool footPresent = false;
		double footFlangeWidth;
		double footWebWidth;
		double footPlateLength;
		double footPlateWidth;

		public bool Present
		{
			get { return present; }
			set
			{
				present = value;
				OnModified();
			}
		}

		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double Elevation
		{
			get { return elevation; }
			set
			{
				elevation = value;
				OnModified();
			}
		}
		public bool FootPresent
		{
			get { return footPresent; }
			set
			{
				footPresent = value;
				OnModified();
			}
		}
		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double FootWebWidth
		{
			get { return footWebWidth; }
			set
			{
				footWebWidth = value;
				OnModified();
			}
		}
		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double FootFlangeWidth
		{
			get { return footFlangeWidth; }
			set
			{
				footFlangeWidth = value;
				OnModified();
			}
		}
		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double FootPlateLength
		{
			get { return footPlateLength; }
			set
			{
				footPlateLength = value;
				OnModified();
			}
		}
		[ComponentModel.PropertyQuantity(Quantity.Length)]
		public double FootPlateWidth
		{
			get { return footPlateWidth; }
			set
			{
				footPlateWidth = value;
				OnModified();
			}
		}
		/// <summary>
		/// Passes null instead of EventArgs.Empty, so handlers must not rely on the event
		/// arguments.
		/// </summary>
		protected virtual void OnModified()
		{
			if (Modified != null) { Modified(this, null); }
		}

		public object Clone()
		{
			WindColumn newObj = new WindColumn();
			newObj.CopyFrom(this);
			return newObj;
		}

		/// <summary>
		/// Assigns fields directly rather than through the setters, so copying fires no Modified
		/// event, and the new column starts with no subscribers of its own.
		/// </summary>
		void CopyFrom(WindColumn from)
		{
			present = from.present;
			height = from.height;
			width = from.width;
			thickness = from.thickness;
			elevation = from.elevation;
			footPresent = from.footPresent;
			footFlangeWidth = from.footFlangeWidth;
			footWebWidth = from.footWebWidth;
			footPlateLength = from.footPlateLength;
			footPlateWidth = from.footPlateWidth;
		}

	}

}
