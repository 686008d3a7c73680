using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A location a building shipper ships from. Either override, when set, replaces the shipper's
	/// own per-km rate or minimum price for trucks from this location.
	/// </summary>
	[Serializable]
	public class BuildingShipperLocation : IGraphCloneable, IIdentifiable
	{
		private Guid id = Guid.Empty;
		private decimal? pricePerKmOverride;
		private decimal? minimumPriceOverride;

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		public decimal? PricePerKmOverride
		{
			get { return pricePerKmOverride; }
			set { pricePerKmOverride = value; }
		}

		public decimal? MinimumPriceOverride
		{
			get { return minimumPriceOverride; }
			set { minimumPriceOverride = value; }
		}

		/// <summary>
		/// Identity is by Id alone. Two nulls count as equal and one null as unequal.
		/// </summary>
		public static bool AreReferencesEqual(BuildingShipperLocation a, BuildingShipperLocation b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			BuildingShipperLocation clone = (BuildingShipperLocation)context.GetClone(this);
			if (clone == null)
			{
				clone = new BuildingShipperLocation();
				context.RegisterClone(this, clone);
				clone.id = id;
				clone.pricePerKmOverride = pricePerKmOverride;
				clone.minimumPriceOverride = minimumPriceOverride;
			}
			return clone;
		}
	}
}
