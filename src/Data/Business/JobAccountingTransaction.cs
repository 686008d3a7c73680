/*
 * Serializable record of a single transaction on a job: its type, date, amount and description.
 * Unlike the revisionable classes, its setters take any value with no read-only check or rounding.
 */
using System; 

namespace ALTENOR.Data.Business {    

	[Serializable]
	public class JobAccountingTransaction : IIdentifiable {
	
		#region Identity Roles
		private Guid id;
		public Guid Id {
			get { return id; }
			set { id = value; }
		} 		
		#endregion Identity Roles
		private TransactionType transactionType;
		public TransactionType TransactionType {
			get { return transactionType; }
			set { transactionType = value; }
		} 		
		private DateTime transactionDate;
		public DateTime TransactionDate {
			get { return transactionDate; }
			set { transactionDate = value; }
		} 		
		private decimal amount;
		public decimal Amount {
			get { return amount; }
			set { amount = value; }
		} 		
		private string description;
		public string Description {
			get { return description; }
			set { description = value; }
		}
	}
}
