using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A building vendor a job can be quoted against. Vendors key the per-vendor price and quote
	/// dictionaries, so Equals and GetHashCode follow LogicalId, as in CompanyT: a vendor taken
	/// from one dictionary finds its entry in another even when the instances differ.
	/// </summary>
	[Serializable]
	public class Vendor : IGraphCloneable
	{
		private Guid logicalId = Guid.Empty;
		private string name = string.Empty;

		/// <summary>
		/// The identity shared by every copy of the vendor. Changing it while the vendor is a
		/// dictionary key leaves the entry in the wrong bucket.
		/// </summary>
		public Guid LogicalId
		{
			get { return logicalId; }
			set { logicalId = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Two nulls count as equal and one null as unequal.
		/// </summary>
		public static bool AreLogicalIdsEqual(Vendor a, Vendor b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.LogicalId == b.LogicalId;
		}

		public override bool Equals(object obj)
		{
			Vendor vendor = obj as Vendor;
			return vendor != null && logicalId == vendor.logicalId;
		}

		public override int GetHashCode()
		{
			return logicalId.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0} logicalId = {1}, name = {2}", GetType().Name, logicalId, name);
		}

		#region IGraphCloneable Members

		/// <summary>
		/// The context keys on Equals, so vendors with the same LogicalId share one clone.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			Vendor clone = (Vendor)context.GetClone(this);
			if (clone == null)
			{
				clone = new Vendor();
				context.RegisterClone(this, clone);
				clone.logicalId = logicalId;
				clone.name = name;
			}
			return clone;
		}

		#endregion
	}
}
