/*
 * Holds the filters for a fax search: an optional sender id and an optional sent-date window. All
 * three start null, and nothing here checks that the start date precedes the end date.
 */
namespace ALTENOR.Query {
    using System;

    [Serializable()]
    public class FaxSearchParameters {
        private Guid? senderId = null;
        public Guid? SenderId {
            get {
                return senderId;
            }
            set {
                senderId = value;
            }
        }

        private DateTime? sentStartDate = null;
        public DateTime? SentStartDate {
            get {
                return sentStartDate;
            }
            set {
                sentStartDate = value;
            }
        }

        private DateTime? sentEndDate = null;
        public DateTime? SentEndDate {
            get {
                return sentEndDate;
            }
            set {
                sentEndDate = value;
            }
        }
    }
}
