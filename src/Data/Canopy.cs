using System;
using System.ComponentModel;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>
	/// Canopy over a wall or opening, described by width, low-side height and slope. Setters throw
	/// NotSupportedException once the object is read-only, and Width, Height and Slope raise their
	/// events only when the value actually changes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Canopy : ICloneable, IGraphCloneable, INotifyPropertyChanged, IRevisionable, IIdentifiable
	{
		#region Events

		/// <summary>
		/// This event will be raised whenever this Canopy object is modified by changing one of its
		/// properties.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Modified;

		/// <summary>
		/// This event will be raised when the Width property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler WidthChanged;

		/// <summary>
		/// This event will be raised when the Height property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler HeightChanged;

		/// <summary>
		/// This event will be raised when the Slope property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler SlopeChanged;

		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// This event will be raised when one of the properties of this object is changed.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Private / Internal Fields

		private Guid id;
		/// <summary>
		/// Defaults are in metres: 1.2192 m is 48 in, 2.4384 m is 8 ft, and 1/12 is a rise of 1 for
		/// every 12 units of run.
		/// </summary>
		private double width = 1.2192; //48in
		private double height = 2.4384; //8ft
		private double slope = 1d / 12; //1:12
		private bool isReadOnly;

		#endregion // Private Fields

		#region Constructor

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Canopy()
		{
		}

		/// <summary>
		/// Constructor that takes initial width, height and slope.
		/// </summary>
		/// <param name="width">The canopy width.</param>
		/// <param name="height">The height of the lower side of the canopy.</param>
		/// <param name="slope">The slope of the canopy. E.g. a <c>slope</c> of <c>1/12</c>
		/// indicates a 1:12 slope (rise of 1 for every 12 units of run).</param>
		public Canopy(double width, double height, double slope)
		{
			// The constructor stores the values without validation and raises no events.
			this.width = width;
			this.height = height;
			this.slope = slope;
		}

		#endregion // Constructor

		#region Public Properties

		/// <summary>
		/// The unique id of the canopy.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set
			{
				// Id has no equality check, so assigning the same id still raises PropertyChanged
				// and Modified.
				AssertWritable();

				id = value;

				OnPropertyChanged(new PropertyChangedEventArgs("Id"));
				OnModified();
			}
		}

		/// <summary>
		/// The width of the canopy, measured along the x-axis.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double Width
		{
			get { return width; }
			set
			{
				AssertWritable();

				if (width != value)
				{
					width = value;

					OnPropertyChanged(new PropertyChangedEventArgs("Width"));
					OnModified();
					// Events fire in this order: PropertyChanged, then Modified, then the
					// property-specific event, each with null event args.
					OnWidthChanged(null);
				}
			}
		}

		/// <summary>
		/// The Height of the lower part of the canopy, measured along the z-axis. This value does
		/// not include the height of the highest part of the canopy (as measured along the z-axis)
		/// because you can change the thickness of the canopy, and then the highest part would
		/// also change.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double Height
		{
			get { return height; }
			set
			{
				AssertWritable();

				if (height != value)
				{
					height = value;

					OnPropertyChanged(new PropertyChangedEventArgs("Height"));
					OnModified();
					OnHeightChanged(null);
				}
			}
		}

		/// <summary>
		/// The slope expressed as rise divided by run. E.g. a slope of 1/12 indicates a 1:12 slope
		/// (rise of 1 for every 12 units of run).
		/// </summary>
		public double Slope
		{
			get { return slope; }
			set
			{
				AssertWritable();

				if (slope != value)
				{
					slope = value;

					OnPropertyChanged(new PropertyChangedEventArgs("Slope"));
					OnModified();
					OnSlopeChanged(null);
				}
			}
		}

		/// <summary>
		/// The width of the canopy bottom panel, which is a bit larger due to the slope.
		/// </summary>
		public double BottomPanelWidth
		{
			get
			{
				// This is the sloped length of the panel, width * sqrt(1 + slope^2). For example,
				// width 1.2192 at slope 1/12 gives about 1.2192 * 1.00347, which is roughly
				// 1.2234.
				double bottomPanelWidth =
					this.width * Math.Sqrt(1 + this.slope * this.slope);
				return bottomPanelWidth;
			}
		}

		/// <summary>
		/// The height of the low side of the canopy bottom panel.
		/// </summary>
		public double LowSideBottom
		{
			get
			{
				// The low side drops by slope * width below Height. With the defaults this is
				// 2.4384 - 0.1016 = 2.3368.
				double lowSideBottom =
					this.height - this.slope * this.width;
				return lowSideBottom;
			}
		}

		/// <summary>
		/// Gets the height of the highest side of the canopy top panel, given a certain canopy thickness.
		/// </summary>
		/// <param name="canopyThickness">Thickness of the canopy panels.</param>
		/// <returns>The height of the highest side of the canopy top panel.</returns>
		public double GetHighSideTop(double canopyThickness)
		{
			// The thickness is measured perpendicular to the sloped panel, so its vertical extent
			// is thickness * sqrt(1 + slope^2).
			double highSideTop =
				this.height + canopyThickness * Math.Sqrt(1 + this.slope * this.slope);
			return highSideTop;
		}

		/// <summary>
		/// Gets the width of the top panel of the canopy, given a certain canopy thickness.
		/// </summary>
		/// <param name="canopyThickess">The canopy thickness.</param>
		/// <returns>The width of the top panel of the canopy.</returns>
		public double GetTopPanelWidth(double canopyThickess)
		{
			// The top panel is longer than the bottom panel by thickness * slope.
			double topPanelWidth =
				this.BottomPanelWidth + canopyThickess * this.slope;
			return topPanelWidth;
		}

		#endregion // Public Properties

		#region Public Static Methods

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or 
		/// contain equal values, <i>false</i> otherwise.
		/// </summary>
		public static bool AreValuesEqual(Canopy a, Canopy b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			// Id and read-only state are ignored here, so two canopies with different ids can
			// compare equal.
			bool equal =
				Comparer.AreApproxEqual(a.width, b.width) &&
				Comparer.AreApproxEqual(a.height, b.height) &&
				Comparer.AreApproxEqual(a.slope, b.slope);

			return equal;
		}

		#endregion // Public Static Methods

		#region Protected / Private Methods

		/// <summary>
		/// Raise <see cref="Modified"/> event.
		/// </summary>
		protected virtual void OnModified()
		{
			if (Modified != null) Modified(this, null);
		}

		/// <summary>
		/// Assert if this object is not writable.
		/// </summary>
		/// <exception cref="NotSupportedException">The object is readonly.</exception>
		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion // Private Methods

		#region ICloneable Implementation

		public object Clone()
		{
			Canopy copy = new Canopy();
			copy.CopyFrom(this);
			return copy;
		}

		/// <summary>
		/// This copies fields directly, bypassing AssertWritable and raising no events. The copy
		/// keeps both the id and the read-only flag of the source.
		/// </summary>
		public void CopyFrom(Canopy from)
		{
			this.id = from.id;
			this.width = from.width;
			this.height = from.height;
			this.slope = from.slope;
			this.isReadOnly = from.isReadOnly;
		}

		#endregion

		#region IGraphCloneable Members

		/// <summary>
		/// Creates a clone of this Canopy, using the <see cref="GraphCloneContext"/> to determine the correct
		/// cloned object references.
		/// </summary>
		/// <param name="context">The <see cref="GraphCloneContext"/> to use for making the clone/copy.</param>
		/// <returns>The cloned Canopy instance.</returns>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			// The context is checked before creating a new object so that a canopy reached twice
			// in one clone pass maps to a single clone.
			Canopy clone = (Canopy) context.GetClone(this);
			if (clone == null)
			{
				clone = new Canopy();
				// The clone is registered before copying, so any cycle that leads back to this
				// canopy resolves to the same clone.
				context.RegisterClone(this, clone);

				clone.CopyFrom(this);
			}
			return clone;
		}

		#endregion

		#region INotifyPropertyChanged Implementation

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the name of the changed property.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="WidthChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that is typically not used.</param>
		protected virtual void OnWidthChanged(EventArgs e)
		{
			if (WidthChanged != null)
				WidthChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="HeightChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that is typically not used.</param>
		protected virtual void OnHeightChanged(EventArgs e)
		{
			if (HeightChanged != null)
				HeightChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="SlopeChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that is typically not used.</param>
		protected virtual void OnSlopeChanged(EventArgs e)
		{
			if (SlopeChanged != null)
				SlopeChanged(this, e);
		}

		#endregion

		#region IRevisionable Implementation

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag so the caller can restore it. A canopy has no children, so
		/// applyToChildren has no effect.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return oldIsReadOnly;
		}

		public IRevisionable CreateNewRevision()
		{
			// Clone carries over the source's read-only flag, so the new revision must be unlocked
			// explicitly. The id stays the same.
			Canopy newRevision = (Canopy) Clone();
			newRevision.SetIsReadOnly(false, false);
			return newRevision;
		}

		#endregion
	}
}
