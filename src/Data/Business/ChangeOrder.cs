using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A change to a sold job with the amount it changes the price by. A new order has status None.
	/// </summary>
	[Serializable]
	public class ChangeOrder : IGraphCloneable, IIdentifiable
	{
		private Guid id = Guid.Empty;
		private string description = string.Empty;
		private decimal amount;
		private ChangeOrderStatus status = ChangeOrderStatus.None;

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// The price change; negative for a credit.
		/// </summary>
		public decimal Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public ChangeOrderStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Id is not compared.
		/// </summary>
		public static bool AreValuesEqual(ChangeOrder a, ChangeOrder b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return
				a.Description == b.Description &&
				Comparer.ArePricesEqual(a.Amount, b.Amount) &&
				a.Status == b.Status;
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			ChangeOrder clone = (ChangeOrder)context.GetClone(this);
			if (clone == null)
			{
				clone = new ChangeOrder();
				context.RegisterClone(this, clone);
				clone.id = id;
				clone.description = description;
				clone.amount = amount;
				clone.status = status;
			}
			return clone;
		}
	}
}
