/*
 * Holds a building's steel weights by category, two column clearance points, two optional
 * horizontal clearances and two tape-roll counts, behind a write guard that can freeze the object.
 * Every public setter calls AssertWritable, so once SetIsReadOnly(true, ...) has run, any property
 * assignment throws NotSupportedException. TotalWeight is a stored value, not a computed one: it
 * changes only when it is assigned or when UpdateTotalWeight re-adds the ten category weights.
 * Clone, GraphClone and CreateNewRevision fill new instances through CopyFrom, which leaves the
 * read-only flag unset, so a new copy made by these methods starts writable.
 */
using System;

namespace ALTENOR.Data.Business
{

	/// <summary>
	/// [Serializable] makes the runtime serializer include every field, the read-only flag among
	/// them.
	/// </summary>
	[Serializable]
	public class BuildingMaterials : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
	{
		/// <summary>
		/// Identity only. CopyFrom copies it, but AreValuesEqual does not compare it and operator +
		/// does not carry it into its result.
		/// </summary>
		private Guid C_id;
		/// <summary>
		/// The ten category weights start at zero. They are the terms that UpdateTotalWeight adds,
		/// and three of them also feed ApproximatePrimaryWeight.
		/// </summary>
		private double C_rigidFramesAndEndWallFramesWeight = 0.0;
		private double C_doorJambsAndHeadersWeight = 0.0;
		private double C_purlinsGirtsAndEaveStrutsWeight = 0.0;
		private double C_roofAndWallSheetingWeight = 0.0;
		private double C_connectionPlatesWeight = 0.0;
		private double C_anglesWeight = 0.0;
		private double C_trimWeight = 0.0;
		private double C_diagonalBracingAndSealantWeight = 0.0;
		private double C_accessoriesWeight = 0.0;
		private double C_fastenersWeight = 0.0;
		/// <summary>
		/// Cached total. It goes stale after any category setter runs, until UpdateTotalWeight or
		/// the TotalWeight setter replaces it.
		/// </summary>
		private double C_totalWeight = 0.0;
		/// <summary>
		/// When true, AssertWritable makes every setter throw. Only SetIsReadOnly changes this
		/// flag, and CopyFrom does not copy it.
		/// </summary>
		private bool C_isReadOnly;

		/// <summary>Approximate weight of primary framing material.</summary>
		public double ApproximatePrimaryWeight {
			get {
				// Computed on each read, so unlike TotalWeight it never goes stale. For example,
				// frames 1200, plates 80 and angles 20 give 1300.
				return RigidFramesAndEndWallFramesWeight + ConnectionPlatesWeight + AnglesWeight;
			}
		}

		/// <summary>
		/// Both clearance points default to Point2D.Zero, and operator + does not carry them into
		/// its result, so a sum has zero clearances.
		/// </summary>
		WW.Math.Point2D _rfClearanceLeftColumn  = WW.Math.Point2D.Zero;
		public WW.Math.Point2D RFClearanceLeftColumn { 
			get { 
				return _rfClearanceLeftColumn;
			}
			set { 
				AssertWritable();
				_rfClearanceLeftColumn = value; 
			}
		}

		WW.Math.Point2D _rfClearanceRightColumn = WW.Math.Point2D.Zero;
		public WW.Math.Point2D RFClearanceRightColumn { 
			get { 
				return _rfClearanceRightColumn; 
			}
			set { 
				AssertWritable();
				_rfClearanceRightColumn = value; 
			}
		}
		
		/// <summary>
		/// Null when no clearance is set. AreValuesEqual passes these nullable values to
		/// Comparer.AreApproxEqual.
		/// </summary>
		private double? C_lewRFHorizontalClearance;
		public double? LewRFHorizontalClearance {
			get {
				return C_lewRFHorizontalClearance;
			}
			set {
				AssertWritable();
				C_lewRFHorizontalClearance = value;
			}
		}

		private double? C_rewRFHorizontalClearance;
		public double? RewRFHorizontalClearance {
			get {
				return C_rewRFHorizontalClearance;
			}
			set {
				AssertWritable();
				C_rewRFHorizontalClearance = value;
			}
		}

