using System;
using WW.Collections.Generic;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A job's accessories, keyed by each entry's AccessoryType, whose equality is by Id, so each
	/// accessory type can appear only once.
	/// </summary>
	[Serializable]
	public class AccessoryQuantityCollection : ActiveKeyedCollection<AccessoryType, AccessoryQuantity>, IGraphCloneable, IIdentifiable
	{
		private Guid id;
		private bool isReadOnly;

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
			}
		}

		/// <summary>
		/// Entries are matched by key rather than by position, so order does not matter.
		/// </summary>
		public static bool AreValuesEqual(AccessoryQuantityCollection a, AccessoryQuantityCollection b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			if (a.Count != b.Count) return false;

			foreach (AccessoryQuantity a_item in a)
			{
				AccessoryQuantity b_item;
				if (!b.TryGetValue(a_item.AccessoryType, out b_item)) return false;
				if (!AccessoryQuantity.AreValuesEqual(a_item, b_item)) return false;
			}
			return true;
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			AccessoryQuantityCollection clone = (AccessoryQuantityCollection)context.GetClone(this);
			if (clone == null)
			{
				clone = new AccessoryQuantityCollection();
				context.RegisterClone(this, clone);
				clone.CopyFrom(context, this);
			}
			return clone;
		}

		private void CopyFrom(GraphCloneContext context, AccessoryQuantityCollection from)
		{
			id = from.id;
			Clear();
			foreach (AccessoryQuantity accessoryQuantity in from)
			{
				Add((AccessoryQuantity)context.GraphClone(accessoryQuantity));
			}
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Passes the flag on to every entry when applyToChildren is true.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			if (applyToChildren)
			{
				foreach (AccessoryQuantity accessoryQuantity in this)
				{
					accessoryQuantity.SetIsReadOnly(isReadOnly, applyToChildren);
				}
			}
			return wasReadOnly;
		}

		#endregion

		protected override AccessoryType GetKeyForItem(AccessoryQuantity item)
		{
			return item.AccessoryType;
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}
	}
}
