using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A login by token, such as a link sent to a customer.
	/// </summary>
	[Serializable]
	public class TokenAuthentication : IGraphCloneable, IIdentifiable
	{
		private Guid id = Guid.Empty;

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Identity is by Id alone. Two nulls count as equal and one null as unequal.
		/// </summary>
		public static bool AreReferencesEqual(TokenAuthentication a, TokenAuthentication b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			TokenAuthentication clone = (TokenAuthentication)context.GetClone(this);
			if (clone == null)
			{
				clone = new TokenAuthentication();
				context.RegisterClone(this, clone);
				clone.id = id;
			}
			return clone;
		}
	}
}