		/// <summary>
		/// A byte, so the roll count ranges from 0 to 255. AreValuesEqual compares it exactly
		/// rather than approximately.
		/// </summary>
		private byte C_noOfTwoSidedInsulationTapeRolls = 0;
		public byte NoOfTwoSidedInsulationTapeRolls {
			get {
				return C_noOfTwoSidedInsulationTapeRolls;
			}
			set {
				AssertWritable();
				C_noOfTwoSidedInsulationTapeRolls = value;
			}
		}

		private byte C_noOfInsulationPatchTapeRolls = 0;
		public byte NoOfInsulationPatchTapeRolls {
			get {
				return C_noOfInsulationPatchTapeRolls;
			}
			set {
				AssertWritable();
				C_noOfInsulationPatchTapeRolls = value;
			}
		}

		public Guid Id { 
			get { 
				return C_id; 
			}
			set {
				AssertWritable();
				C_id = value;
			}
		}

		public double RigidFramesAndEndWallFramesWeight { 
			get { 
				return C_rigidFramesAndEndWallFramesWeight; 
			}
			set {
				AssertWritable();
				C_rigidFramesAndEndWallFramesWeight = value;
			}
		}

		public double DoorJambsAndHeadersWeight { 
			get { 
				return C_doorJambsAndHeadersWeight; 
			}
			set {
				AssertWritable();
				C_doorJambsAndHeadersWeight = value;
			}
		}

		public double PurlinsGirtsAndEaveStrutsWeight { 
			get { 
				return C_purlinsGirtsAndEaveStrutsWeight; 
			}
			set {
				AssertWritable();
				C_purlinsGirtsAndEaveStrutsWeight = value;
			}
		}

		public double RoofAndWallSheetingWeight { 
			get { 
				return C_roofAndWallSheetingWeight; 
			}
			set {
				AssertWritable();
				C_roofAndWallSheetingWeight = value;
			}
		}

		public double ConnectionPlatesWeight { 
			get { 
				return C_connectionPlatesWeight; 
			}
			set {
				AssertWritable();
				C_connectionPlatesWeight = value;
			}
		}

		public double AnglesWeight { 
			get { 
				return C_anglesWeight; 
			}
			set {
				AssertWritable();
				C_anglesWeight = value;
			}
		}

		public double TrimWeight { 
			get { 
				return C_trimWeight;
			}
			set {
				AssertWritable();
				C_trimWeight = value;
			}
		}

		public double DiagonalBracingAndSealantWeight { 
			get { 
				return C_diagonalBracingAndSealantWeight; 
			}
			set {
				AssertWritable();
				C_diagonalBracingAndSealantWeight = value;
			}
		}

		public double AccessoriesWeight { 
			get { 
				return C_accessoriesWeight; 
			}
			set {
				AssertWritable();
				C_accessoriesWeight = value;
			}
		}

		public double FastenersWeight { 
			get { 
				return C_fastenersWeight; 
			}
			set {
				AssertWritable();
				C_fastenersWeight = value;
			}
		}

		public double TotalWeight { 
			get { 
				return C_totalWeight; 
			}
			// Assigning here stores a value that need not match the sum of the categories, and
			// UpdateTotalWeight later overwrites it.
			set {
				AssertWritable();
				C_totalWeight = value;
			}
		}

		/// <summary>
		/// Re-adds the ten category fields into C_totalWeight. It writes the field directly rather
		/// than through the TotalWeight setter, so it does not call AssertWritable. Example: frames
		/// 1200, sheeting 900, fasteners 50 and all else zero give 2150.
		/// </summary>
		public void UpdateTotalWeight() {
			C_totalWeight = C_rigidFramesAndEndWallFramesWeight +
				C_doorJambsAndHeadersWeight +
				C_purlinsGirtsAndEaveStrutsWeight +
				C_roofAndWallSheetingWeight +
				C_connectionPlatesWeight +
				C_anglesWeight +
				C_trimWeight +
				C_diagonalBracingAndSealantWeight +
				C_accessoriesWeight +
				C_fastenersWeight;
		}

