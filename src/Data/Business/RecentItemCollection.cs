/*
 * A list of recent items with a cap of MaxCount entries that is enforced only when trimmed
 * explicitly. Excess tells how many entries lie past the cap, and ClearExcess removes them from
 * the end so that the first sixteen remain.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class RecentItemCollection : List<RecentItem>, IIdentifiable
	{
		public const int MaxCount = 16;

		private Guid id;
		
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}
		
		/// <summary>
		/// Negative when the list is below the cap; for example, 10 items give -6.
		/// </summary>
		public int Excess
		{
			get { return Count - MaxCount; }
		}

		/// <summary>
		/// Linear search that returns the first match, or null when no entry has that logical id.
		/// </summary>
		public RecentItem GetItemByItemLogicalId(Guid itemLogicalId)
		{
			foreach (RecentItem item in this) {
				if (item.ItemLogicalId == (itemLogicalId)) {
					return item;
				}
			}
			return null;
		}

		public void ClearExcess()
		{
			if (Excess > 0)
			{
				// Example: with 20 items, Excess is 4, so RemoveRange(16, 4) drops the last four.
				RemoveRange(MaxCount, Excess);
			}
		}

		/// <summary>
		/// Compares the entries position by position after a count check, so order matters; the
		/// collection Id is not compared.
		/// </summary>
		public static bool AreValuesEqual(RecentItemCollection a, RecentItemCollection b)
		{
			if (a == null && b == null)
			{
				return true;
			}
			else if (a == null || b == null)
			{
				return false;
			}
			else
			{
				bool result = true;
				
				if (a.Count == b.Count)
				{
					for (int i = 0; i < a.Count; i++)
					{
						if (! RecentItem.AreValuesEqual(a[i], b[i]))
						{
							result = false;
							
							break;
						}
					}
				}
				else
				{
					result = false;
				}
				
				return result;
			}
		}

		public override string ToString()
		{
			return string.Format(
				"{0} id = {1}", GetType().Name, id);
		}
	}
}
