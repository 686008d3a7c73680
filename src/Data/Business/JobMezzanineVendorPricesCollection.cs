/*
 * An ordered list of JobMezzanineVendorPrices that can compare itself with another list and
 * deep-clone itself through a GraphCloneContext. It has no read-only flag; JobBuildingVendorPrices
 * sets the flag on its entries instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A collection of mezzanine pricing information that's specific to a job
	/// </summary>
	[Serializable]
	public class JobMezzanineVendorPricesCollection : List<JobMezzanineVendorPrices>, ALTENOR.IGraphCloneable
	{
		#region Publically accessible stuff

		public static bool AreValuesEqual(JobMezzanineVendorPricesCollection a, JobMezzanineVendorPricesCollection b)
		{
			// null fix
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			
			bool eq = true;
			// Comparison is positional: [A, B] and [B, A] are equal only if A and B are themselves
			// value-equal, and two empty lists are equal.
			if (a.Count == b.Count)
			{
				for (int i = 0; i < a.Count; i++)
				{
					if (!JobMezzanineVendorPrices.AreValuesEqual(a[i], b[i]))
					{
						eq = false;
						break;
					}
				}
			}
			else
			{
				eq = false;
			}
			return eq;
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobMezzanineVendorPricesCollection result = (JobMezzanineVendorPricesCollection)context.GetClone(this);

			if (result == null)
			{
				result = new JobMezzanineVendorPricesCollection();
				context.RegisterClone(this, result);

				result.CopyFrom(context, this);
			}

			return result;
		}

		private void CopyFrom(GraphCloneContext context, JobMezzanineVendorPricesCollection from)
		{
			this.Clear();

			foreach (JobMezzanineVendorPrices p in from)
			{
				// Each entry is cloned through the shared context, so an entry reached elsewhere
				// in the same pass maps to the same clone.
				this.Add((JobMezzanineVendorPrices)context.GraphClone(p));
			}
		}

		#endregion
		#endregion
	}
}
