using System;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Result of a drip campaign enrollment operation, including success status,
    /// error message, and the resulting enrollment object
    /// </summary>
    [Serializable]
    public class DripCampaignEnrollmentResult
    {
        /// <summary>
        /// A new result starts as a failure with no enrollment, so a result that is never filled in
        /// reads as unsuccessful.
        /// </summary>
        public DripCampaignEnrollmentResult()
        {
            Success = false;
            Message = string.Empty;
            Enrollment = null;
        }

        /// <summary>
        /// Whether the enrollment operation was successful
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Success or error message describing the result
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The resulting enrollment object (null if operation failed)
        /// </summary>
        public EmailDripCampaignEnrollment Enrollment { get; set; }

        /// <summary>
        /// Convenience property to get the enrollment ID
        /// </summary>
        public Guid? EnrollmentId => Enrollment?.Id;

        /// <summary>
        /// Factory method for successful enrollment
        /// </summary>
        public static DripCampaignEnrollmentResult CreateSuccess(
            EmailDripCampaignEnrollment enrollment,
            string message = null)
        {
            // A null message falls back to the default success text; the enrollment is stored as
            // given, even if null.
            return new DripCampaignEnrollmentResult
            {
                Success = true,
                Enrollment = enrollment,
                Message = message ?? "Customer successfully enrolled in drip campaign"
            };
        }

        /// <summary>
        /// Factory method for failed enrollment
        /// </summary>
        public static DripCampaignEnrollmentResult CreateFailure(string message)
        {
            // Enrollment is always null on failure, so EnrollmentId is null too.
            return new DripCampaignEnrollmentResult
            {
                Success = false,
                Enrollment = null,
                Message = message ?? "Enrollment failed"
            };
        }
    }
}
