/*
 * Holds a salesperson's contact details for a shared quote as plain strings, including calendar
 * and picture links.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteSalesPerson
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CompanyName { get; set; }
        public string CalendarLink { get; set; }
        public string ProfilePictureUrl { get; set; }
    }
}
