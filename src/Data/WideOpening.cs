using System;
using System.ComponentModel;
using System.Globalization;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>
	/// A wide opening filling a whole end wall bay, such as a sliding or a hangar door. Above the
	/// clear opening sits the wedge, the height the door needs for its header and mechanism, so
	/// the opening reaches up to WedgeTop. Weight and wedge size follow the bay width and the clear
	/// height. Changes raise Changed.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class WideOpening : ICloneable, IDescriptionProvider
	{
		#region Events

		/// <summary>
		/// This event will be raised whenever this wide opening is changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Changed;

		#endregion

		#region Private Fields

		/// <summary>
		/// Door weight per area of opening, about 5 psf.
		/// </summary>
		private const double WeightPerArea = 5 * UnitConstants.Psf;

		/// <summary>
		/// The wedge of a sliding or stacking door is its header: 1 ft. A bi-fold door folds up
		/// under the header and loses about a fifth of its height, a hydraulic door about a tenth;
		/// neither less than 2 ft.
		/// </summary>
		private const double MinWedgeSize = 0.3048;
		private const double MinHangarWedgeSize = 0.6096;
		private const double BiFoldWedgeFraction = 0.2;
		private const double HydraulicWedgeFraction = 0.1;

		/// <summary>
		/// Widest hangar doors: 60 ft bi-fold, 50 ft hydraulic.
		/// </summary>
		private const double MaxBiFoldWidth = 18.288;
		private const double MaxHydraulicWidth = 15.24;

		private WideOpeningType wideOpeningType;
		private double clearOpeningHeight;
		private double wedgeSize = MinWedgeSize;
		private double weight;
		private EndWallBay bay;
		private bool isReadOnly;

		#endregion

		#region Constructors

		public WideOpening()
		{
		}

		public WideOpening(WideOpeningType wideOpeningType, double clearOpeningHeight)
		{
			this.wideOpeningType = wideOpeningType;
			this.clearOpeningHeight = clearOpeningHeight;
		}

		#endregion

		#region Public Properties

		public WideOpeningType WideOpeningType
		{
			get { return wideOpeningType; }
			set
			{
				AssertWritable();
				wideOpeningType = value;
				UpdateWeightAndWedgeSize();
				OnChanged();
			}
		}

		/// <summary>
		/// The free height under the open door.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double ClearOpeningHeight
		{
			get { return clearOpeningHeight; }
			set
			{
				AssertWritable();
				clearOpeningHeight = value;
				UpdateWeightAndWedgeSize();
				OnChanged();
			}
		}

		/// <summary>
		/// The height above the clear opening taken by the door's header and mechanism.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double WedgeSize
		{
			get { return wedgeSize; }
		}

		/// <summary>
		/// The top of the wedge, which is the top of the hole in the wall.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double WedgeTop
		{
			get { return clearOpeningHeight + wedgeSize; }
		}

		/// <summary>
		/// The height the opening takes in the wall, which must fit under the roof.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double TotalHeight
		{
			get { return WedgeTop; }
		}

		/// <summary>
		/// The weight of the door in kg.
		/// </summary>
		[PropertyQuantity(Quantity.Mass)]
		public double Weight
		{
			get { return weight; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Links the opening to the bay it fills, or unlinks it with <see langword="null"/>. The
		/// weight and wedge size are updated for the new bay.
		/// </summary>
		public void SetBay(EndWallBay bay)
		{
			this.bay = bay;
			if (bay != null)
			{
				UpdateWeightAndWedgeSize();
			}
		}

		/// <summary>
		/// Bi-fold and hydraulic doors are hangar doors.
		/// </summary>
		public bool IsHangarOpening()
		{
			return wideOpeningType == WideOpeningType.BiFold || wideOpeningType == WideOpeningType.Hydraulic;
		}

		/// <summary>
		/// Gets the maximum bay width for this kind of door, or <see langword="null"/> when there is
		/// no limit of its own.
		/// </summary>
		public double? GetMaxWidth()
		{
			switch (wideOpeningType)
			{
				case WideOpeningType.BiFold:
					return MaxBiFoldWidth;
				case WideOpeningType.Hydraulic:
					return MaxHydraulicWidth;
				default:
					return null;
			}
		}

		/// <summary>
		/// Works out the weight from the bay width and clear height, and the wedge size from the
		/// door type. Without a bay the width is taken as zero.
		/// </summary>
		public void UpdateWeightAndWedgeSize()
		{
			double width = bay == null ? 0 : bay.Width;
			double newWeight = width * clearOpeningHeight * WeightPerArea;
			double newWedgeSize;
			switch (wideOpeningType)
			{
				case WideOpeningType.BiFold:
					newWedgeSize = Math.Max(MinHangarWedgeSize, BiFoldWedgeFraction * clearOpeningHeight);
					break;
				case WideOpeningType.Hydraulic:
					newWedgeSize = Math.Max(MinHangarWedgeSize, HydraulicWedgeFraction * clearOpeningHeight);
					break;
				default:
					newWedgeSize = MinWedgeSize;
					break;
			}
			if (newWeight != weight || newWedgeSize != wedgeSize)
			{
				weight = newWeight;
				wedgeSize = newWedgeSize;
				OnChanged();
			}
		}

		/// <summary>
		/// Returns <i>true</i> when both are <i>null</i> or hold equal values. The bay is not
		/// compared.
		/// </summary>
		public static bool AreValuesEqual(WideOpening a, WideOpening b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			return
				a.wideOpeningType == b.wideOpeningType &&
				Comparer.AreApproxEqual(a.clearOpeningHeight, b.clearOpeningHeight) &&
				Comparer.AreApproxEqual(a.wedgeSize, b.wedgeSize) &&
				Comparer.AreApproxEqual(a.weight, b.weight);
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return oldIsReadOnly;
		}

		#endregion

		#region Protected / Private Methods

		protected virtual void OnChanged()
		{
			if (Changed != null) Changed(this, null);
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// The clone is not linked to a bay and is writable.
		/// </summary>
		public object Clone()
		{
			WideOpening clone = new WideOpening();
			clone.wideOpeningType = wideOpeningType;
			clone.clearOpeningHeight = clearOpeningHeight;
			clone.wedgeSize = wedgeSize;
			clone.weight = weight;
			return clone;
		}

		#endregion

		#region IDescriptionProvider Members

		public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			return "wide opening";
		}

		public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			return "wide opening in " + bay.GetPathDescription(cultureInfo, unitConverterProvider);
		}

		#endregion
	}
}
