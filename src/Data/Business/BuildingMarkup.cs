using System;
using System.ComponentModel;
using WW.ComponentModel;

namespace ALTENOR.Data.Business {
	/// <summary>
	/// Price markup associated with a building.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( SortedPropertiesTypeConverter ) )]
	public class BuildingMarkup : ICloneable, IGraphCloneable, IIdentifiable, INotifyPropertyChanged, IRevisionable {
		#region Public methods

		/// <summary>
		/// Set the mark-up for building materials. This means all the
		/// individual mark-up properties get the same value.
		/// </summary>
		/// <param name="fraction">Mark-up fraction for all building
		/// materials.</param>
		public void SetBuildingMaterialsMarkupFraction( double fraction ) {
			// The values are set through the properties, so read-only is checked and change
			// events are raised. The fee and door fractions and the reductions
			// are left unchanged. FramesFraction's setter checks read-only before any value changes.
			this.FramesFraction = fraction;
			this.JambsAndHeadersFraction = fraction;
			this.PurlinsGirtsAndEaveStrutsFraction = fraction;
			this.RoofAndWallSheetingFraction = fraction;
			this.ConnectionPlatesFraction = fraction;
			this.AnglesFraction = fraction;
			this.TrimFraction = fraction;
			this.HardwareFraction = fraction;
			this.FastenersFraction = fraction;
			this.WallInsulationFraction = fraction;
			this.RoofInsulationFraction = fraction;
			this.WallLinerFraction = fraction;
			this.RoofLinerFraction = fraction;
			this.PrimaryFramesGalvanizedFraction = fraction;
			this.SecondaryFramesGalvanizedFraction = fraction;
			this.GuttersAndDownSpoutsFraction = fraction;
		}

		/// <summary>
		/// Get the amount that the mark-ups should be multiplied with because
		/// the order exceeds a certain amount, specified by the
		/// MarkupReductions. Typically, the amount will be less than 1. It's
		/// a reduction from the regular factor of 1.
		/// </summary>
		/// <param name="buildingMaterialsTotal">Total price of building
		/// materials.</param>
		/// <returns>Factor that should be used to multiply the mark-ups
		/// with.</returns>
		public double GetMarkupAdjustmentFactor( decimal buildingMaterialsTotal ) {
			// The default factor is 1, meaning no reduction when there are no markup reductions.
			// For example, a frames fraction of 0.20 with a factor of 0.5 gives an effective
			// markup of 0.10.
			double markupFactor = 1;
			if ( markupReductions != null ) {
				// The factor comes wholly from the reductions and is based on the materials total
				// passed in. This method does not clamp or check it.
				markupFactor = markupReductions.GetFactor( buildingMaterialsTotal );
			}
			return markupFactor;
		}

		/// <summary>
		/// Check if a and b are value-wise equal. <see cref="Id" /> is not
		/// considered. They are considered equal if they have the same value,
		/// or are both null. IsReadOnly is also not considered. Nested objects
		/// are also compared value-wise.
		/// </summary>
		/// <param name="a">First object to compare.</param>
		/// <param name="b">Second object to compare.</param>
		/// <returns>Whether the objects are equal.</returns>
		public static bool AreValuesEqual( BuildingMarkup a, BuildingMarkup b ) {
			// Two nulls count as equal and a single null as unequal, so callers can compare
			// optional markups without checking first.
			if ( a == null && b == null )
			{
				return true;
			}
			else if ( a == null || b == null )
			{
				return false;
			}
			// Every fraction is compared with a tolerance, not with ==, so values that differ only
			// by floating-point rounding still count as equal. Id and IsReadOnly are left out on
			// purpose, so a revision compares equal to its source.
			bool areEqual =
				AreApproxEqual( a.FramesFraction, b.FramesFraction ) &&
				AreApproxEqual( a.JambsAndHeadersFraction, b.JambsAndHeadersFraction ) &&
				AreApproxEqual( a.PurlinsGirtsAndEaveStrutsFraction,
					b.PurlinsGirtsAndEaveStrutsFraction ) &&
				AreApproxEqual( a.RoofAndWallSheetingFraction,
					b.RoofAndWallSheetingFraction ) &&
				AreApproxEqual( a.ConnectionPlatesFraction, b.ConnectionPlatesFraction ) &&
				AreApproxEqual( a.AnglesFraction, b.AnglesFraction ) &&
				AreApproxEqual( a.TrimFraction, b.TrimFraction ) &&
				AreApproxEqual( a.HardwareFraction, b.HardwareFraction ) &&
				AreApproxEqual( a.FastenersFraction, b.FastenersFraction ) &&
				AreApproxEqual( a.WallInsulationFraction, b.WallInsulationFraction ) &&
				AreApproxEqual( a.RoofInsulationFraction, b.RoofInsulationFraction ) &&
				AreApproxEqual( a.WallLinerFraction, b.WallLinerFraction ) &&
				AreApproxEqual( a.RoofLinerFraction, b.RoofLinerFraction ) &&
				AreApproxEqual( a.PrimaryFramesGalvanizedFraction,
					b.PrimaryFramesGalvanizedFraction ) &&
				AreApproxEqual( a.SecondaryFramesGalvanizedFraction,
					b.SecondaryFramesGalvanizedFraction ) &&
				AreApproxEqual( a.GuttersAndDownSpoutsFraction,
					b.GuttersAndDownSpoutsFraction ) &&
				AreApproxEqual( a.AdminFeesFraction, b.AdminFeesFraction ) &&
				AreApproxEqual( a.DetailingFeesFraction, b.DetailingFeesFraction ) &&
				AreApproxEqual( a.EngineeringFeesFraction, b.EngineeringFeesFraction ) &&
				AreApproxEqual( a.FoundationPlansFeesFraction, b.FoundationPlansFeesFraction ) &&
				AreApproxEqual( a.ComplexDesignFeesFraction, b.ComplexDesignFeesFraction ) &&
				AreApproxEqual( a.DoorsFraction, b.DoorsFraction ) &&
				MarkupReductions.AreValuesEqual(
					a.MarkupReductions, b.MarkupReductions );
			return areEqual;
		}

