/*
 * Collects the filter values for a company search: a company name, an optional has-job flag,
 * optional company-create-date and last-login windows, and whether to load each company's default
 * sales person. The nullable members start as null. CompanyName starts empty and
 * LoadDefaultSalesPerson starts true.
 */
namespace ALTENOR.Query {
    using System;
    using ALTENOR.Data.Business;

    [Serializable()]
    public class CompanySearchParameters {
        private string companyName = string.Empty;
        public string CompanyName {
            get {
                return companyName;
            }
            set {
                companyName = value;
            }
        }

        /// <summary>
        /// A bool? with three states: null, true and false.
        /// </summary>
        private bool? hasJob = null;
        public bool? HasJob {
            get {
                return hasJob;
            }
            set {
                hasJob = value;
            }
        }

        /// <summary>
        /// The From and To values for each window are independent nullables. Nothing here checks
        /// that From comes before To, and either bound can be left null while the other is set.
        /// </summary>
        private DateTime? companyCreateDateFrom = null;
        public DateTime? CompanyCreateDateFrom {
            get {
                return companyCreateDateFrom;
            }
            set {
                companyCreateDateFrom = value;
            }
        }

        private DateTime? companyCreateDateTo = null;
        public DateTime? CompanyCreateDateTo {
            get {
                return companyCreateDateTo;
            }
            set {
                companyCreateDateTo = value;
            }
        }

        private DateTime? lastLoginFrom = null;
        public DateTime? LastLoginFrom {
            get {
                return lastLoginFrom;
            }
            set {
                lastLoginFrom = value;
            }
        }

        private DateTime? lastLoginTo = null;
        public DateTime? LastLoginTo {
            get {
                return lastLoginTo;
            }
            set {
                lastLoginTo = value;
            }
        }

        /// <summary>
        /// Starts true, unlike the nullable filters, so a fresh parameter object has this option
        /// switched on until a caller turns it off.
        /// </summary>
        private bool loadDefaultSalesPerson = true;
        public bool LoadDefaultSalesPerson {
            get {
                return loadDefaultSalesPerson;
            }
            set {
                loadDefaultSalesPerson = value;
            }
        }
    }
}
