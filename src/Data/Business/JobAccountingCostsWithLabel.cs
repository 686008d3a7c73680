using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// An optional accounting category whose name the user gives in Label.
	/// </summary>
	[Serializable]
	public class JobAccountingCostsWithLabel : JobAccountingCosts
	{
		private string label = string.Empty;

		public string Label
		{
			get { return label; }
			set { label = value; }
		}
	}
}