		/// <summary>
		/// Debug string.
		/// </summary>
		/// <returns>Debug string.</returns>
		public override string ToString() {
			// Only the type name and id are shown, so two markups with different values but the
			// same id print the same.
			return String.Format( "{0} id = {1}", GetType().Name, id );
		}

		/// <summary>
		/// Throw a NotSupportedException if this object is readonly.
		/// </summary>
		protected void AssertWritable() {
			// Every public setter calls this first, so a locked object throws before any field
			// changes or any event is raised.
			if ( isReadOnly )
			{
				throw new NotSupportedException( "The object is readonly" );
			}
		}

		#endregion Public methods

		#region Events

		/// <summary>
		/// Frames changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler FramesFractionChanged;
		/// <summary>
		/// Jambs and headers changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler JambsAndHeadersFractionChanged;
		/// <summary>
		/// Purlins, girts and eave struts changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PurlinsGirtsAndEaveStrutsFractionChanged;
		/// <summary>
		/// Roof and wall sheeting changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler RoofAndWallSheetingFractionChanged;
		/// <summary>
		/// Connection plates changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler ConnectionPlatesFractionChanged;
		/// <summary>
		/// Angles changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler AnglesFractionChanged;
		/// <summary>
		/// Trim changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler TrimFractionChanged;
		/// <summary>
		/// Hardware changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler HardwareFractionChanged;
		/// <summary>
		/// Fasteners changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler FastenersFractionChanged;
		/// <summary>
		/// Wall insulation changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler WallInsulationFractionChanged;
		/// <summary>
		/// Roof insulation changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler RoofInsulationFractionChanged;
		/// <summary>
		/// Wall liner changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler WallLinerFractionChanged;
		/// <summary>
		/// Roof liner changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler RoofLinerFractionChanged;
		/// <summary>
		/// Primary frames galvanized changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PrimaryFramesGalvanizedFractionChanged;
		/// <summary>
		/// Secondary frames galvanized changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler SecondaryFramesGalvanizedFractionChanged;
		/// <summary>
		/// Gutters and down spouts changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler GuttersAndDownSpoutsFractionChanged;
		/// <summary>
		/// Administration fees changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler AdminFeesFractionChanged;
		/// <summary>
		/// Detailing fees changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler DetailingFeesFractionChanged;
		/// <summary>
		/// Engineering fees changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler EngineeringFeesFractionChanged;
		/// <summary>
		/// Foundation plans changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler FoundationPlansFeesFractionChanged;
		/// <summary>
		/// Complex design fees changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler ComplexDesignFeesFractionChanged;
		/// <summary>
		/// Doors changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler DoorsFractionChanged;
		/// <summary>
		/// Deposit fraction changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler DepositFractionChanged;
		/// <summary>
		/// Deposit minimum changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler DepositMinimumChanged;

