using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A POP3 mail server that personnel fetch mail from. One instance is shared by the records
	/// that use it, not cloned with them. Setters throw NotSupportedException once it is read-only.
	/// </summary>
	[Serializable]
	public class PopServer : IIdentifiable
	{
		private Guid id = Guid.Empty;
		private bool isReadOnly;

		public Guid Id
		{
			get { return id; }
			set { AssertWritable(); id = value; }
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag. Has no children, so applyToChildren has no effect here.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return wasReadOnly;
		}

		/// <summary>
		/// Identity is by Id alone. Two nulls count as equal and one null as unequal.
		/// </summary>
		public static bool AreReferencesEqual(PopServer a, PopServer b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}
	}
}
