using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Results of getting quote from JobImport
	/// </summary>
    [Serializable]
    public class JobImportQuote
    {
		/// <summary>
		/// Message is the explanation to read when Success is false.
		/// </summary>
		public bool Success { get; set; }
		public string Message { get; set; }
		public double TotalCost { get; set; }
		public string[] VendorSelection { get; set; }
		/// <summary>
		/// VendorCost holds strings and is presumably parallel to VendorSelection by index.
		/// </summary>
		public string[] VendorCost { get; set; }
    }
}
