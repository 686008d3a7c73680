/*
 * Holds one catalogue accessory as a mutable record whose setters all check the read-only flag
 * first, while the copy routine writes fields directly. Equals, GetHashCode and AreReferencesEqual
 * all compare only Id. GraphClone asks the shared context for an existing clone before making one,
 * so each source instance yields a single copy per cloning pass.
 */
using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A catalogue accessory with its unit cost. Equality and the hash rest on Id, so it can key
	/// AccessoryQuantityCollection. Setters throw NotSupportedException once it is read-only.
	/// </summary>
	[Serializable]
	public class AccessoryType : IAccessory, IIdentifiable, IGraphCloneable
	{
		private Guid id;
		private string code = string.Empty;
		private string name = string.Empty;
		private string description = string.Empty;
		private decimal cost;
		private bool isReadOnly;

		public Guid Id
		{
			get { return id; }
			// Changing Id also changes the hash, so an instance already keying a hashed collection
			// would be left under its old hash.
			set { AssertWritable(); id = value; }
		}

		public string Code
		{
			get { return code; }
			set { AssertWritable(); code = value; }
		}

		public string Name
		{
			get { return name; }
			set { AssertWritable(); name = value; }
		}

		public string Description
		{
			get { return description; }
			set { AssertWritable(); description = value; }
		}

		public decimal Cost
		{
			get { return cost; }
			set { AssertWritable(); cost = value; }
		}

		public void Accept(IAccessoryVisitor visitor)
		{
			// Calls the visitor's overload for AccessoryType.
			visitor.Visit(this);
		}

		public static bool AreReferencesEqual(AccessoryType a, AccessoryType b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			// Two instances with the same Id but different code, name or cost count as equal.
			return a.Id == b.Id;
		}

		public override bool Equals(object obj)
		{
			return AreReferencesEqual(this, obj as AccessoryType);
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0} id = {1}, code = {2}, name = {3}", GetType().Name, id, code, name);
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			AccessoryType clone = (AccessoryType)context.GetClone(this);
			if (clone == null)
			{
				clone = new AccessoryType();
				// Registering before copying means any later lookup of this source in the same
				// context returns this clone.
				context.RegisterClone(this, clone);
				clone.CopyFrom(this);
			}
			return clone;
		}

		private void CopyFrom(AccessoryType from)
		{
			id = from.id;
			code = from.code;
			name = from.name;
			description = from.description;
			cost = from.cost;
			// The flag is copied, so cloning a locked type gives a locked clone.
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// applyToChildren is ignored because there are no children. Returns the previous flag so a
		/// caller can restore it.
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
