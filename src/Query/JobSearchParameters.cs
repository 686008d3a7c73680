/*
 * Gathers the filters for a paged job search on top of PagingParameters. The filters cover a job
 * number, a job-status range, and a create-date window with its own on/off flag. They also cover
 * customer and site fields, sales person, dealer company and assigned-person scopes, and a
 * line-item id. Lead status and timeframe ranges, a free-text query and two load flags complete
 * the set. String, range and id filters start null, and every bool starts false. The create-date
 * bounds are the only non-nullable values besides the flags.
 */
namespace ALTENOR.Query {
    using System;
    using ALTENOR.Data.Business;

    [Serializable()]
    public class JobSearchParameters : PagingParameters {
        /// <summary>
        /// No initializer, so it starts null, like the other string filters here.
        /// </summary>
        private string jobNumber;
        public string JobNumber {
            get {
                return jobNumber;
            }
            set {
                jobNumber = value;
            }
        }

        /// <summary>
        /// Reference-typed range that starts null.
        /// </summary>
        private JobStatusRange jobStatusRange;
        public JobStatusRange JobStatusRange {
            get {
                return jobStatusRange;
            }
            set {
                jobStatusRange = value;
            }
        }

        /// <summary>
        /// Kept beside the two dates below, which are non-nullable DateTime values and so have no
        /// null state of their own.
        /// </summary>
        private bool searchOnCreateDate = false;
        public bool SearchOnCreateDate {
            get {
                return searchOnCreateDate;
            }
            set {
                searchOnCreateDate = value;
            }
        }

        /// <summary>
        /// Both bounds start at DateTime.MinValue. With no setter calls, the window runs from
        /// MinValue to MinValue, a single instant.
        /// </summary>
        private DateTime minCreateDate = DateTime.MinValue;
        public DateTime MinCreateDate {
            get {
                return minCreateDate;
            }
            set {
                minCreateDate = value;
            }
        }

        private DateTime maxCreateDate = DateTime.MinValue;
        public DateTime MaxCreateDate {
            get {
                return maxCreateDate;
            }
            set {
                maxCreateDate = value;
            }
        }

        /// <summary>
        /// The customer can be given by name parts or by CustomerLogicalId. These are independent
        /// members, and nothing here stops both from being set.
        /// </summary>
        private string customerFirstName = null;
        public string CustomerFirstName {
            get {
                return customerFirstName;
            }
            set {
                customerFirstName = value;
            }
        }

        private string customerLastName = null;
        public string CustomerLastName {
            get {
                return customerLastName;
            }
            set {
                customerLastName = value;
            }
        }

        private Guid? customerLogicalId = null;
        public Guid? CustomerLogicalId {
            get {
                return customerLogicalId;
            }
            set {
                customerLogicalId = value;
            }
        }

        /// <summary>
        /// City, state and zip code are separate nullable strings that start null.
        /// </summary>
        private string siteCity = null;
        public string SiteCity {
            get {
                return siteCity;
            }
            set {
                siteCity = value;
            }
        }

        private string siteState = null;
        public string SiteState {
            get {
                return siteState;
            }
            set {
                siteState = value;
            }
        }

        private string siteZipCode = null;
        public string SiteZipCode {
            get {
                return siteZipCode;
            }
            set {
                siteZipCode = value;
            }
        }

        /// <summary>
        /// Auto-property that defaults to false. It has no unset state, so every instance carries a
        /// definite value.
        /// </summary>
        public bool PermitHold { get; set; }

        /// <summary>
        /// Sales person and dealer company scopes are nullable ids that start null.
        /// </summary>
        private Guid? salesPersonLogicalId = null;
        public Guid? SalesPersonLogicalId {
            get {
                return salesPersonLogicalId;
            }
            set {
                salesPersonLogicalId = value;
            }
        }

        private Guid? dealerCompanyLogicalId = null;
        public Guid? DealerCompanyLogicalId {
            get {
                return dealerCompanyLogicalId;
            }
            set {
                dealerCompanyLogicalId = value;
            }
        }

        /// <summary>
        /// A plain bool defaulting to false, paired with the two nullable assigned-person ids
        /// below. Setting the ids does not change this flag.
        /// </summary>
        private bool searchOnAssignedPerson = false;
        public bool SearchOnAssignedPerson {
            get {
                return searchOnAssignedPerson;
            }
            set {
                searchOnAssignedPerson = value;
            }
        }

        private Guid? assignedPersonLogicalId = null;
        public Guid? AssignedPersonLogicalId {
            get {
                return assignedPersonLogicalId;
            }
            set {
                assignedPersonLogicalId = value;
            }
        }

        private Guid? assignedPersonCompanyLogicalId = null;
        public Guid? AssignedPersonCompanyLogicalId {
            get {
                return assignedPersonCompanyLogicalId;
            }
            set {
                assignedPersonCompanyLogicalId = value;
            }
        }

        /// <summary>
        /// Nullable line-item id that starts null.
        /// </summary>
        private Guid? lineItemLogicalId = null;
        public Guid? LineItemLogicalId {
            get {
                return lineItemLogicalId;
            }
            set {
                lineItemLogicalId = value;
            }
        }

        /// <summary>
        /// Object-valued filters that start null, as in CustomerSearchParameters.
        /// </summary>
        private LeadStatusRange leadStatusRange = null;
        public LeadStatusRange LeadStatusRange {
            get {
                return leadStatusRange;
            }
            set {
                leadStatusRange = value;
            }
        }

        private Timeframe timeframe = null;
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
        private string searchQuery = null;
        public string SearchQuery {
            get {
                return searchQuery;
            }
            set {
                searchQuery = value;
            }
        }

        private bool loadPortalData = false;
        public bool LoadPortalData {
            get { return loadPortalData; }
            set { loadPortalData = value; }
        }

        /// <summary>
        /// Both load flags start false and are independent of each other.
        /// </summary>
        private bool loadMainBuildingData = false;
        public bool LoadMainBuildingData {
            get { return loadMainBuildingData; }
            set { loadMainBuildingData = value; }
        }
    }
}
