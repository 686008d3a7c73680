using System;
using System.ComponentModel;
using WW.Math;

namespace ALTENOR.Data
{
	/// <summary>
	/// Data for a mezzanine.
	/// </summary>
	[Serializable]
	public class Mezzanine : IGraphCloneable, INotifyPropertyChanged, IRevisionable, IIdentifiable
	{
		#region Events

		/// <summary>
		/// This event will be raised whenever this Mezzanine object is changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Changed;

		/// <summary>
		/// This event will be raised when the Position property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PositionChanged;

		/// <summary>
		/// This event will be raised when the HasDeckingPanel property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler HasDeckingPanelChanged;

		/// <summary>
		/// This event will be raised when one of the properties of this object is changed.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Private Fields

		private Guid id;
		private Point2D position;
		private double width;
		private double length;
		private double height;
		private bool hasDeckingPanel;
		/// <summary>
		/// Default loads, whose units are not shown. Decking panels clamp DeadLoad into a fixed
		/// range in HasDeckingPanel.
		/// </summary>
		private double deadLoad = 122.31716382624683;
		private double liveLoad = 611.5858191312341;
		private int interiorColumnCount;
		private MezzanineBayCollection bays = new MezzanineBayCollection();
		private bool isReadOnly;

		#endregion // Private Fields

		#region Public Properties

		public Point2D Position
		{
			get { return position; }
			set
			{
				AssertWritable();

				position = value;

				// Position raises Changed before PropertyChanged, which is the opposite order from
				// Canopy.
				OnChanged();
				OnPropertyChanged(new PropertyChangedEventArgs("Position"));

				OnPositionChanged();
			}
		}

		/// <summary>
		/// The corner opposite Position, with Width along X and Length along Y.
		/// </summary>
		public Point2D Corner2
		{
			get
			{
				return new Point2D(position.X + width, position.Y + length);
			}
		}

		public double Width
		{
			get { return width; }
			set
			{
				AssertWritable();

				width = value;

				OnChanged();
				OnPropertyChanged(new PropertyChangedEventArgs("Width"));
			}
		}

		public double Length
		{
			get { return length; }
			set
			{
				AssertWritable();

				length = value;

				OnChanged();
				OnPropertyChanged(new PropertyChangedEventArgs("Length"));
			}
		}

		/// <summary>
		/// Height raises Changed but no PropertyChanged event.
		/// </summary>
		public double Height
		{
			get { return height; }
			set
			{
				AssertWritable();

				height = value;

				OnChanged();
			}
		}

		public bool HasDeckingPanel
		{
			get { return hasDeckingPanel; }
			set
			{
				AssertWritable();

				hasDeckingPanel = value;

				if (value)
				{
					// When decking is on, DeadLoad is clamped into [244.634..., 733.903...]
					// through its setter, which raises an extra Changed. Turning decking off
					// leaves DeadLoad as it is.
					if (this.deadLoad < 244.63432765249365)
					{
						this.DeadLoad = 244.63432765249365;
					}
					if (this.deadLoad > 733.902982957481)
					{
						this.DeadLoad = 733.902982957481;
					}
				}

				OnChanged();
				OnHasDeckingPanelChanged();
			}
		}

		public double DeadLoad
		{
			get { return deadLoad; }
			set
			{
				AssertWritable();

				deadLoad = value;

				OnChanged();
			}
		}

		public double LiveLoad
		{
			get { return liveLoad; }
			set
			{
				AssertWritable();

				liveLoad = value;

				OnChanged();
			}
		}

		public int InteriorColumnCount
		{
			get { return interiorColumnCount; }
			set
			{
				AssertWritable();

				interiorColumnCount = value;

				OnChanged();
			}
		}

		public MezzanineBayCollection Bays
		{
			get { return bays; }
		}

		#region Other

		public decimal GetEngineeringPrice()
		{
			return decimal.Zero;
		}

		#endregion

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Gets the interior column spacing.
		/// </summary>
		/// <param name="columnCount">Number of interior columns.</param>
		/// <returns>The interior column spacing.</returns>
		public double GetInteriorColumnSpacing(
			out int columnCount)
		{
			// Bays are at most 7.62 wide, so the count is rounded up and the width split evenly.
			// For example, a width of 20 gives 3 bays of about 6.667 and 2 interior columns. A
			// width of 0 gives 0/0, which is NaN, and a column count of -1.
			double bayCount = Math.Ceiling(width / 7.62);
			double interiorColumnSpacing = width / bayCount;
			columnCount = ((int) bayCount) - 1;
			return interiorColumnSpacing;
		}

