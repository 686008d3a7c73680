/*
 * Declares the abstract contract for building shipping price calculators and an insulation shipper
 * record with per-km pricing, freight thresholds, per-thickness insulation prices and a list of
 * locations. InsulationShipper copies itself through a GraphCloneContext: Clone and GraphClone
 * both register the new instance before CopyFrom runs, and CopyFrom clones each location through
 * the same context so shared or cyclic references map to one copy.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ALTENOR.Presentation;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Abstract contract for a building shipping calculator: prices by weight, distance and shipper
    /// location, decides on split freight from the primary weight, exposes the primary freight
    /// coordinates and accepts a visitor.
    /// </summary>
    [Serializable]
    public abstract class IBuildingShipPricing : IGraphCloneable, IIdentifiable
    {
        public abstract decimal GetShippingPrice(double weight, double distance, BuildingShipperLocation buildingShipperLocation);
        public abstract bool ApplySplitFreight(double primaryWeight);
        public abstract decimal GetShippingPrimaryPrice(bool isWestCoast, double primaryWeight, double distance, BuildingShipperLocation buildingShipperLocation);
        public abstract float PrimaryFreightLatitude { get; set; }
        public abstract float PrimaryFreightLongitude { get; set; }
        public abstract void Accept(IBuildingShipPricingVisitor visitor);
        public abstract string ShippingMethodDescription { get; }

        public abstract Guid Id { get; set; }
        public abstract int Revision { get; set; }
        public abstract IGraphCloneable GraphClone(GraphCloneContext context);
    }

    /// <summary>
    /// Insulation shipper keyed by Id for this record and LogicalId across revisions, valid between
    /// ValidStart and ValidEnd.
    /// </summary>
    [Serializable]
    public class InsulationShipper : ICloneable, IGraphCloneable, IIdentifiable
    {
        private Guid id = Guid.Empty;
        private Guid logicalId = Guid.Empty;
        private int revision;
        private Guid versionId;
        /// <summary>
        /// Defaults span the full SQL date range, so a new shipper is valid at any storable date
        /// until narrowed.
        /// </summary>
        private DateTime validStart = DateTimeUtil.SqlDateTimeMin;
        private DateTime validEnd = DateTimeUtil.SqlDateTimeMax;
        private string name = string.Empty;
        private decimal minimumPrice;
        private decimal pricePerKm;
        /// <summary>
        /// Created once and exposed only through a getter, so callers change it in place; CopyFrom
        /// clears and refills it.
        /// </summary>
        private List<InsulationShipperLocation> locations = new List<InsulationShipperLocation>();

        // Close Freight
        public decimal CloseFreightMaximumPrice { get; set; }
        public double CloseFreightDistanceKm { get; set; }

        public decimal FreightOrderSizeCutoff { get; set; }
        public decimal FuelSurchargePercent { get; set; }

        public decimal InsulationPrice3InchPerMeter { get; set; }
        public decimal InsulationPrice4InchPerMeter { get; set; }
        public decimal InsulationPrice6InchPerMeter { get; set; }

        // Prices for orders over FreightOrderSizeCutoff
        public decimal InsulationPrice3InchPerMeterLargeOrder { get; set; }
        public decimal InsulationPrice4InchPerMeterLargeOrder { get; set; }
        public decimal InsulationPrice6InchPerMeterLargeOrder { get; set; }

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public Guid LogicalId
        {
            get
            {
                return logicalId;
            }
            set
            {
                logicalId = value;
            }
        }

        public int Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
            }
        }

        public Guid VersionId
        {
            get
            {
                return versionId;
            }
            set
            {
                versionId = value;
            }
        }

        public DateTime ValidStart
        {
            get
            {
                return validStart;
            }
            set
            {
                validStart = value;
            }
        }

        public DateTime ValidEnd
        {
            get
            {
                return validEnd;
            }
            set
            {
                validEnd = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [Obsolete("Obsolete, replaced by CloseFreightMaximumPrice.")]
        public decimal MinimumPrice
        {
            get
            {
                return minimumPrice;
            }
            set
            {
                minimumPrice = value;
            }
        }

        public decimal PricePerKm
        {
            get
            {
                return pricePerKm;
            }
            set
            {
                pricePerKm = value;
            }
        }

        public List<InsulationShipperLocation> Locations
        {
            get
            {
                return locations;
            }
        }

        /// <summary>
        /// Scales distance by 0.001 before multiplying by the per-km price, then floors the result
        /// at minimumPrice. With pricePerKm 2 and distance 150000, the price is 300; if
        /// minimumPrice is 400, the result is 400.
        /// </summary>
        public decimal GetSingleTruckShippingPrice(double distance)
        {
            decimal result = pricePerKm * (decimal)(distance * 0.001);
            if (result < minimumPrice)
                result = minimumPrice;

            return result;
        }

        /// <summary>
        /// Registers this object against the new instance before copying, so locations that refer
        /// back to this shipper resolve to the clone.
        /// </summary>
        public object Clone()
        {
            GraphCloneContext context = new GraphCloneContext();
            InsulationShipper result = new InsulationShipper();
            context.RegisterClone(this, result);
            result.CopyFrom(context, this);

            return result;
        }

        /// <summary>
        /// Copies all scalar values directly, then rebuilds the location list from clones made
        /// through the shared context.
        /// </summary>
        private void CopyFrom(GraphCloneContext context, InsulationShipper from)
        {
            id = from.id;
            logicalId = from.logicalId;
            revision = from.revision;
            versionId = from.versionId;
            validStart = from.validStart;
            validEnd = from.validEnd;
            name = from.name;
            minimumPrice = from.minimumPrice;
            pricePerKm = from.pricePerKm;
            CloseFreightMaximumPrice = from.CloseFreightMaximumPrice;
            CloseFreightDistanceKm = from.CloseFreightDistanceKm;
            FreightOrderSizeCutoff = from.FreightOrderSizeCutoff;
            FuelSurchargePercent = from.FuelSurchargePercent;
            InsulationPrice3InchPerMeter = from.InsulationPrice3InchPerMeter;
            InsulationPrice4InchPerMeter = from.InsulationPrice4InchPerMeter;
            InsulationPrice6InchPerMeter = from.InsulationPrice6InchPerMeter;
            InsulationPrice3InchPerMeterLargeOrder = from.InsulationPrice3InchPerMeterLargeOrder;
            InsulationPrice4InchPerMeterLargeOrder = from.InsulationPrice4InchPerMeterLargeOrder;
            InsulationPrice6InchPerMeterLargeOrder = from.InsulationPrice6InchPerMeterLargeOrder;
            // Cleared first so the source's locations replace any existing ones instead of being
            // appended.
            locations.Clear();
            foreach (InsulationShipperLocation location in from.locations)
            {
                InsulationShipperLocation clone =
                    (InsulationShipperLocation)location.GraphClone(context);
                locations.Add(clone);
            }
        }

        /// <summary>
        /// Reuses a clone already registered in the context; otherwise registers before copying so
        /// cycles through locations terminate.
        /// </summary>
        public IGraphCloneable GraphClone(GraphCloneContext context)
        {
            InsulationShipper clone;

            clone = (InsulationShipper)context.GetClone(this);
            if (clone == null)
            {
                clone = new InsulationShipper();
                context.RegisterClone(this, clone);
                clone.CopyFrom(context, this);
            }

            return clone;
        }
    }
}
