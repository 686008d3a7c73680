/*
 * Prices a west-coast shipping method with three weight tiers, plus a per-kilometre surcharge
 * beyond a base range. The method never uses split freight, so the primary-freight members return
 * false or zero and ignore writes. Callers set the rates through properties and then call
 * GetShippingPrice. AreValuesEqual compares the doubles and the prices with tolerance-based
 * helpers. GraphClone first looks in the shared context for an existing clone, and makes and
 * registers a new one only if none is found.
 */
using System;
using System.Data.SqlClient;
namespace ALTENOR.Data.Business {
	[Serializable]
	public class BuildingShipPricingWestCoast : IBuildingShipPricing, IGraphCloneable {
		private Guid id;
		private int revision;
		private Guid versionId;
		private DateTime validStart;
		private DateTime validEnd;
		private double baseRangeInKm;
		private decimal extraCostPerKm;
		private double maxWeight1;
		private decimal baseCost1;
		private decimal extraCostPerKg1;
		private double maxWeight2;
		private decimal baseCost2;
		private decimal baseCost3;
		public override Guid Id {
			get { return id; }
			set { id = value; }
		}
		public override int Revision {
			get { return revision; }
			set { revision = value; }
		}
		public Guid VersionId {
			get { return versionId; }
			set { versionId = value; }
		}
		public DateTime ValidStart {
			get { return validStart; }
			set { validStart = value; }
		}
		public DateTime ValidEnd {
			get { return validEnd; }
			set { validEnd = value; }
		}
		public double BaseRangeInKm {
			get { return baseRangeInKm; }
			set { baseRangeInKm = value; }
		}
		public decimal ExtraCostPerKm {
			get { return extraCostPerKm; }
			set { extraCostPerKm = value; }
		}
		public double MaxWeight1 {
			get { return maxWeight1; }
			set { maxWeight1 = value; }
		}
		public decimal BaseCost1 {
			get { return baseCost1; }
			set { baseCost1 = value; }
		}
		public decimal ExtraCostPerKg1 {
			get { return extraCostPerKg1; }
			set { extraCostPerKg1 = value; }
		}
		public double MaxWeight2 {
			get { return maxWeight2; }
			set { maxWeight2 = value; }
		}
		public decimal BaseCost2 {
			get { return baseCost2; }
			set { baseCost2 = value; }
		}
		public decimal BaseCost3 {
			get { return baseCost3; }
			set { baseCost3 = value; }
		}
		/// <summary>
		/// Split freight never applies here, whatever the weight, so callers always take the
		/// single-leg price from GetShippingPrice.
		/// </summary>
		public override bool ApplySplitFreight(double primaryWeight) {
			return false;
		}
		/// <summary>
		/// Compares the the <paramref name="a"/> and the <paramref name="b"/> fields.
		/// </summary>
		public static bool AreValuesEqual(BuildingShipPricingWestCoast a, BuildingShipPricingWestCoast b) {
			// Two nulls count as equal and one null as unequal, so the field comparisons below
			// only run on two real instances.
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;
			// Identifiers use exact equality, dates go through Comparer.AreEqual, weights and
			// ranges through AreApproxEqual, and money through ArePricesEqual.
			bool areEqual =
				a.Id == b.Id &&
				a.Revision == b.Revision &&
				a.VersionId == b.VersionId &&
				Comparer.AreEqual(a.ValidStart, b.ValidStart) &&
				Comparer.AreEqual(a.ValidEnd, b.ValidEnd) &&
				Comparer.AreApproxEqual(a.BaseRangeInKm, b.BaseRangeInKm) &&
				Comparer.ArePricesEqual(a.ExtraCostPerKm, b.ExtraCostPerKm) &&
				Comparer.AreApproxEqual(a.MaxWeight1, b.MaxWeight1) &&
				Comparer.ArePricesEqual(a.BaseCost1, b.BaseCost1) &&
				Comparer.ArePricesEqual(a.ExtraCostPerKg1, b.ExtraCostPerKg1) &&
				Comparer.AreApproxEqual(a.MaxWeight2, b.MaxWeight2) &&
				Comparer.ArePricesEqual(a.BaseCost2, b.BaseCost2) &&
				Comparer.ArePricesEqual(a.BaseCost3, b.BaseCost3);
			return areEqual;
		}
		/// <summary>
		/// Multiplying distance by 1E-3 gives kilometres, so distance is expected in metres. Only
		/// the part beyond BaseRangeInKm is charged per km. Math.Max keeps that part at zero inside
		/// the base range, so the surcharge is never negative.
		/// </summary>
		public override decimal GetShippingPrice(double weight, double distance, BuildingShipperLocation location) {
			double distanceInKm = distance * 1E-3;
			decimal price;
			// The first tier applies only when weight is strictly below maxWeight1 and is charged
			// per kg. Example: weight 100, extraCostPerKg1 2, baseCost1 50, distance 150000 (150
			// km), BaseRangeInKm 100, extraCostPerKm 1 gives 100*2 + 50 + 1*50 = 300.
			if (weight < maxWeight1) {
				price = (decimal)weight * extraCostPerKg1 + baseCost1 + extraCostPerKm * (decimal)Math.Max(0, distanceInKm - BaseRangeInKm);
			}
			else if (weight <= maxWeight2) {
				// A weight exactly equal to maxWeight1, or up to and including maxWeight2, lands
				// here. In this tier the weight has no effect and only the flat baseCost2 plus the
				// distance surcharge is charged.
				price = baseCost2 + extraCostPerKm * (decimal)Math.Max(0, distanceInKm - BaseRangeInKm);
			}
			else {
				// Any weight above maxWeight2 pays the flat baseCost3 plus the same distance
				// surcharge, again whatever the weight.
				price = baseCost3 + extraCostPerKm * (decimal)Math.Max(0, distanceInKm - BaseRangeInKm);
			}
			return price;
		}
		public override string ShippingMethodDescription {
			get { return "West coast (Brightstone only, Lathrop)"; }
		}
		public override void Accept(IBuildingShipPricingVisitor visitor) {
			visitor.Visit(this);
		}
		#region IGraphCloneable Members
		/// <summary>
		/// The new instance is registered before CopyFrom runs, so a cycle back to this object
		/// resolves to the same clone instead of recursing.
		/// </summary>
		public override IGraphCloneable GraphClone(GraphCloneContext context) {
			BuildingShipPricingWestCoast s = (BuildingShipPricingWestCoast)context.GetClone(this);
			if (s == null) {
				s = new BuildingShipPricingWestCoast();
				context.RegisterClone(this, s);
				s.CopyFrom(context, this);
			}
			return s;
		}
		/// <summary>
		/// Each field is copied by assignment. None of them refer to other graph objects, so the
		/// context is not consulted.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, BuildingShipPricingWestCoast from) {
			id = from.id;
			revision = from.revision;
			versionId = from.versionId;
			validStart = from.validStart;
			validEnd = from.validEnd;
			baseRangeInKm = from.baseRangeInKm;
			extraCostPerKm = from.extraCostPerKm;
			maxWeight1 = from.maxWeight1;
			baseCost1 = from.baseCost1;
			extraCostPerKg1 = from.extraCostPerKg1;
			maxWeight2 = from.maxWeight2;
			baseCost2 = from.baseCost2;
			baseCost3 = from.baseCost3;
		}
		#endregion
		/// <summary>
		/// Always zero, which matches ApplySplitFreight always being false.
		/// </summary>
		public override decimal GetShippingPrimaryPrice(bool isWestCoast, double primaryWeight, double distance, BuildingShipperLocation buildingShipperLocation) {
			//West coast doesn't support split shipping
			return 0;
		}
		/// <summary>
		/// Coordinates read as zero, and the setter discards the value it is given.
		/// </summary>
		public override float PrimaryFreightLatitude {
			get { return 0; }
			set { return; }
		}
		public override float PrimaryFreightLongitude {
			get { return 0; }
			set { return; }
		}
	}
}
