/*
 * A dictionary of JobWrapCornerVendorPrices keyed by wrap corner id, with keys compared
 * case-insensitively by ordinal rules. It can prune entries whose ids are not in an active set,
 * compare itself with another dictionary entry by entry, and deep-clone itself through a
 * GraphCloneContext. It carries no read-only flag of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A collection of wrap corner pricing information that's specific to a job
    /// </summary>
    [Serializable]
	public class WrapCornerVendorPricesDictionary : Dictionary<string, JobWrapCornerVendorPrices>, ALTENOR.IGraphCloneable
	{
		public WrapCornerVendorPricesDictionary()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// Deserialization constructor for this Dictionary subclass; the base restores the entries
		/// and comparer from the serialized data.
		/// </summary>
		protected WrapCornerVendorPricesDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#region Public

		/// <summary>
		/// For all wrap corners NOT in "activeCornerIds", remove them.
		/// </summary>
		public void RemoveInactive(IEnumerable<string> activeCornerIds)
		{
			// The active ids are also matched case-insensitively: with active ["c1"], keys "C1"
			// and "c2" leave only "C1", and an empty sequence removes every entry.
			HashSet<string> existingCornerIds = new HashSet<string>(activeCornerIds, 
                StringComparer.OrdinalIgnoreCase);

			// Keys are gathered first and removed afterwards so the dictionary is not changed
			// while its Keys are being enumerated.
			List<string> cornersToRemove = new List<string>();

			foreach (string key in this.Keys)
			{
				if (!existingCornerIds.Contains(key))
				{
					cornersToRemove.Add(key);
				}
			}

			foreach (string key in cornersToRemove)
			{
				this.Remove(key);
			}
		}

        public static bool AreValuesEqual(WrapCornerVendorPricesDictionary a, WrapCornerVendorPricesDictionary b)
        {
            // null fix
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            bool eq = true;
            // Requires equal counts plus every key of a found in b, under b's case-insensitive
            // comparer, with value-equal prices; the loop returns false at the first miss.
            if (a.Count == b.Count)
            {
                foreach (string key in a.Keys)
                {
                    JobWrapCornerVendorPrices val1 = null;
                    a.TryGetValue(key, out val1);
                    JobWrapCornerVendorPrices val2 = null;
                    if (!b.TryGetValue(key, out val2))
                    {
                        return false;
                    }

                    if (!JobWrapCornerVendorPrices.AreValuesEqual(val1, val2))
                        return false;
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
			WrapCornerVendorPricesDictionary result = (WrapCornerVendorPricesDictionary)context.GetClone(this);

			if (result == null)
			{
				result = new WrapCornerVendorPricesDictionary();
				context.RegisterClone(this, result);

				result.CopyFrom(context, this);
			}

			return result;
		}

		private void CopyFrom(GraphCloneContext context, WrapCornerVendorPricesDictionary from)
		{
			this.Clear();

			foreach (KeyValuePair<string, JobWrapCornerVendorPrices> p in from)
			{
				// Add cannot meet a duplicate here because the clone was just cleared and the
				// source keys are unique under the same comparer.
				this.Add(p.Key, (JobWrapCornerVendorPrices)context.GraphClone(p.Value));
			}
		}

		#endregion

		#endregion
	}
}
