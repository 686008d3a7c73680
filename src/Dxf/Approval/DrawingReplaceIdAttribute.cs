namespace ALTENOR.Dxf.Approval {
	//Provides the means of identifying and describing a unique drawing item targeted for replacement via a DrawingChangeGroup, 
	//including a specification of the quantity for replacement. This can only be applied to properties and methods
	[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
	public class DrawingReplaceIdAttribute : System.Attribute {
		//Gets the unique Replace Id
		public string Id { get { return id; } }
		string id;
		//Gets an optional quantity for replacement data
		public ALTENOR.Data.Quantity Quantity { get { return quantity; } }
		/// <summary>
		/// Stays None when the single-argument constructor is used.
		/// </summary>
		ALTENOR.Data.Quantity quantity = ALTENOR.Data.Quantity.None;

		/// <summary>
		/// Id is stored as given, with no check for null or uniqueness.
		/// </summary>
		public DrawingReplaceIdAttribute(string id, ALTENOR.Data.Quantity quantity) {
			this.id = id;
			this.quantity = quantity;
		}
		public DrawingReplaceIdAttribute(string id) {
			this.id = id;
		}
	}
}