		/// <summary>
		/// Null equals only null. Otherwise each weight and clearance must match within Comparer's
		/// tolerance, and the two roll counts must match exactly; Id is not compared. The object
		/// casts make the null checks reference comparisons.
		/// </summary>
		public static bool AreValuesEqual(BuildingMaterials a, BuildingMaterials b) {
			if ((object) a == null && (object) b == null) {
				return true;
			} else if ((object) a == null || (object) b == null) {
				return false;
			} else {
				// TotalWeight is compared as stored, so two objects with equal categories compare
				// unequal if one of them has a stale total.
				bool result = AreApproxEqual(a.RigidFramesAndEndWallFramesWeight, b.RigidFramesAndEndWallFramesWeight) &&
					AreApproxEqual(a.DoorJambsAndHeadersWeight, b.DoorJambsAndHeadersWeight) &&
					AreApproxEqual(a.PurlinsGirtsAndEaveStrutsWeight, b.PurlinsGirtsAndEaveStrutsWeight) &&
					AreApproxEqual(a.RoofAndWallSheetingWeight, b.RoofAndWallSheetingWeight) &&
					AreApproxEqual(a.ConnectionPlatesWeight, b.ConnectionPlatesWeight) &&
					AreApproxEqual(a.AnglesWeight, b.AnglesWeight) &&
					AreApproxEqual(a.TrimWeight, b.TrimWeight) &&
					AreApproxEqual(a.DiagonalBracingAndSealantWeight, b.DiagonalBracingAndSealantWeight) &&
					AreApproxEqual(a.AccessoriesWeight, b.AccessoriesWeight) &&
					AreApproxEqual(a.FastenersWeight, b.FastenersWeight) &&
					AreApproxEqual(a.TotalWeight, b.TotalWeight) &&
					Comparer.AreApproxEqual(a.RFClearanceLeftColumn, b.RFClearanceLeftColumn) &&
					Comparer.AreApproxEqual(a.RFClearanceRightColumn, b.RFClearanceRightColumn) &&
					Comparer.AreApproxEqual(a.LewRFHorizontalClearance, b.LewRFHorizontalClearance) &&
					Comparer.AreApproxEqual(a.RewRFHorizontalClearance, b.RewRFHorizontalClearance) &&
					a.NoOfTwoSidedInsulationTapeRolls == b.NoOfTwoSidedInsulationTapeRolls &&
					a.NoOfInsulationPatchTapeRolls == b.NoOfInsulationPatchTapeRolls;
				return result;
			}
		}

        /// <summary>
        /// Adds the building materials values together.
        /// </summary>
		public static BuildingMaterials operator + (BuildingMaterials a, BuildingMaterials b) {
			// Returns a new writable object in which only the eleven weight fields are summed. Id,
			// clearances and roll counts keep their defaults. Neither operand may be null.
			BuildingMaterials result = new BuildingMaterials();
			result.C_rigidFramesAndEndWallFramesWeight = a.C_rigidFramesAndEndWallFramesWeight + b.C_rigidFramesAndEndWallFramesWeight;
			result.C_doorJambsAndHeadersWeight = a.C_doorJambsAndHeadersWeight + b.C_doorJambsAndHeadersWeight;
			result.C_purlinsGirtsAndEaveStrutsWeight = a.C_purlinsGirtsAndEaveStrutsWeight + b.C_purlinsGirtsAndEaveStrutsWeight;
			result.C_roofAndWallSheetingWeight = a.C_roofAndWallSheetingWeight + b.C_roofAndWallSheetingWeight;
			result.C_connectionPlatesWeight = a.C_connectionPlatesWeight + b.C_connectionPlatesWeight;
			result.C_anglesWeight = a.C_anglesWeight + b.C_anglesWeight;
			result.C_trimWeight = a.C_trimWeight + b.C_trimWeight;
			result.C_diagonalBracingAndSealantWeight = a.C_diagonalBracingAndSealantWeight + b.C_diagonalBracingAndSealantWeight;
			result.C_accessoriesWeight = a.C_accessoriesWeight + b.C_accessoriesWeight;
			result.C_fastenersWeight = a.C_fastenersWeight + b.C_fastenersWeight;
			// Totals are added as stored, so for example totals 500 and 300 give 800. The result's
			// total equals the sum of its categories only if both operands' totals were current.
			result.C_totalWeight = a.C_totalWeight + b.C_totalWeight;
			return result;
		}