		/// <summary>
		/// Raise the FramesFractionChanged event.
		/// Inheritors are encouraged to include similar protected On
		/// XXXXChanged methods.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnFramesFractionChanged( EventArgs e ) {
			// The specific event is raised first, then the general PropertyChanged event.
			// Listeners on both see them in that order.
			if ( FramesFractionChanged != null )
			{
				FramesFractionChanged( this, e );
			}
			// The property name string has to match the property exactly, or bindings that listen
			// through INotifyPropertyChanged will not update.
			OnPropertyChanged( new PropertyChangedEventArgs( "FramesFraction" ) );
		}
		/// <summary>
		/// Raise the JambsAndHeadersFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnJambsAndHeadersFractionChanged( EventArgs e ) {
			if ( JambsAndHeadersFractionChanged != null )
			{
				JambsAndHeadersFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "JambsAndHeadersFraction" ) );
		}
		/// <summary>
		/// Raise the PurlinsGirtsAndEaveStrutsFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnPurlinsGirtsAndEaveStrutsFractionChanged( EventArgs e ) {
			if ( PurlinsGirtsAndEaveStrutsFractionChanged != null )
			{
				PurlinsGirtsAndEaveStrutsFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "PurlinsGirtsAndEaveStrutsFraction" ) );
		}
		/// <summary>
		/// Raise the RoofAndWallSheetingFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnRoofAndWallSheetingFractionChanged( EventArgs e ) {
			if ( RoofAndWallSheetingFractionChanged != null )
			{
				RoofAndWallSheetingFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "RoofAndWallSheetingFraction" ) );
		}
		/// <summary>
		/// Raise the ConnectionPlatesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnConnectionPlatesFractionChanged( EventArgs e ) {
			if ( ConnectionPlatesFractionChanged != null )
			{
				ConnectionPlatesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "ConnectionPlatesFraction" ) );
		}
		/// <summary>
		/// Raise the AnglesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnAnglesFractionChanged( EventArgs e ) {
			if ( AnglesFractionChanged != null )
			{
				AnglesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "AnglesFraction" ) );
		}
		/// <summary>
		/// Raise the TrimFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnTrimFractionChanged( EventArgs e ) {
			if ( TrimFractionChanged != null )
			{
				TrimFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "TrimFraction" ) );
		}
		/// <summary>
		/// Raise the HardwareFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnHardwareFractionChanged( EventArgs e ) {
			if ( HardwareFractionChanged != null )
			{
				HardwareFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "HardwareFraction" ) );
		}
		/// <summary>
		/// Raise the FastenersFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnFastenersFractionChanged( EventArgs e ) {
			if ( FastenersFractionChanged != null )
			{
				FastenersFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "FastenersFraction" ) );
		}
		/// <summary>
		/// Raise the WallInsulationFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnWallInsulationFractionChanged( EventArgs e ) {
			if ( WallInsulationFractionChanged != null )
			{
				WallInsulationFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "WallInsulationFraction" ) );
		}
		/// <summary>
		/// Raise the RoofInsulationFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnRoofInsulationFractionChanged( EventArgs e ) {
			if ( RoofInsulationFractionChanged != null )
			{
				RoofInsulationFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "RoofInsulationFraction" ) );
		}
		/// <summary>
		/// Raise the WallLinerFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnWallLinerFractionChanged( EventArgs e ) {
			if ( WallLinerFractionChanged != null )
			{
				WallLinerFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "WallLinerFraction" ) );
		}
		/// <summary>
		/// Raise the RoofLinerFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnRoofLinerFractionChanged( EventArgs e ) {
			if ( RoofLinerFractionChanged != null )
			{
				RoofLinerFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "RoofLinerFraction" ) );
		}
		/// <summary>
		/// Raise the PrimaryFramesGalvanizedFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnPrimaryFramesGalvanizedFractionChanged( EventArgs e ) {
			if ( PrimaryFramesGalvanizedFractionChanged != null )
			{
				PrimaryFramesGalvanizedFractionChanged( this, e );
			}
			// The name must match the property name exactly, for the same reason as in the other
			// On...Changed methods.
			OnPropertyChanged(
				new PropertyChangedEventArgs( "PrimaryFramesGalvanizedFraction" ) );
		}
		/// <summary>
		/// Raise the SecondaryFramesGalvanizedFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnSecondaryFramesGalvanizedFractionChanged( EventArgs e ) {
			if ( SecondaryFramesGalvanizedFractionChanged != null )
			{
				SecondaryFramesGalvanizedFractionChanged( this, e );
			}
			OnPropertyChanged(
				new PropertyChangedEventArgs( "SecondaryFramesGalvanizedFraction" ) );
		}
		/// <summary>
		/// Raise the GuttersAndDownSpoutsFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnGuttersAndDownSpoutsFractionChanged( EventArgs e ) {
			if ( GuttersAndDownSpoutsFractionChanged != null )
			{
				GuttersAndDownSpoutsFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "GuttersAndDownSpoutsFraction" ) );
		}
		/// <summary>
		/// Raise the AdminFeesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnAdminFeesFractionChanged( EventArgs e ) {
			if ( AdminFeesFractionChanged != null )
			{
				AdminFeesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "AdminFeesFraction" ) );
		}
		/// <summary>
		/// Raise the DetailingFeesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnDetailingFeesFractionChanged( EventArgs e ) {
			if ( DetailingFeesFractionChanged != null )
			{
				DetailingFeesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "DetailingFeesFraction" ) );
		}
		/// <summary>
		/// Raise the EngineeringFeesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnEngineeringFeesFractionChanged( EventArgs e ) {
			if ( EngineeringFeesFractionChanged != null )
			{
				EngineeringFeesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "EngineeringFeesFraction" ) );
		}
		/// <summary>
		/// Raise the FoundationPlansFeesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnFoundationPlansFeesFractionChanged( EventArgs e ) {
			if ( FoundationPlansFeesFractionChanged != null )
			{
				FoundationPlansFeesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "FoundationPlansFeesFraction" ) );
		}
		/// <summary>
		/// Raise the ComplexDesignFeesFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnComplexDesignFeesFractionChanged( EventArgs e ) {
			if ( ComplexDesignFeesFractionChanged != null )
			{
				ComplexDesignFeesFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "ComplexDesignFeesFraction" ) );
		}
		/// <summary>
		/// Raise the DoorsFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnDoorsFractionChanged( EventArgs e ) {
			if ( DoorsFractionChanged != null )
			{
				DoorsFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "DoorsFraction" ) );
		}
		/// <summary>
		/// Raise the DepositFractionChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnDepositFractionChanged( EventArgs e ) {
			// In the code shown, this is called from no setter.
			if ( DepositFractionChanged != null )
			{
				DepositFractionChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "DepositFraction" ) );
		}
		/// <summary>
		/// Raise the DepositMinimumChanged event.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnDepositMinimumChanged( EventArgs e ) {
			if ( DepositMinimumChanged != null )
			{
				DepositMinimumChanged( this, e );
			}
			OnPropertyChanged( new PropertyChangedEventArgs( "DepositMinimum" ) );
		}

		/// <summary>
		/// Compare two price values.
		/// </summary>
		/// <param name="a">First value.</param>
		/// <param name="b">Second value.</param>
		/// <returns>Whether the values are equal.</returns>
		private static bool AreApproxEqual( decimal a, decimal b ) {
			// This overload is for decimal prices. The fractions in this class are double, so
			// AreValuesEqual uses the other overload.
			return Comparer.ArePricesEqual( a, b );
		}

		/// <summary>
		/// Compare two double values.
		/// </summary>
		/// <param name="a">First value.</param>
		/// <param name="b">Second value.</param>
		/// <returns>Whether the values are equal.</returns>
		private static bool AreApproxEqual( double a, double b ) {
			// The tolerance is decided by Comparer. The property setters, by contrast, use exact
			// ==, so a tiny change still raises an event even though AreValuesEqual would see no
			// difference.
			return Comparer.AreApproxEqual( a, b );
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// This event is raised whenever one of the properties of this object
		/// changes.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raise the PropertyChanged event.
		/// When property is updated:
		/// OnXXXChanged is called visibly from logic that changes the property;
		/// That method raises the XXXChanged event and calls OnPropertyChanged
		/// with PropertyChangedEventArgs that name the property.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnPropertyChanged( PropertyChangedEventArgs e ) {
			// The null check makes raising with no subscribers do nothing. The events are
			// NonSerialized, so after deserialization no listeners are attached.
			if ( PropertyChanged != null )
			{
				PropertyChanged( this, e );
			}
		}

		#endregion

		#endregion Events

		#region ICloneable Members

		#region Public methods

		/// <summary>
		/// Create a perfect clone of this object.
		/// </summary>
		/// <returns>A perfect clone of this object.</returns>
		public object Clone() {
			// CopyFrom with dataFieldsOnly false copies the id and read-only state too, so the
			// clone is locked whenever the source is locked.
			BuildingMarkup markup = new BuildingMarkup();
			markup.CopyFrom( this );
			return markup;
		}

		/// <summary>
		/// Copy the data fields from 'from' to this object.
		/// </summary>
		/// <param name="from">Object to copy from.</param>
		public void CopyFrom( BuildingMarkup from ) {
			// This copies id and read-only state along with the values.
			CopyFrom( from, false );
		}

		/// <summary>
		/// Copy the data fields from 'from' to this object.
		/// </summary>
		/// <param name="from">Object to copy from.</param>
		/// <param name="dataFieldsOnly">Whether only the data fields should be
		/// copied and not the object ids or read-only states.</param>
		public void CopyFrom( BuildingMarkup from, bool dataFieldsOnly ) {
			// A new context is made for each top-level copy, so shared references are tracked only
			// within this one call.
			CopyFrom( new GraphCloneContext(), from, dataFieldsOnly );
		}

		/// <summary>
		/// Copy the data fields from 'from' to this object.
		/// </summary>
		/// <param name="context">Context that keeps track of already dealt
		/// with objects on a graph for cycle detection and support for
		/// shared references.</param>
		/// <param name="from">Object to copy from.</param>
		/// <param name="dataFieldsOnly">Whether only the data fields should be
		/// copied and not the object ids or read-only states.</param>
		public void CopyFrom( GraphCloneContext context, BuildingMarkup from,
			bool dataFieldsOnly ) {
			if ( !dataFieldsOnly )
			{
				// The id is copied only for a full copy. With dataFieldsOnly the target keeps its
				// own identity.
				this.id = from.id;
			}
			// Fields are assigned directly, so copying never raises change events and never checks
			// whether this object is read-only.
			this.framesFraction = from.framesFraction;
			this.jambsAndHeadersFraction = from.jambsAndHeadersFraction;
			this.purlinsGirtsAndEaveStrutsFraction = from.purlinsGirtsAndEaveStrutsFraction;
			this.roofAndWallSheetingFraction = from.roofAndWallSheetingFraction;
			this.connectionPlatesFraction = from.connectionPlatesFraction;
			this.anglesFraction = from.anglesFraction;
			this.trimFraction = from.trimFraction;
			this.hardwareFraction = from.hardwareFraction;
			this.fastenersFraction = from.fastenersFraction;
			this.wallInsulationFraction = from.wallInsulationFraction;
			this.roofInsulationFraction = from.roofInsulationFraction;
			this.wallLinerFraction = from.wallLinerFraction;
			this.roofLinerFraction = from.roofLinerFraction;
			this.primaryFramesGalvanizedFraction =
				from.primaryFramesGalvanizedFraction;
			this.secondaryFramesGalvanizedFraction =
				from.secondaryFramesGalvanizedFraction;
			this.guttersAndDownSpoutsFraction = from.guttersAndDownSpoutsFraction;
			this.adminFeesFraction = from.adminFeesFraction;
			this.detailingFeesFraction = from.detailingFeesFraction;
			this.engineeringFeesFraction = from.engineeringFeesFraction;
			this.foundationPlansFeesFraction = from.foundationPlansFeesFraction;
			this.complexDesignFeesFraction = from.complexDesignFeesFraction;
			this.doorsFraction = from.doorsFraction;
			// The property getter and the field hold the same reference, so checking either gives
			// the same result.
			if ( from.MarkupReductions == null )
			{
				this.markupReductions = null;
			}
			else
			{
				// The reductions are cloned through the shared context, not assigned, so that this
				// object and 'from' never share a MarkupReductions instance, and a reductions
				// object reached twice in one graph is cloned only once.
				this.markupReductions =
					( MarkupReductions )from.markupReductions.GraphClone( context );
			}
			// Read-only is copied last, after all the fields are written. Because fields are
			// assigned directly, the order does not matter for this object itself.
			if ( !dataFieldsOnly )
			{
				this.isReadOnly = from.isReadOnly;
			}
		}

		#endregion Public methods

		#endregion ICloneable Members

		#region IGraphCloneable Members

		#region Public methods

		/// <summary>
		/// Create a perfect clone of this object. Take into account a graph
		/// of referenced objects to support cyclic graphs and shared object
		/// references.
		/// </summary>
		/// <param name="context">Context that keeps track of already dealt
		/// with objects on a graph for cycle detection and support for
		/// shared references.</param>
		/// <returns>A perfect clone of this object.</returns>
		public IGraphCloneable GraphClone( GraphCloneContext context ) {
			// The clone is looked up first so that an object reached twice in one graph yields a
			// single shared copy instead of two.
			BuildingMarkup clone = ( BuildingMarkup )context.GetClone( this );
			if ( clone == null )
			{
				clone = new BuildingMarkup();
				// Registration has to come before CopyFrom, so that a cycle leading back to this
				// object during the copy finds this clone and does not recurse forever.
				context.RegisterClone( this, clone );
				// Passing false copies the id and read-only state too, so the clone keeps the same
				// Id as the source.
				clone.CopyFrom( context, this, false );
			}
			return clone;
		}

		#endregion Public methods

		#endregion IGraphCloneable Members

		#region IIdentifiable Members

		#region Public properties

		/// <summary>
		/// The identifier of this building markup.
		/// </summary>
		public Guid Id {
			get {
				return id;
			}
			set {
				// The Id can be changed only while the object is writable.
				AssertWritable();
				id = value;
			}
		}

		#endregion Public properties

		#endregion IIdentifiable Members

		#region IReadOnly Members

		#region Public properties

		/// <summary>
		/// Whether this object is read-only. This means the outside world
		/// cannot change it's data. That doesn't necessarily mean that the
		/// inside won't change anymore. Use this property to make sure that
		/// business logic and the UI don't change an object by accident.
		/// </summary>
		public bool IsReadOnly {
			get {
				return isReadOnly;
			}
		}

		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Set whether this object is read-only.
		/// </summary>
		/// <param name="isReadOnly">Whether the object is read-only.</param>
		/// <param name="applyToChildren">Whether the read-only state should be
		/// applied to all owned objects as well.</param>
		/// <returns>Whether the object was already read-only before.</returns>
		public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren ) {
			// The previous state is returned so a caller can put it back after a temporary lock.
			bool oldIsReadOnly = this.isReadOnly;
			// This is set without checking AssertWritable, because it is the way to unlock the
			// object.
			this.isReadOnly = isReadOnly;
			if ( applyToChildren )
			{
				// Children are changed only when asked, and only if reductions exist. A null
				// reductions object is skipped without error.
				if ( markupReductions != null )
				{
					markupReductions.SetIsReadOnly( isReadOnly, applyToChildren );
				}
			}
			return oldIsReadOnly;
		}

		#endregion Public methods

		#endregion IReadOnly Members

		#region IRevisionable Members

		#region Public methods

		/// <summary>
		/// Create a new (read-write) revision from this object.
		/// </summary>
		/// <returns>Revision.</returns>
		public IRevisionable CreateNewRevision() {
			// CopyFrom( this ) also copies id and isReadOnly, so the revision starts with this
			// object's Id and, if the source was locked, starts locked as well.
			BuildingMarkup revision = new BuildingMarkup();
			revision.CopyFrom( this );
			// Read-only is cleared after the copy, and for owned markup reductions too, so a
			// revision of a locked markup can be edited. The Id stays the same as the source's.
			revision.SetIsReadOnly( false, true );
			return revision;
		}

		#endregion Public methods

		#endregion IRevisionable Members

		#region Private fields

		/// <summary>
		/// Fraction for frames.
		/// </summary>
		private double framesFraction = 0;
		/// <summary>
		/// Fraction for jambs and headers.
		/// </summary>
		private double jambsAndHeadersFraction = 0;
		/// <summary>
		/// Fraction for purins, girts and eave struts.
		/// </summary>
		private double purlinsGirtsAndEaveStrutsFraction = 0;
		/// <summary>
		/// Fraction for roof and wall sheeting.
		/// </summary>
		private double roofAndWallSheetingFraction = 0;
		/// <summary>
		/// Fraction for connection plates.
		/// </summary>
		private double connectionPlatesFraction = 0;
		/// <summary>
		/// Fraction for angles.
		/// </summary>
		private double anglesFraction = 0;
		/// <summary>
		/// Fraction for trim.
		/// </summary>
		private double trimFraction = 0;
		/// <summary>
		/// Fraction for hardware.
		/// </summary>
		private double hardwareFraction = 0;
		/// <summary>
		/// Fraction for fasteners.
		/// </summary>
		private double fastenersFraction = 0;
		/// <summary>
		/// Fraction for wall insulation.
		/// </summary>
		private double wallInsulationFraction = 0;
		/// <summary>
		/// Fraction for roof insulation.
		/// </summary>
		private double roofInsulationFraction = 0;
		/// <summary>
		/// Fraction for wall lining.
		/// </summary>
		private double wallLinerFraction = 0;
		/// <summary>
		/// Fraction for roof lining.
		/// </summary>
		private double roofLinerFraction = 0;
		/// <summary>
		/// Fraction for primary frames, galvanized.
		/// </summary>
		private double primaryFramesGalvanizedFraction = 0;
		/// <summary>
		/// Fraction for secondary frames, galvanized.
		/// </summary>
		private double secondaryFramesGalvanizedFraction = 0;
		/// <summary>
		/// Fraction for gutters and down spouts.
		/// </summary>
		private double guttersAndDownSpoutsFraction = 0;
		/// <summary>
		/// Fraction for administration fees.
		/// </summary>
		private double adminFeesFraction = 0;
		/// <summary>
		/// Fraction for detailing fees.
		/// </summary>
		private double detailingFeesFraction = 0;
		/// <summary>
		/// Fraction for engineering fees.
		/// </summary>
		private double engineeringFeesFraction = 0;
		/// <summary>
		/// Fraction for foundation plan fees.
		/// </summary>
		private double foundationPlansFeesFraction = 0;
		/// <summary>
		/// Fraction for complex design fees.
		/// </summary>
		private double complexDesignFeesFraction = 0;
		/// <summary>
		/// Fraction for doors.
		/// </summary>
		private double doorsFraction = 0;
		/// <summary>
		/// Reductions in markup when the value of an order exceeds a certain
		/// threshold.
		/// </summary>
		private MarkupReductions markupReductions;
		/// <summary>
		/// The unique identifier of this building markup.
		/// </summary>
		private Guid id;
		/// <summary>
		/// Whether this object is read-only.
		/// </summary>
		private bool isReadOnly;

		#endregion Private fields

		#region Public properties

		/// <summary>
		/// Fraction for frames. Some value between 0 and 1 for instance.
		/// </summary>
		public double FramesFraction {
			get {
				return framesFraction;
			}
			set {
				AssertWritable();
				// Equal values return early, so no events are raised. Because of exact ==,
				// assigning NaN always counts as a change.
				if ( framesFraction == value )
					return;
				framesFraction = value;
				// The event is raised only after the field is set, so handlers reading the
				// property see the new value. A null EventArgs is passed to the specific event.
				OnFramesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for jambs and headers. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double JambsAndHeadersFraction {
			get {
				return jambsAndHeadersFraction;
			}
			set {
				AssertWritable();
				if ( jambsAndHeadersFraction == value )
					return;
				jambsAndHeadersFraction = value;
				OnJambsAndHeadersFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for purlins, girts, and eave struts. Some value between
		/// 0 and 1 for instance.
		/// </summary>
		public double PurlinsGirtsAndEaveStrutsFraction {
			get {
				return purlinsGirtsAndEaveStrutsFraction;
			}
			set {
				AssertWritable();
				if ( purlinsGirtsAndEaveStrutsFraction == value )
					return;
				purlinsGirtsAndEaveStrutsFraction = value;
				OnPurlinsGirtsAndEaveStrutsFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for roof and wall sheeting. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double RoofAndWallSheetingFraction {
			get {
				return roofAndWallSheetingFraction;
			}
			set {
				AssertWritable();
				if ( roofAndWallSheetingFraction == value )
					return;
				roofAndWallSheetingFraction = value;
				OnRoofAndWallSheetingFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for connection plates. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double ConnectionPlatesFraction {
			get {
				return connectionPlatesFraction;
			}
			set {
				AssertWritable();
				if ( connectionPlatesFraction == value )
					return;
				connectionPlatesFraction = value;
				OnConnectionPlatesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for angles. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double AnglesFraction {
			get {
				return anglesFraction;
			}
			set {
				AssertWritable();
				if ( anglesFraction == value )
					return;
				anglesFraction = value;
				OnAnglesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for trim. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double TrimFraction {
			get {
				return trimFraction;
			}
			set {
				AssertWritable();
				if ( trimFraction == value )
					return;
				trimFraction = value;
				OnTrimFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for hardware. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double HardwareFraction {
			get {
				return hardwareFraction;
			}
			set {
				AssertWritable();
				if ( hardwareFraction == value )
					return;
				hardwareFraction = value;
				OnHardwareFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for fasteners. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double FastenersFraction {
			get {
				return fastenersFraction;
			}
			set {
				AssertWritable();
				if ( fastenersFraction == value )
					return;
				fastenersFraction = value;
				OnFastenersFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for wall insulation. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double WallInsulationFraction {
			get {
				return wallInsulationFraction;
			}
			set {
				AssertWritable();
				if ( wallInsulationFraction == value )
					return;
				wallInsulationFraction = value;
				OnWallInsulationFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for roof insulation. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double RoofInsulationFraction {
			get {
				return roofInsulationFraction;
			}
			set {
				AssertWritable();
				if ( roofInsulationFraction == value )
					return;
				roofInsulationFraction = value;
				OnRoofInsulationFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for wall lining. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double WallLinerFraction {
			get {
				return wallLinerFraction;
			}
			set {
				AssertWritable();
				if ( wallLinerFraction == value )
					return;
				wallLinerFraction = value;
				OnWallLinerFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for roof lining. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double RoofLinerFraction {
			get {
				return roofLinerFraction;
			}
			set {
				AssertWritable();
				if ( roofLinerFraction == value )
					return;
				roofLinerFraction = value;
				OnRoofLinerFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for primary structure, galvanized. Some value between 0
		/// and 1 for instance.
		/// </summary>
		public double PrimaryFramesGalvanizedFraction {
			get {
				return primaryFramesGalvanizedFraction;
			}
			set {
				AssertWritable();
				if ( primaryFramesGalvanizedFraction == value )
					return;
				primaryFramesGalvanizedFraction = value;
				OnPrimaryFramesGalvanizedFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for secondary structure, galvanized. Some value between 0
		/// and 1 for instance.
		/// </summary>
		public double SecondaryFramesGalvanizedFraction {
			get {
				return secondaryFramesGalvanizedFraction;
			}
			set {
				AssertWritable();
				if ( secondaryFramesGalvanizedFraction == value )
					return;
				secondaryFramesGalvanizedFraction = value;
				OnSecondaryFramesGalvanizedFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for gutters and downspouts. Some value between 0
		/// and 1 for instance.
		/// </summary>
		public double GuttersAndDownSpoutsFraction {
			get {
				return guttersAndDownSpoutsFraction;
			}
			set {
				AssertWritable();
				if ( guttersAndDownSpoutsFraction == value )
					return;
				guttersAndDownSpoutsFraction = value;
				OnGuttersAndDownSpoutsFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for administration fees. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double AdminFeesFraction {
			get {
				return adminFeesFraction;
			}
			set {
				AssertWritable();
				if ( adminFeesFraction == value )
					return;
				adminFeesFraction = value;
				OnAdminFeesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for detailing fees. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double DetailingFeesFraction {
			get {
				return detailingFeesFraction;
			}
			set {
				AssertWritable();
				if ( detailingFeesFraction == value )
					return;
				detailingFeesFraction = value;
				OnDetailingFeesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for engineering fees. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double EngineeringFeesFraction {
			get {
				return engineeringFeesFraction;
			}
			set {
				AssertWritable();
				if ( engineeringFeesFraction == value )
					return;
				engineeringFeesFraction = value;
				OnEngineeringFeesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for foundation plan fees. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double FoundationPlansFeesFraction {
			get {
				return foundationPlansFeesFraction;
			}
			set {
				AssertWritable();
				if ( foundationPlansFeesFraction == value )
					return;
				foundationPlansFeesFraction = value;
				OnFoundationPlansFeesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for complex design fees. Some value between 0 and 1 for
		/// instance.
		/// </summary>
		public double ComplexDesignFeesFraction {
			get {
				return complexDesignFeesFraction;
			}
			set {
				AssertWritable();
				if ( complexDesignFeesFraction == value )
					return;
				complexDesignFeesFraction = value;
				OnComplexDesignFeesFractionChanged( null );
			}
		}
		/// <summary>
		/// Fraction for doors. Some value between 0 and 1 for instance.
		/// </summary>
		public double DoorsFraction {
			get {
				return doorsFraction;
			}
			set {
				AssertWritable();
				if ( doorsFraction == value )
					return;
				doorsFraction = value;
				OnDoorsFractionChanged( null );
			}
		}
		/// <summary>
		/// Markup reductions when the order grows bigger.
		/// </summary>
		public MarkupReductions MarkupReductions {
			get {
				return markupReductions;
			}
			set {
				// No change event exists for this property, so replacing the reductions does not
				// notify listeners.
				AssertWritable();
				// The reference is stored as given, not cloned, so the caller and this object
				// share it.
				markupReductions = value;
			}
		}

		#endregion Public properties
	}
}
