using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// The cost, shipping, SOA and tax amounts of one accounting category. JobAccounting copies
	/// them value by value.
	/// </summary>
	[Serializable]
	public class JobAccountingCosts
	{
		private decimal cost;
		private decimal shipping;
		private decimal soa;
		private decimal tax;

		public decimal Cost
		{
			get { return cost; }
			set { cost = value; }
		}

		public decimal Shipping
		{
			get { return shipping; }
			set { shipping = value; }
		}

		public decimal SOA
		{
			get { return soa; }
			set { soa = value; }
		}

		public decimal Tax
		{
			get { return tax; }
			set { tax = value; }
		}
	}
}
