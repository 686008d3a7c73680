using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// An email sent from a person (From) to a customer (To); the names are stored beside the
	/// logical Ids.
	/// </summary>
	[Serializable]
	public class Email : IIdentifiable
	{
		public Guid Id { get; set; }
		public Guid FromId { get; set; }
		public string FromName { get; set; }
		public Guid ToId { get; set; }
		public string ToName { get; set; }
	}
}
