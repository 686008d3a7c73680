using System;
using System.Text.RegularExpressions;

namespace ALTENOR.Data.Email
{
    /// <summary>
    /// Dispatch classification for email queue rows.
    ///
    /// Takes an EmailQueue row and returns the channel it must be processed through.
    /// </summary>
    public static class EmailQueueDispatch
    {
        /// <summary>
        /// Status value in a send response body that marks the recipient as skipped
        /// (suppressed) instead of sent.
        /// </summary>
        public const string SkippedStatus = "skipped";

        /// <summary>
        /// Classify an EmailQueue row to its dispatch channel.
        /// Throws NotSupportedException for an unknown type or a row that lacks the ids its type needs.
        /// </summary>
        public static EmailQueueDispatchAction Classify(EmailQueue emailQueue)
        {
            // A null row throws NullReferenceException before any check is made.
            switch (emailQueue.Type)
            {
                case EmailQueueType.Email:
                    if (!emailQueue.EmailId.HasValue)
                    {
                        throw new NotSupportedException(string.Format(
                            "Email queue row without EmailId is not supported on EmailQueue Id: {0}.",
                            emailQueue.Id));
                    }
                    return EmailQueueDispatchAction.SendEmail;

                case EmailQueueType.BulkEmail:
                    if (!emailQueue.BulkEmailId.HasValue)
                    {
                        throw new NotSupportedException(string.Format(
                            "BulkEmail queue row without BulkEmailId is not supported on EmailQueue Id: {0}.",
                            emailQueue.Id));
                    }
                    return EmailQueueDispatchAction.SendBulkEmail;

                case EmailQueueType.EmailSeries:
                    // A series row needs all three ids; missing any one throws, even though the
                    // message names only the step id.
                    if (!emailQueue.EmailSeriesId.HasValue
                        || !emailQueue.EmailDripCampaignStepId.HasValue
                        || !emailQueue.EmailId.HasValue)
                    {
                        throw new NotSupportedException(string.Format(
                            "Legacy EmailSeriesId without EmailDripCampaignStepId is not supported on EmailQueue Id: {0}.",
                            emailQueue.Id));
                    }
                    return EmailQueueDispatchAction.SendDripCampaignEmail;

                // Any type without a case here throws, so adding a queue type needs a branch here
                // too.
                default:
                    throw new NotSupportedException(string.Format(
                        "Unsupported email queue type {0} on EmailQueue Id: {1}.",
                        emailQueue.Type, emailQueue.Id));
            }
        }

        /// <summary>
        /// Returns true if the supplied response body indicates the recipient
        /// was skipped (suppressed) rather than actually sent.
        /// </summary>
        public static bool IsSkippedResponse(string responseJson)
        {
            // A null or empty body never counts as skipped.
            if (string.IsNullOrEmpty(responseJson)) return false;
            return _skippedStatusPattern.IsMatch(responseJson);
        }

        /// <summary>
        /// Matches "status": "skipped" anywhere in the body, ignoring case and whitespace around
        /// the colon; it does not check which object holds the field.
        /// </summary>
        private static readonly Regex _skippedStatusPattern = new Regex(
            "\"status\"\\s*:\\s*\"skipped\"",
            RegexOptions.IgnoreCase);
    }
}
