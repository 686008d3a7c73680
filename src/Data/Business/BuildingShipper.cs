/*
 * Prices truck shipments for one shipper. The weight becomes a truck count, and each truck is
 * charged per km with a floor; the rate and floor can be overridden per location. An optional
 * primary-freight leg is priced from separate rates, with a west-coast variant. Clone and
 * GraphClone deep-copy the Locations list through a GraphCloneContext, so a location reached twice
 * maps to one clone. BuildingShippingPrice holds the price, truck count and distance for both legs
 * of a result.
 */
using System;
using System.Collections.Generic;
namespace ALTENOR.Data.Business {
	[Serializable]
	public class BuildingShipper : IBuildingShipPricing, ICloneable, IGraphCloneable, IIdentifiable {
		private Guid id = Guid.Empty;
		private Guid logicalId = Guid.Empty;
		private int revision;
		private Guid versionId;
		private DateTime validStart;
		private DateTime validEnd;
		private string name = string.Empty;
		private decimal minimumPrice;
		private decimal pricePerKm;
		/// <summary>
		/// The list is exposed without a setter and is never replaced. CopyFrom clears it and
		/// refills it instead.
		/// </summary>
		private List<BuildingShipperLocation> locations = new List<BuildingShipperLocation>();
		/// <summary>
		/// Works together with primaryFreightMinFrameWeight in ApplySplitFreight to decide whether
		/// a shipment is split.
		/// </summary>
		private bool splitFreightLocation;
		private double primaryFreightMinFrameWeight;
		private float primaryFreightLatitude;
		private float primaryFreightLongitude;
		private decimal primaryFreightPricePerKm;
		private decimal primaryFreightPricePerKmWestCoast;
		private decimal primaryFreightMinimumPrice;
		public BuildingShipperType BuildingShipperType { get; set; }
		public decimal FlatRate { get; set; }
		public double FlatRateWeight { get; set; }
		public string FilterState { get; set; }
		public string FilterCountry { get; set; }
		public double FilterRadiusKm { get; set; }
		public override Guid Id {
			get { return id; }
			set { id = value; }
		}
		public Guid LogicalId {
			get { return logicalId; }
			set { logicalId = value; }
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
		public string Name {
			get { return name; }
			set { name = value; }
		}
		public decimal MinimumPrice {
			get { return minimumPrice; }
			set { minimumPrice = value; }
		}
		public decimal PricePerKm {
			get { return pricePerKm; }
			set { pricePerKm = value; }
		}
		public List<BuildingShipperLocation> Locations {
			get { return locations; }
		}
		public bool SplitFreightLocation {
			get { return splitFreightLocation; }
			set { splitFreightLocation = value; }
		}
		public double PrimaryFreightMinFrameWeight {
			get { return primaryFreightMinFrameWeight; }
			set { primaryFreightMinFrameWeight = value; }
		}
		public override float PrimaryFreightLatitude {
			get { return primaryFreightLatitude; }
			set { primaryFreightLatitude = value; }
		}
		public override float PrimaryFreightLongitude {
			get { return primaryFreightLongitude; }
			set { primaryFreightLongitude = value; }
		}
		public decimal PrimaryFreightPricePerKm {
			get { return primaryFreightPricePerKm; }
			set { primaryFreightPricePerKm = value; }
		}
		public decimal PrimaryFreightPricePerKmWestCoast {
			get { return primaryFreightPricePerKmWestCoast; }
			set { primaryFreightPricePerKmWestCoast = value; }
		}
		public decimal PrimaryFreightMinimumPrice {
			get { return primaryFreightMinimumPrice; }
			set { primaryFreightMinimumPrice = value; }
		}
		/// <summary>
		/// Both conditions must hold, and the threshold itself counts. With
		/// primaryFreightMinFrameWeight 5000 and the flag set, a weight of 5000 returns true and
		/// 4999 returns false.
		/// </summary>
		public override bool ApplySplitFreight(double primaryWeight) {
			return SplitFreightLocation && primaryWeight >= primaryFreightMinFrameWeight;
		}
		/// <summary>
		/// The location must be non-null, because its override properties are read. An override
		/// replaces the shipper-wide rate or minimum only when it has a value. Example: pricePerKm
		/// 2, distance 250000 m (250 km) gives 500; a minimum of 600 raises it to 600.
		/// </summary>
		public decimal GetSingleTruckShippingPrice(double distance, BuildingShipperLocation location) {
			decimal price = pricePerKm;
			if (location.PricePerKmOverride.HasValue)
				price = location.PricePerKmOverride.Value;
			// This local shadows the field of the same name, so this.minimumPrice is needed to
			// read the shipper-wide default.
			decimal minimumPrice = this.minimumPrice;
			if (location.MinimumPriceOverride.HasValue)
				minimumPrice = location.MinimumPriceOverride.Value;
			decimal singleTruckPrice = price * (decimal)(distance * 1E-3);
			if (singleTruckPrice < minimumPrice)
				singleTruckPrice = minimumPrice;
			return singleTruckPrice;
		}
		/// <summary>
		/// Only the rate changes with isWestCoast. The primary-freight minimum is always the
		/// shipper-wide value, with no per-location override.
		/// </summary>
		public decimal GetSingleTruckShippingPrimaryPrice(bool isWestCoast, double distance, BuildingShipperLocation location) {
			// Given the destination and shipping information from the building shipper return the
			// shipping price that should be used for a single truck to the primary freight location
			decimal price = primaryFreightPricePerKm;
			if (isWestCoast)
				price = primaryFreightPricePerKmWestCoast;
			decimal primarySingleTruckPrice = price * (decimal)(distance * 1E-3);
			if (primarySingleTruckPrice < primaryFreightMinimumPrice)
				primarySingleTruckPrice = primaryFreightMinimumPrice;
			return primarySingleTruckPrice;
		}
		/// <summary>
		/// Divides the weight by a fixed per-truck divisor and rounds up, so any fraction of a
		/// truckload needs a whole truck. A weight of zero gives zero trucks, and then both
		/// shipping prices come out as zero even though a minimum price is set.
		/// </summary>
		public int GetNumberOfTrucks(double weight) {
			int trucks = (int)Math.Ceiling(weight / 17272.727272727272);
			return trucks;
		}
		/// <summary>
		/// Compares the the <paramref name="a"/> and the <paramref name="b"/> fields.
		/// </summary>
		public static bool AreValuesEqual(BuildingShipper a, BuildingShipper b) {
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;
			// Decimals, floats and strings are compared exactly, and only FlatRateWeight and
			// FilterRadiusKm use a tolerance. The Locations list is not part of the comparison.
			bool areEqual =
				a.Id == b.Id &&
				a.LogicalId == b.LogicalId &&
				a.Revision == b.Revision &&
				a.VersionId == b.VersionId &&
				Comparer.AreEqual(a.ValidStart, b.ValidStart) &&
				Comparer.AreEqual(a.ValidEnd, b.ValidEnd) &&
				a.Name == b.Name &&
				a.MinimumPrice == b.MinimumPrice &&
				a.PricePerKm == b.PricePerKm &&
				a.SplitFreightLocation == b.SplitFreightLocation &&
				a.PrimaryFreightMinFrameWeight == b.PrimaryFreightMinFrameWeight &&
				a.PrimaryFreightLatitude == b.PrimaryFreightLatitude &&
				a.PrimaryFreightLongitude == b.PrimaryFreightLongitude &&
				a.PrimaryFreightPricePerKm == b.PrimaryFreightPricePerKm &&
				a.PrimaryFreightPricePerKmWestCoast == b.PrimaryFreightPricePerKmWestCoast &&
				a.PrimaryFreightMinimumPrice == b.PrimaryFreightMinimumPrice &&
				a.BuildingShipperType == b.BuildingShipperType &&
				a.FlatRate == b.FlatRate &&
				Comparer.AreApproxEqual(a.FlatRateWeight, b.FlatRateWeight) &&
				a.FilterState == b.FilterState &&
				a.FilterCountry == b.FilterCountry &&
				Comparer.AreApproxEqual(a.FilterRadiusKm, b.FilterRadiusKm);
			return areEqual;
		}
		/// <summary>
		/// The total is trucks times the single-truck price, so the per-truck minimum applies once
		/// per truck. Example: 3 trucks at 600 gives 1800.
		/// </summary>
		public override decimal GetShippingPrice(double weight, double distance, BuildingShipperLocation location) {
			int numberOfTrucks = GetNumberOfTrucks(weight);
			decimal singleTruckPrice = GetSingleTruckShippingPrice(distance, location);
			decimal totalPrice = numberOfTrucks * singleTruckPrice;
			return totalPrice;
		}
		/// <summary>
		/// Counts trucks the same way as the main leg, but prices each truck at the primary-freight
		/// rate for the given distance.
		/// </summary>
		public override decimal GetShippingPrimaryPrice(bool isWestCoast, double weight, double distance, BuildingShipperLocation location) {
			int numberOfTrucks = GetNumberOfTrucks(weight);
			decimal singleTruckPrice = GetSingleTruckShippingPrimaryPrice(isWestCoast, distance, location);
			decimal totalPrice = numberOfTrucks * singleTruckPrice;
			return totalPrice;
		}
		public override string ShippingMethodDescription {
			get { return "Standard"; }
		}
		public override void Accept(IBuildingShipPricingVisitor visitor) {
			visitor.Visit(this);
		}
		#region ICloneable Members
		/// <summary>
		/// Each Clone starts a fresh context, so the locations reached from this shipper are cloned
		/// once within this call.
		/// </summary>
		public object Clone() {
			GraphCloneContext context = new GraphCloneContext();
			BuildingShipper n = new BuildingShipper();
			context.RegisterClone(this, n);
			n.CopyFrom(context, this);
			return n;
		}
		/// <summary>
		/// The list is cleared first, so copying into an instance that already has locations
		/// replaces them instead of appending. Each location is cloned through the shared context,
		/// not copied by reference.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, BuildingShipper from) {
			id = from.id;
			logicalId = from.logicalId;
			revision = from.revision;
			versionId = from.versionId;
			validStart = from.validStart;
			validEnd = from.validEnd;
			name = from.name;
			minimumPrice = from.minimumPrice;
			pricePerKm = from.pricePerKm;
			locations.Clear();
			foreach (BuildingShipperLocation location in from.locations) {
				BuildingShipperLocation newLocation = (BuildingShipperLocation)location.GraphClone(context);
				locations.Add(newLocation);
			}
			splitFreightLocation = from.splitFreightLocation;
			primaryFreightMinFrameWeight = from.primaryFreightMinFrameWeight;
			primaryFreightLatitude = from.primaryFreightLatitude;
			primaryFreightLongitude = from.primaryFreightLongitude;
			primaryFreightPricePerKm = from.primaryFreightPricePerKm;
			primaryFreightPricePerKmWestCoast = from.primaryFreightPricePerKmWestCoast;
			primaryFreightMinimumPrice = from.primaryFreightMinimumPrice;
			BuildingShipperType = from.BuildingShipperType;
			FlatRate = from.FlatRate;
			FlatRateWeight = from.FlatRateWeight;
			FilterState = from.FilterState;
			FilterCountry = from.FilterCountry;
			FilterRadiusKm = from.FilterRadiusKm;
		}
		/// <summary>
		/// The clone is registered before it is filled, for the same cycle-safety reason as in
		/// Clone.
		/// </summary>
		public override IGraphCloneable GraphClone(GraphCloneContext context) {
			BuildingShipper n = (BuildingShipper)context.GetClone(this);
			if (n == null) {
				n = new BuildingShipper();
				context.RegisterClone(this, n);
				n.CopyFrom(context, this);
			}
			return n;
		}
		#endregion
		#region filters
		/// <summary>
		/// True as soon as any one filter is set: a positive radius, a non-empty state or a
		/// non-empty country.
		/// </summary>
		public bool HasFilter {
			get { return FilterRadiusKm > 0 || !string.IsNullOrEmpty(FilterState) || !string.IsNullOrEmpty(FilterCountry); }
		}
		#endregion
	}
	/// <summary>
	/// A plain result holder with no logic, holding the price, truck count and distance for the
	/// main leg and for the primary leg.
	/// </summary>
	[Serializable]
	public class BuildingShippingPrice {
		public decimal Price { get; set; }
		public int NrOfTrucks { get; set; }
		public double Distance { get; set; }
		public decimal PrimaryPrice { get; set; }
		public int PrimaryNrOfTrucks { get; set; }
		public double PrimaryDistance { get; set; }
	}
}
