namespace ALTENOR.Data
{
	/// <summary>
	/// XML names shared by the model's hand-written XML serialization.
	/// </summary>
	public static class AltenorXml
	{
		/// <summary>
		/// The namespace of the model's XML elements and schema types.
		/// </summary>
		public const string Namespace = "urn:altenor:data";
	}
}
