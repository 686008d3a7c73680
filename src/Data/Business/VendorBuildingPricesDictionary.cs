using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A building's prices per vendor. Vendor keys match by LogicalId.
	/// </summary>
	[Serializable]
	public class VendorBuildingPricesDictionary : Dictionary<Vendor, JobBuildingVendorPrices>
	{
		public VendorBuildingPricesDictionary()
		{
		}

		/// <summary>
		/// This constructor is needed because Dictionary is ISerializable.
		/// </summary>
		protected VendorBuildingPricesDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
