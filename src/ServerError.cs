/*
 * Lists server error codes, each with display text in a Description attribute. No member has an
 * explicit value, so the members are numbered from 0 in declaration order: None is 0 and Unknown
 * is 1. Inserting or reordering members changes the numbers of all the members after them.
 */
using System.ComponentModel;

namespace ALTENOR
{
	public enum ServerError
	{
		[Description("None")]
		None,

		[Description("Unknown")]
		Unknown,

		[Description("Server timeout")]
		ProcessJobTimeOut,

		[Description("User is not authorized to perform action.")]
		Unauthorized,

		[Description("A validation error occurred.")]
		ValidationError,

		/// <summary>
		/// Obsolete only raises compiler warnings where the member is used; the member stays in
		/// place, so the values that follow don't shift.
		/// </summary>
		[Description("The data did not change.")]
		[System.Obsolete]
		DataDidNotChange,

		[Description("The discount is too high.")]
		DiscountTooHigh,

		[Description("A concurrency error occurred while saving the data.")]
		ConcurrencyError,

		[Description("User failed to authenticate.")]
		AuthenticationError,

		[Description("Unknown dealer code.")]
		UnknownDealerCode,

		[Description("Failed to assign line item to job.")]
		LineItemToJobAssignmentError,

		[Description("Line item has no dealer markup.")]
		LineItemHasNoDealerMarkup,

		[Description("A concurrency error occurred while saving the customer.")]
		ConcurrencyErrorOnCustomer,

		[Description("Session expired.")]
		SessionExpired,

		[Description("Door model not found.")]
		DoorModelNotFound,

		[Description("No door available for opening size.")]
		NoDoorForOpeningSize,
		[Description("Cannot add wind framing to side wall. Use rigid frames or remove openings to allow wind framing to be added.")]
		CannotAddWindFraming,
		[Description("No input xml.")]
		NoInputXml,
		[Description("Error while parsing xml.")]
		ErrorParsingXml,
		[Description("No matching ZipCode found.")]
		NoZipCodeFound,
	}
}
