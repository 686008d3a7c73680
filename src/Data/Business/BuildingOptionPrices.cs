/*
 * Holds fifteen option prices for a building as decimals, behind the same kind of read-only write
 * guard as BuildingMaterials. The arithmetic operators and AssignSumOf combine price sets field by
 * field, and SumForBuilding and SumForJob use them to total a building's pricing layers and then a
 * job's buildings. Every public setter calls AssertWritable and throws NotSupportedException once
 * the object is read-only, but AssignSumOf and Add write the fields directly. CopyFrom copies the
 * read-only flag too, so GraphClone of a frozen object yields a frozen copy, whereas
 * CreateNewRevision clears the flag afterwards.
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class BuildingOptionPrices : IGraphCloneable, IRevisionable, IIdentifiable
	{
		/// <summary>
		/// Identity only. AssignSumOf, the operators and AreValuesEqual ignore it, so sums and
		/// negations keep their default Id.
		/// </summary>
		private Guid C_id;
		/// <summary>
		/// All fifteen prices are decimal, so sums and negations are exact. They start at zero,
		/// which makes a new object the identity for addition.
		/// </summary>
		private decimal C_threeInchWallInsulation = 0M;
		private decimal C_fourInchWallInsulation = 0M;
		private decimal C_sixInchWallInsulation = 0M;
		private decimal C_threeInchRoofInsulation = 0M;
		private decimal C_fourInchRoofInsulation = 0M;
		private decimal C_sixInchRoofInsulation = 0M;
		private decimal C_eightFootWallLiner = 0M;
		private decimal C_fullWallLiner = 0M;
		private decimal C_roofLiner = 0M;
		private decimal C_primaryFramesGalvanized  = 0M;
		private decimal C_secondaryFramesGalvanized  = 0M;
		private decimal C_roofColor = 0M;
		private decimal C_guttersAndDownspouts = 0M;
		private decimal C_coverTrim = 0M;
		private decimal C_erectionCost = 0M;
		/// <summary>
		/// Unlike in BuildingMaterials, CopyFrom copies this flag, so a graph clone inherits the
		/// frozen state.
		/// </summary>
		private bool C_isReadOnly;

		public Guid Id {
			get {
				return C_id;
			}
			set {
				AssertWritable();
				C_id = value;
			}
		}

		/// <summary>
		/// The cost of 3" wall insulation for the whole building
		/// </summary>
		public decimal ThreeInchWallInsulation { 
			get { 
				return C_threeInchWallInsulation; 
			}
			set {
				AssertWritable();
				C_threeInchWallInsulation = value;
			}
		}

		/// <summary>
		/// The cost of 4" wall insulation for the whole building
		/// </summary>
		public decimal FourInchWallInsulation {
			get { 
				return C_fourInchWallInsulation; 
			}
			set {
				AssertWritable();
				C_fourInchWallInsulation = value;
			}
		}

		/// <summary>
		/// The cost of 6" wall insulation for the whole building
		/// </summary>
		public decimal SixInchWallInsulation {
			get { 
				return C_sixInchWallInsulation;
			}
			set {
				AssertWritable();
				C_sixInchWallInsulation = value;
			}
		}

		/// <summary>
		/// The cost of 3" roof insulation for the whole building
		/// </summary>
		public decimal ThreeInchRoofInsulation {
			get { 
				return C_threeInchRoofInsulation;
			}
			set {
				AssertWritable();
				C_threeInchRoofInsulation = value;
			}
		}

		/// <summary>
		/// The cost of 4" roof insulation for the whole building
		/// </summary>
		public decimal FourInchRoofInsulation {
			get { 
				return C_fourInchRoofInsulation;
			}
			set {
				AssertWritable();
				C_fourInchRoofInsulation = value;
			}
		}

		/// <summary>
		/// The cost of 6" roof insulation for the whole building
		/// </summary>
		public decimal SixInchRoofInsulation {
			get { 
				return C_sixInchRoofInsulation;
			}
			set {
				AssertWritable();
				C_sixInchRoofInsulation = value;
			}
		}

		/// <summary>
		/// The cost of an 8' wall liner for the whole building
		/// </summary>
		public decimal EightFootWallLiner {
			get { 
				return C_eightFootWallLiner; 
			}
			set {
				AssertWritable();
				C_eightFootWallLiner = value;
			}
		}

		/// <summary>
		/// The cost of a full-height wall liner for the whole building
		/// </summary>
		public decimal FullWallLiner {
			get { 
				return C_fullWallLiner;
			}
			set {
				AssertWritable();
				C_fullWallLiner = value;
			}
		}

		/// <summary>
		/// The cost of roof liner for the whole building
		/// </summary>
		public decimal RoofLiner {
			get { 
				return C_roofLiner; 
			}
			set {
				AssertWritable();
				C_roofLiner = value;
			}
		}

		/// <summary>
		/// The cost of galvanized primary frames.
		/// </summary>
		public decimal PrimaryFramesGalvanized  {
			get { 
				return C_primaryFramesGalvanized;
			}
			set {
				AssertWritable();
				C_primaryFramesGalvanized = value;
			}
		}

		public decimal SecondaryFramesGalvanized  {
			get { 
				return C_secondaryFramesGalvanized;
			}
			set {
				AssertWritable();
				C_secondaryFramesGalvanized = value;
			}
		}

		/// <summary>
		/// The cost of the roof color option.
		/// </summary>
		public decimal RoofColor { 
			get { 
				return C_roofColor; 
			}
			set {
				AssertWritable();
				C_roofColor = value;
			}
		}

		/// <summary>
		/// The cost of gutters and downspouts for the whole building
		/// </summary>
		public decimal GuttersAndDownspouts {
			get { 
				return C_guttersAndDownspouts;
			}
			set {
				AssertWritable();
				C_guttersAndDownspouts = value;
			}
		}

		/// <summary>
		/// The cost of cover trim for the whole building
		/// </summary>
		public decimal CoverTrim {
			get { 
				return C_coverTrim;
			}
			set {
				AssertWritable();
				C_coverTrim = value;
			}
		}

		/// <summary>
		/// AssignSumOf, negation and equality treat this field like the option prices, so job
		/// totals include erection cost.
		/// </summary>
		public decimal ErectionCost { 
			get { 
				return C_erectionCost;
			}
			set {
				AssertWritable();
				C_erectionCost = value;
			}
		}

		/// <summary>
		/// Returns a new writable object with each price summed, modifying neither operand; neither
		/// operand may be null. Because it allocates each time, += in the summing loops rebinds the
		/// variable to a new object.
		/// </summary>
		public static BuildingOptionPrices operator + (BuildingOptionPrices a, BuildingOptionPrices b) {
			BuildingOptionPrices result = new BuildingOptionPrices();
			result.AssignSumOf(a, b);
			return result;
		}

		/// <summary>
		/// Subtracts by adding the unary negation of b, which allocates an extra object. For
		/// example, RoofLiner 500 minus 200 becomes 500 + (-200) = 300.
		/// </summary>
		public static BuildingOptionPrices operator - (BuildingOptionPrices a, BuildingOptionPrices b) {
			BuildingOptionPrices result = new BuildingOptionPrices();
			result.AssignSumOf(a, -b);
			return result;
		}

		/// <summary>
		/// Overwrites this object's fifteen prices with the per-field sums and leaves Id and the
		/// read-only flag untouched. It writes the fields directly, so it does not call
		/// AssertWritable. Each field is read before it is written, so a or b may be this object
		/// itself.
		/// </summary>
		public void AssignSumOf(BuildingOptionPrices a, BuildingOptionPrices b) {
			C_threeInchWallInsulation = a.C_threeInchWallInsulation + b.C_threeInchWallInsulation;
			C_fourInchWallInsulation = a.C_fourInchWallInsulation + b.C_fourInchWallInsulation;
			C_sixInchWallInsulation = a.C_sixInchWallInsulation + b.C_sixInchWallInsulation;
			C_threeInchRoofInsulation = a.C_threeInchRoofInsulation + b.C_threeInchRoofInsulation;
			C_fourInchRoofInsulation = a.C_fourInchRoofInsulation + b.C_fourInchRoofInsulation;
			C_sixInchRoofInsulation = a.C_sixInchRoofInsulation + b.C_sixInchRoofInsulation;
			C_eightFootWallLiner = a.C_eightFootWallLiner + b.C_eightFootWallLiner;
			C_fullWallLiner = a.C_fullWallLiner + b.C_fullWallLiner;
			C_roofLiner = a.C_roofLiner + b.C_roofLiner;
			C_primaryFramesGalvanized = a.C_primaryFramesGalvanized + b.C_primaryFramesGalvanized;
			C_secondaryFramesGalvanized = a.C_secondaryFramesGalvanized + b.C_secondaryFramesGalvanized;
			C_roofColor = a.C_roofColor + b.C_roofColor;
			C_guttersAndDownspouts = a.C_guttersAndDownspouts + b.C_guttersAndDownspouts;
			C_coverTrim = a.C_coverTrim + b.C_coverTrim;
			C_erectionCost = a.C_erectionCost + b.C_erectionCost;
		}

		/// <summary>
		/// Mutates this object instead of allocating, unlike operator +. For example, x.Add(x)
		/// doubles every price.
		/// </summary>
		public void Add(BuildingOptionPrices buildingOptionPrices) {
			AssignSumOf(this, buildingOptionPrices);
		}

		/// <summary>
		/// Starts from all-zero prices and adds each building's layer total, so a job with no
		/// buildings yields zeros. The same exclusion count applies to every building.
		/// </summary>
		public static BuildingOptionPrices SumForJob(Job job, int noOfPricingLayersToBeExcluded) {
			BuildingOptionPrices jobPrices = new BuildingOptionPrices();
			foreach (JobBuilding building in job.Buildings) {
				jobPrices += SumForBuilding(building, noOfPricingLayersToBeExcluded);
			}
			return jobPrices;
		}

		public static BuildingOptionPrices SumForBuilding(JobBuilding jobBuilding, int noOfPricingLayersToBeExcluded) {
			BuildingOptionPrices buildingPrices = new BuildingOptionPrices();

			// Includes the first Count minus n layers by index and drops the last n. For example,
			// 5 layers with n = 2 sum indices 0, 1 and 2. With n at or above Count the loop does
			// not run and the result is all zeros. A negative n makes the bound exceed Count, and
			// the indexer then goes past the end.
			int noOfIncludedLayers = jobBuilding.BuildingPricesLayers.Count - noOfPricingLayersToBeExcluded;
			for (int i = 0; i < noOfIncludedLayers; i++) {
				BuildingOptionPrices layerPrices = jobBuilding.BuildingPricesLayers[i].BuildingOptionPrices;
				// Layers with no option prices are skipped, which gives the same totals as adding
				// zeros.
				if (layerPrices != null) {
					buildingPrices += layerPrices;
				}
			}

			return buildingPrices;
		}

		/// <summary>
		/// Negates each of the fifteen prices into a new object, leaving Id and the read-only flag
		/// at their defaults. Binary minus relies on this.
		/// </summary>
		public static BuildingOptionPrices operator - (BuildingOptionPrices a) {
			BuildingOptionPrices inverted = new BuildingOptionPrices();
			inverted.C_threeInchWallInsulation = -a.C_threeInchWallInsulation;
			inverted.C_fourInchWallInsulation = -a.C_fourInchWallInsulation;
			inverted.C_sixInchWallInsulation = -a.C_sixInchWallInsulation;
			inverted.C_threeInchRoofInsulation = -a.C_threeInchRoofInsulation;
			inverted.C_fourInchRoofInsulation = -a.C_fourInchRoofInsulation;
			inverted.C_sixInchRoofInsulation = -a.C_sixInchRoofInsulation;
			inverted.C_eightFootWallLiner = -a.C_eightFootWallLiner;
			inverted.C_fullWallLiner = -a.C_fullWallLiner;
			inverted.C_roofLiner = -a.C_roofLiner;
			inverted.C_primaryFramesGalvanized = -a.C_primaryFramesGalvanized;
			inverted.C_secondaryFramesGalvanized = -a.C_secondaryFramesGalvanized;
			inverted.C_roofColor = -a.C_roofColor;
			inverted.C_guttersAndDownspouts = -a.C_guttersAndDownspouts;
			inverted.C_coverTrim = -a.C_coverTrim;
			inverted.C_erectionCost = -a.C_erectionCost;
			return inverted;
		}

		/// <summary>
		/// Null equals only null. Otherwise each price must match under Comparer.ArePricesEqual; Id
		/// and read-only state are not compared. The object casts make the null checks reference
		/// comparisons.
		/// </summary>
		public static bool AreValuesEqual(BuildingOptionPrices a, BuildingOptionPrices b) {
			if ((object) a == null && (object) b == null) {
				return true;
			} else if ((object) a == null || (object) b == null){
				return false;
			} else {
				bool result =
					Comparer.ArePricesEqual(a.ThreeInchWallInsulation, b.ThreeInchWallInsulation) &&
					Comparer.ArePricesEqual(a.FourInchWallInsulation, b.FourInchWallInsulation) &&
					Comparer.ArePricesEqual(a.SixInchWallInsulation, b.SixInchWallInsulation) &&
					Comparer.ArePricesEqual(a.ThreeInchRoofInsulation, b.ThreeInchRoofInsulation) &&
					Comparer.ArePricesEqual(a.FourInchRoofInsulation, b.FourInchRoofInsulation) &&
					Comparer.ArePricesEqual(a.SixInchRoofInsulation, b.SixInchRoofInsulation) &&
					Comparer.ArePricesEqual(a.EightFootWallLiner, b.EightFootWallLiner) &&
					Comparer.ArePricesEqual(a.FullWallLiner, b.FullWallLiner) &&
					Comparer.ArePricesEqual(a.RoofLiner, b.RoofLiner) &&
					Comparer.ArePricesEqual(a.PrimaryFramesGalvanized, b.PrimaryFramesGalvanized) &&
					Comparer.ArePricesEqual(a.SecondaryFramesGalvanized, b.SecondaryFramesGalvanized) &&
					Comparer.ArePricesEqual(a.RoofColor, b.RoofColor) &&
					Comparer.ArePricesEqual(a.GuttersAndDownspouts, b.GuttersAndDownspouts) &&
					Comparer.ArePricesEqual(a.CoverTrim, b.CoverTrim) &&
					Comparer.ArePricesEqual(a.ErectionCost, b.ErectionCost);
				return result;
			}
		}

		/// <summary>
		/// Each setter calls this first, so a frozen object throws before any price changes.
		/// </summary>
		protected void AssertWritable() {
			if (C_isReadOnly) {
				throw new System.NotSupportedException("The object is readonly");
			}
		}

		public bool IsReadOnly {
			get {
				return C_isReadOnly;
			}
		}

		/// <summary>
		/// Sets only this object's flag and returns the value passed in.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
			this.C_isReadOnly = isReadOnly;
			return isReadOnly;
		}

		/// <summary>
		/// Copies directly rather than through GraphClone. Because CopyFrom also copies the
		/// read-only flag, the SetIsReadOnly(false, ...) call is what makes a revision of a frozen
		/// object writable.
		/// </summary>
		public IRevisionable CreateNewRevision() {
			BuildingOptionPrices rev = new BuildingOptionPrices();
			rev.CopyFrom(this);
			rev.SetIsReadOnly(false, true);
			return rev;
		}

		/// <summary>
		/// Returns the clone already registered for this object in the context; otherwise it
		/// registers a new one before copying. The copy inherits the read-only flag, so a frozen
		/// original gives a frozen clone.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context) {
			BuildingOptionPrices g = (BuildingOptionPrices)context.GetClone(this);
			if (g == null) {
				g = new BuildingOptionPrices();
				context.RegisterClone(this, g);
				g.CopyFrom(this);
			}
			return g;
		}

		/// <summary>
		/// Copies every field, C_isReadOnly included. A new price field must be added here, in
		/// AssignSumOf, in unary minus and in AreValuesEqual to take part in copies, sums and
		/// comparisons.
		/// </summary>
		private void CopyFrom(BuildingOptionPrices from) {
			C_id = from.C_id;
			C_threeInchWallInsulation = from.C_threeInchWallInsulation;
			C_fourInchWallInsulation = from.C_fourInchWallInsulation;
			C_sixInchWallInsulation = from.C_sixInchWallInsulation;
			C_threeInchRoofInsulation = from.C_threeInchRoofInsulation;
			C_fourInchRoofInsulation = from.C_fourInchRoofInsulation;
			C_sixInchRoofInsulation = from.C_sixInchRoofInsulation;
			C_eightFootWallLiner = from.C_eightFootWallLiner;
			C_fullWallLiner = from.C_fullWallLiner;
			C_roofLiner = from.C_roofLiner;
			C_primaryFramesGalvanized = from.C_primaryFramesGalvanized;
			C_secondaryFramesGalvanized = from.C_secondaryFramesGalvanized;
			C_roofColor = from.C_roofColor;
			C_guttersAndDownspouts = from.C_guttersAndDownspouts;
			C_coverTrim = from.C_coverTrim;
			C_erectionCost = from.C_erectionCost;
			C_isReadOnly = from.C_isReadOnly;
		}
	}
}
