/*
 * Stores the credentials, mailbox address and sync state for one Exchange server subscription. A
 * new subscription starts in Retry status with LastCall set to now, so ShouldBeInactive turns true
 * 90 minutes later unless LastCall or Status changes.
 */
using System;

namespace ALTENOR.Data.ExchangeServer
{
    /// <summary>
    /// Summary description for ExchangeServerSubscription.
    /// </summary>
    [Serializable]
    public class ExchangeServerSubscription : IIdentifiable
    {
        public ExchangeServerSubscription()
        {
            Id = Guid.Empty;
            CreateDate = DateTime.UtcNow;
            Domain = string.Empty;
            Username = string.Empty;
            Password = string.Empty;
            Email = string.Empty;
            LastCall = DateTime.UtcNow;
            SyncState = string.Empty;
            Status = ExchangeServerSubscriptionStatus.Retry;
        }

        public Guid Id { get; set; }
        public DateTime CreateDate { get; set; }
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public DateTime LastCall { get; set; }
        public string SyncState { get; set; }
        public ExchangeServerSubscriptionStatus Status { get; set; }

        public bool ShouldBeInactive
        {
            // Example: Retry with LastCall 91 minutes ago gives true; 89 minutes ago, or any other
            // status, gives false.
            get { return Status == ExchangeServerSubscriptionStatus.Retry && LastCall < DateTime.UtcNow.AddMinutes(-90); }
        }

        /// <summary>
        /// Matches by Id alone, so two objects with different credentials but the same Id count as
        /// equal; two nulls are equal.
        /// </summary>
        public static bool AreReferencesEqual(ExchangeServerSubscription a, ExchangeServerSubscription b)
        {
            if (a == null && b == null)
            {
                return true;
            }
            else if (a == null || b == null)
            {
                return false;
            }
            else
            {
                return a.Id == b.Id;
            }
        }

        public override string ToString()
        {
            // Password is shown as eight asterisks when set and as empty otherwise, so the output
            // never holds the password text.
            return string.Format("{0} Id = {1}, CreateDate = {2}, Domain = {3}, Username = {4}, Password = {5}, Email = {6}, LastCall = {7}, SyncState = {8}, Status = {9}",
                                 GetType().Name, Id, CreateDate, Domain, Username, string.IsNullOrEmpty(Password) ? string.Empty : "********", Email, LastCall, SyncState, Status);
        }
    }
}
