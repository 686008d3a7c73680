using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A user's login. Setters throw NotSupportedException once it is read-only.
	/// </summary>
	[Serializable]
	public class Authentication : IGraphCloneable, IIdentifiable
	{
		private Guid id = Guid.Empty;
		private bool isReadOnly;

		public Authentication()
		{
		}

		public Guid Id
		{
			get { return id; }
			set { AssertWritable(); id = value; }
		}

		/// <summary>
		/// Identity is by Id alone. Two nulls count as equal and one null as unequal.
		/// </summary>
		public static bool AreReferencesEqual(Authentication a, Authentication b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			Authentication clone = (Authentication)context.GetClone(this);
			if (clone == null)
			{
				clone = new Authentication();
				context.RegisterClone(this, clone);
				clone.CopyFrom(this);
			}
			return clone;
		}

		private void CopyFrom(Authentication from)
		{
			id = from.id;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Has no children, so applyToChildren has no effect here.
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
