using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A job's change orders in the order they were made.
	/// </summary>
	[Serializable]
	public class ChangeOrderCollection : List<ChangeOrder>, IGraphCloneable
	{
		/// <summary>
		/// Equal counts, then the orders compared by value and in order.
		/// </summary>
		public static bool AreValuesEqual(ChangeOrderCollection a, ChangeOrderCollection b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			if (a.Count != b.Count) return false;

			for (int i = 0; i < a.Count; i++)
			{
				if (!ChangeOrder.AreValuesEqual(a[i], b[i])) return false;
			}
			return true;
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			ChangeOrderCollection clone = (ChangeOrderCollection)context.GetClone(this);
			if (clone == null)
			{
				clone = new ChangeOrderCollection();
				context.RegisterClone(this, clone);
				foreach (ChangeOrder item in this)
				{
					clone.Add((ChangeOrder)context.GraphClone(item));
				}
			}
			return clone;
		}
	}
}
