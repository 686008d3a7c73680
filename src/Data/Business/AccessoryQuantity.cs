using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// An accessory type paired with a count; a count of zero is allowed.
	/// </summary>
	[Serializable]
	public class AccessoryQuantity : IAccessoryQuantity, IGraphCloneable, IIdentifiable
	{
		private Guid id;
		private AccessoryType accessoryType;
		private int quantity;
		private bool isReadOnly;

		public Guid Id
		{
			get { return id; }
			set { AssertWritable(); id = value; }
		}

		/// <summary>
		/// The collection keys on AccessoryType, so changing it on an item already in a collection
		/// may leave that item under a stale key.
		/// </summary>
		public AccessoryType AccessoryType
		{
			get { return accessoryType; }
			set { AssertWritable(); accessoryType = value; }
		}

		public IAccessory Accessory
		{
			get { return accessoryType; }
		}

		public int Quantity
		{
			get { return quantity; }
			set
			{
				AssertWritable();
				if (value < 0)
				{
					throw new ArgumentException("Quantity must be non-negative.");
				}
				quantity = value;
			}
		}

		/// <summary>
		/// Accessory types are compared by Id only, not by their values.
		/// </summary>
		public static bool AreValuesEqual(AccessoryQuantity a, AccessoryQuantity b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return AccessoryType.AreReferencesEqual(a.AccessoryType, b.AccessoryType) && a.Quantity == b.Quantity;
		}

		public override string ToString()
		{
			return string.Format("{{{0}}} quantity {1}", accessoryType, quantity);
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			AccessoryQuantity clone = (AccessoryQuantity)context.GetClone(this);
			if (clone == null)
			{
				clone = new AccessoryQuantity();
				context.RegisterClone(this, clone);
				clone.CopyFrom(context, this);
			}
			return clone;
		}

		private void CopyFrom(GraphCloneContext context, AccessoryQuantity from)
		{
			id = from.id;
			accessoryType = (AccessoryType)context.GraphClone(from.accessoryType);
			quantity = from.quantity;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// As with LineItemQuantity, the accessory type is not locked with it, so applyToChildren
		/// has no effect here.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return wasReadOnly;
		}

		#endregion
	}
}
