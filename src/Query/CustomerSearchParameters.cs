/*
 * Gathers the filters for a paged customer search on top of PagingParameters. The filters cover
 * name, email, phone and address text, a lead source, several logical-id scopes, yes/no filters
 * held as nullable bools, lead status and timeframe ranges, a free-text query and a portal-data
 * flag. The Person-based constructor seeds the contact filters from an existing person. Members
 * start null or false, except IgnoreCustomerLogicalId, which starts as Guid.Empty.
 */
namespace ALTENOR.Query {
    using System;
    using ALTENOR.Data.Business;
    using ALTENOR.Presentation;

    [Serializable()]
    public class CustomerSearchParameters : PagingParameters {
        /// <summary>
        /// Starts false. The Person-based constructor sets it to false again, and only the setter
        /// changes it.
        /// </summary>
        private bool needDefinite;
        private string firstName;
        private string lastName;
        private string email;
        private string phone;
        private string address;
        private Guid? leadSourceId;
        /// <summary>
        /// Non-nullable, unlike the other logical ids, so an unset value is Guid.Empty rather than
        /// null.
        /// </summary>
        private Guid ignoreCustomerLogicalId = Guid.Empty;
        private Guid? customerLogicalId = null;
        private Guid? dealerLogicalId = null;
        private Guid? salesPersonLogicalId = null;
        /// <summary>
        /// Each bool? filter has three states: null, true and false. All start null.
        /// </summary>
        private bool? isSales = null;
        private bool? hasAuthentication = null;
        private bool? loggedIntoIqs = null;
        private bool? hasJobs = null;
        private bool? hasPrimaryJob = null;
        /// <summary>
        /// LeadStatusRange and Timeframe are object-valued filters that start null.
        /// </summary>
        private LeadStatusRange leadStatusRange = null;
        private Timeframe timeframe = null;
        private string searchQuery = null;
        private bool loadPortalData = false;
        /// <summary>
        /// These two are public fields rather than properties. NoCompletedTasks defaults to false
        /// and DueTasks to null, and callers assign them directly.
        /// </summary>
        public bool NoCompletedTasks = false;
        public DateTime? DueTasks = null;
        /// <summary>
        /// Leaves every filter at its declared default.
        /// </summary>
        public CustomerSearchParameters() {
        }

        /// <summary>
        /// Copies the person's first name, last name, email, phone and first address line. The
        /// person and its Address must both be non-null, or this throws. All the other filters keep
        /// their declared defaults.
        /// </summary>
        public CustomerSearchParameters(Person person) {
            needDefinite = false;
            firstName = person.FirstName;
            lastName = person.LastName;
            email = person.Email;
            phone = person.Phone;
            address = person.Address.AddressLine1;
        }

        public Guid IgnoreCustomerLogicalId {
            get {
                return ignoreCustomerLogicalId;
            }
            set {
                ignoreCustomerLogicalId = value;
            }
        }

        public bool NeedDefinite {
            get {
                return needDefinite;
            }
            set {
                needDefinite = value;
            }
        }

        public string FirstName {
            get {
                return firstName;
            }
            set {
                firstName = value;
            }
        }

        public string LastName {
            get {
                return lastName;
            }
            set {
                lastName = value;
            }
        }

        public string Email {
            get {
                return email;
            }
            set {
                email = value;
            }
        }

        public string Phone {
            get {
                return phone;
            }
            set {
                phone = value;
            }
        }

        /// <summary>
        /// Holds a single address line. The Person-based constructor fills it from AddressLine1.
        /// </summary>
        public string Address {
            get {
                return address;
            }
            set {
                address = value;
            }
        }

        public Guid? CustomerLogicalId {
            get {
                return customerLogicalId;
            }
            set {
                customerLogicalId = value;
            }
        }

        public Guid? DealerLogicalId {
            get {
                return dealerLogicalId;
            }
            set {
                dealerLogicalId = value;
            }
        }

        public Guid? SalesPersonLogicalId {
            get {
                return salesPersonLogicalId;
            }
            set {
                salesPersonLogicalId = value;
            }
        }

        public bool? IsSales {
            get {
                return isSales;
            }
            set {
                isSales = value;
            }
        }

        public bool? HasAuthentication {
            get {
                return hasAuthentication;
            }
            set {
                hasAuthentication = value;
            }
        }

        public bool? LoggedIntoIqs {
            get {
                return loggedIntoIqs;
            }
            set {
                loggedIntoIqs = value;
            }
        }

        public bool? HasJobs {
            get {
                return hasJobs;
            }
            set {
                hasJobs = value;
            }
        }

        public bool? HasPrimaryJob {
            get {
                return hasPrimaryJob;
            }
            set {
                hasPrimaryJob = value;
            }
        }

        public Guid? LeadSourceId {
            get {
                return leadSourceId;
            }
            set {
                leadSourceId = value;
            }
        }

        public LeadStatusRange LeadStatusRange {
            get {
                return leadStatusRange;
            }
            set {
                leadStatusRange = value;
            }
        }

        public Timeframe Timeframe {
            get {
                return timeframe;
            }
            set {
                timeframe = value;
            }
        }

        /// <summary>
        /// Free-text query, null by default.
        /// </summary>
        public string SearchQuery {
            get {
                return searchQuery;
            }
            set {
                searchQuery = value;
            }
        }

        /// <summary>
        /// Defaults to false and is changed only by a caller setting it.
        /// </summary>
        public bool LoadPortalData
        {
            get { return loadPortalData; }
            set { loadPortalData = value; }
        }
    }
}
