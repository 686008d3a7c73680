using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A location an insulation shipper ships from.
	/// </summary>
	[Serializable]
	public class InsulationShipperLocation : IGraphCloneable, IIdentifiable
	{
		private Guid id = Guid.Empty;

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Identity is by Id alone. Two nulls count as equal and one null as unequal.
		/// </summary>
		public static bool AreReferencesEqual(InsulationShipperLocation a, InsulationShipperLocation b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			InsulationShipperLocation clone = (InsulationShipperLocation)context.GetClone(this);
			if (clone == null)
			{
				clone = new InsulationShipperLocation();
				context.RegisterClone(this, clone);
				clone.id = id;
			}
			return clone;
		}
	}
}