		/// <summary>
		/// Gets the width of the roof bay.
		/// </summary>
		/// <param name="roofBayCount">Number of roof bays.</param>
		/// <returns>The width of the roof bay.</returns>
		public double GetRoofBayWidth(out int roofBayCount)
		{
			// The same 7.62 limit is applied along Length. For example, a length of 15.24 gives 2
			// roof bays of 7.62.
			double bayCount = Math.Ceiling(length / 7.62);
			double roofBayWidth = length / bayCount;
			roofBayCount = (int)bayCount;
			return roofBayWidth;
		}

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or contain equal values,
		/// <i>false</i> otherwise.
		/// </summary>
		public static bool AreValuesEqual(Mezzanine a, Mezzanine b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			// Id is not part of this comparison.
			bool equal =
				Comparer.AreApproxEqual(a.Position, b.Position) &&
				Comparer.AreApproxEqual(a.Width, b.Width) &&
				Comparer.AreApproxEqual(a.Length, b.Length) &&
				Comparer.AreApproxEqual(a.Height, b.Height) &&
				a.HasDeckingPanel == b.HasDeckingPanel &&
				Comparer.AreApproxEqual(a.DeadLoad, b.DeadLoad) &&
				Comparer.AreApproxEqual(a.LiveLoad, b.LiveLoad) &&
				a.InteriorColumnCount == b.InteriorColumnCount;

			if (equal)
			{
				if (a.Bays.Count == b.Bays.Count)
				{
					// Bays are compared pairwise in order.
					for (int i = 0; i < a.Bays.Count; ++i)
					{
						if (!MezzanineBay.AreValuesEqual(a.Bays[i], b.Bays[i]))
						{
							equal = false;
							break;
						}
					}
				}
				else
				{
					equal = false;
				}
			}

			return equal;
		}
		#endregion // Public Methods

		#region Protected / Private Methods

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		protected virtual void OnChanged()
		{
			if (Changed != null) Changed(this, null);
		}

		protected virtual void OnPositionChanged()
		{
			if (PositionChanged != null) PositionChanged(this, null);
		}

		protected virtual void OnHasDeckingPanelChanged()
		{
			if (HasDeckingPanelChanged != null) HasDeckingPanelChanged(this, null);
		}

		/// <summary>
		/// Assert if the data is not writable.
		/// </summary>
		/// <exception cref="NotSupportedException">The data is readonly.</exception>
		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion // Protected / Private Methods

		#region INotifyPropertyChanged Implementation

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.ComponentModel.PropertyChangedEventArgs"/> that
		/// contains the name of the changed property.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		#endregion

		#region IRevisionable Implementation

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(
			bool isReadOnly,
			bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			if (applyToChildren)
			{
				// The collection's SetIsReadOnly is used to lock the bays along with the
				// mezzanine.
				this.bays.SetIsReadOnly(isReadOnly, applyToChildren);
			}
			return oldIsReadOnly;
		}

		public IRevisionable CreateNewRevision()
		{
			Mezzanine newRevision =
				new Mezzanine();
			// Bays are cloned through one shared context, so each bay is copied only once.
			newRevision.CopyFrom(this, new GraphCloneContext());
			newRevision.SetIsReadOnly(false, true);
			return newRevision;
		}

		private void CopyFrom(Mezzanine from, GraphCloneContext graphCloneContext)
		{
			this.id = from.id;
			this.position = from.position;
			this.width = from.width;
			this.length = from.length;
			this.height = from.height;
			this.hasDeckingPanel = from.hasDeckingPanel;
			this.deadLoad = from.deadLoad;
			this.liveLoad = from.liveLoad;
			this.interiorColumnCount = from.interiorColumnCount;
			this.bays.Clear();
			foreach (MezzanineBay fromBay in from.bays)
			{
				MezzanineBay toBay =
					(MezzanineBay) fromBay.GraphClone(graphCloneContext);
				this.bays.Add(toBay);
			}
			// The read-only flag is copied last, so CopyFrom can fill the bay list before the flag
			// takes effect.
			this.isReadOnly = from.isReadOnly;
		}

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Creates a clone of this <see cref="Mezzanine"/>, using the <see cref="GraphCloneContext"/>
		/// to determine the correct cloned object references.
		/// </summary>
		/// <param name="context">The <see cref="GraphCloneContext"/> to use for making the clone/copy.</param>
		/// <returns>The cloned <see cref="Mezzanine"/> instance.</returns>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			Mezzanine clone = (Mezzanine) context.GetClone(this);
			if (clone == null)
			{
				clone = new Mezzanine();
				context.RegisterClone(this, clone);

				clone.CopyFrom(this, context);
			}
			return clone;
		}

		#endregion
	}
}