		/// <summary>
		/// Each setter calls this first, so a frozen object throws before any field changes.
		/// </summary>
		protected void AssertWritable() {
			if (C_isReadOnly) {
				throw new System.NotSupportedException("The object is readonly");
			}
		}

		/// <summary>
		/// Delegates to Comparer so that all the weight checks share its tolerance.
		/// </summary>
		private static bool AreApproxEqual(double a, double b) {
			return Comparer.AreApproxEqual(a, b);
		}
		
		/// <summary>
		/// Returns a writable copy, because CopyFrom leaves the new object's read-only flag at
		/// false.
		/// </summary>
		public object Clone() {
			BuildingMaterials clone = new BuildingMaterials();
			clone.CopyFrom(this);
			return clone;
		}

		/// <summary>
		/// Copies every field except C_isReadOnly. A field added to the class must also be added
		/// here, or clones and revisions will lose it.
		/// </summary>
		private void CopyFrom(BuildingMaterials from) {
			C_id = from.C_id;
			C_rigidFramesAndEndWallFramesWeight = from.C_rigidFramesAndEndWallFramesWeight;
			C_doorJambsAndHeadersWeight = from.C_doorJambsAndHeadersWeight;
			C_purlinsGirtsAndEaveStrutsWeight = from.C_purlinsGirtsAndEaveStrutsWeight;
			C_roofAndWallSheetingWeight = from.C_roofAndWallSheetingWeight;
			C_connectionPlatesWeight = from.C_connectionPlatesWeight;
			C_anglesWeight = from.C_anglesWeight;
			C_trimWeight = from.C_trimWeight;
			C_diagonalBracingAndSealantWeight = from.C_diagonalBracingAndSealantWeight;
			C_accessoriesWeight = from.C_accessoriesWeight;
			C_fastenersWeight = from.C_fastenersWeight;
			C_totalWeight = from.C_totalWeight;
			_rfClearanceLeftColumn = from._rfClearanceLeftColumn;
			_rfClearanceRightColumn = from._rfClearanceRightColumn;
			C_lewRFHorizontalClearance = from.C_lewRFHorizontalClearance;
			C_rewRFHorizontalClearance = from.C_rewRFHorizontalClearance;
			C_noOfTwoSidedInsulationTapeRolls = from.C_noOfTwoSidedInsulationTapeRolls;
			C_noOfInsulationPatchTapeRolls = from.C_noOfInsulationPatchTapeRolls;
		}

		/// <summary>
		/// Reuses the clone the context already holds for this object. Otherwise it registers the
		/// new object before copying, so any lookup of this instance in the same context maps to
		/// that new object.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context) {
			BuildingMaterials g = (BuildingMaterials)context.GetClone(this);
			if (g == null) {
				g = new BuildingMaterials();
				context.RegisterClone(this, g);
				g.CopyFrom(this);
			}
			return g;
		}

		public bool IsReadOnly {
			get {
				return C_isReadOnly;
			}
		}

		/// <summary>
		/// Sets only this object's flag and returns the value passed in; the setters read the flag
		/// through AssertWritable.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
			this.C_isReadOnly = isReadOnly;
			return isReadOnly;
		}

		/// <summary>
		/// A fresh GraphCloneContext holds no earlier clones, so the revision is always a new
		/// object, and the next line explicitly makes it writable.
		/// </summary>
		public IRevisionable CreateNewRevision() {
			BuildingMaterials rev = (BuildingMaterials) GraphClone(new GraphCloneContext());
			rev.SetIsReadOnly(false, true);
			return rev;
		}
	}
}
