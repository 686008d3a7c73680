using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Holds building price layers in order. Layers of different collections are matched by index.
	/// </summary>
	[Serializable]
	public class BuildingPricesCollection : List<BuildingPrices>, IGraphCloneable
	{
		private bool isReadOnly;

		/// <summary>
		/// Equal counts, then the layers compared by value and in order.
		/// </summary>
		public static bool AreValuesEqual(BuildingPricesCollection a, BuildingPricesCollection b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			if (a.Count != b.Count) return false;

			for (int i = 0; i < a.Count; i++)
			{
				if (!BuildingPrices.AreValuesEqual(a[i], b[i])) return false;
			}
			return true;
		}

		#region IGraphCloneable

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			BuildingPricesCollection result = (BuildingPricesCollection)context.GetClone(this);
			if (result == null)
			{
				result = new BuildingPricesCollection();
				context.RegisterClone(this, result);
				result.CopyFrom(context, this);
			}
			return result;
		}

		/// <summary>
		/// Each layer is cloned through the shared context, so a layer that appears twice maps to a
		/// single clone.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, BuildingPricesCollection from)
		{
			foreach (BuildingPrices item in from)
			{
				Add((BuildingPrices)context.GraphClone(item));
			}
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				foreach (BuildingPrices item in this)
				{
					item.SetIsReadOnly(isReadOnly, applyToChildren);
				}
			}

			return wasReadOnly;
		}

		#endregion
	}
}
