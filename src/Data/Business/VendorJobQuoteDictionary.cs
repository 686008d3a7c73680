using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A job's quote per vendor. Vendor keys match by LogicalId.
	/// </summary>
	[Serializable]
	public class VendorJobQuoteDictionary : Dictionary<Vendor, JobQuote>, IGraphCloneable
	{
		public VendorJobQuoteDictionary()
		{
		}

		/// <summary>
		/// This constructor is needed because Dictionary is ISerializable.
		/// </summary>
		protected VendorJobQuoteDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Equal counts plus every key of a being found in b means the key sets match. The quotes
		/// are then compared by value.
		/// </summary>
		public static bool AreValuesEqual(VendorJobQuoteDictionary a, VendorJobQuoteDictionary b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			if (a.Count != b.Count) return false;

			foreach (KeyValuePair<Vendor, JobQuote> p in a)
			{
				JobQuote other;
				if (!b.TryGetValue(p.Key, out other)) return false;
				if (!JobQuote.AreValuesEqual(p.Value, other)) return false;
			}
			return true;
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			VendorJobQuoteDictionary clone = (VendorJobQuoteDictionary)context.GetClone(this);
			if (clone == null)
			{
				clone = new VendorJobQuoteDictionary();
				context.RegisterClone(this, clone);
				clone.CopyFrom(context, this);
			}
			return clone;
		}

		/// <summary>
		/// Keys and quotes go through the shared context, so a quote that is also the job's current
		/// quote maps to the same clone, which keeps Job.CurrentVendor working on the copy.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, VendorJobQuoteDictionary from)
		{
			Clear();
			foreach (KeyValuePair<Vendor, JobQuote> p in from)
			{
				Add((Vendor)context.GraphClone(p.Key), (JobQuote)context.GraphClone(p.Value));
			}
		}

		#endregion
	}
}
