/*
 * Carries one row of a company query: the company's Id and LogicalId, name, job count, last login
 * and its default sales person. The sales person's name, email, phone text and fax are exposed as
 * read-only pass-through properties. A list type below holds a set of these rows.
 */
namespace ALTENOR.Query {
    using System;
    using ALTENOR.Data.Business;
    using ALTENOR.Presentation;

    [Serializable()]
    public class CompanyQueryResult {
        /// <summary>
        /// Id and LogicalId start as Guid.Empty, so a row that was never given an identifier
        /// compares equal to Guid.Empty.
        /// </summary>
        private Guid id = Guid.Empty;
        public Guid Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        private Guid logicalId = Guid.Empty;
        public Guid LogicalId {
            get {
                return logicalId;
            }
            set {
                logicalId = value;
            }
        }

        private int numberOfJobs;
        public int NumberOfJobs {
            get {
                return numberOfJobs;
            }
            set {
                numberOfJobs = value;
            }
        }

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
        /// Non-nullable, so a row whose login was never set reports DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime lastLogin;
        public DateTime LastLogin {
            get {
                return lastLogin;
            }
            set {
                lastLogin = value;
            }
        }

        private Person defaultSalesPerson;
        public Person DefaultSalesPerson {
            get {
                return defaultSalesPerson;
            }
            set {
                defaultSalesPerson = value;
            }
        }

        /// <summary>
        /// Reads straight through the defaultSalesPerson field, which starts null. This property
        /// and the three below therefore throw a NullReferenceException when no DefaultSalesPerson
        /// has been assigned.
        /// </summary>
        public string DefaultSalesPersonFullName {
            get {
                return defaultSalesPerson.FullName;
            }
        }

        public string DefaultSalesPersonEmail {
            get {
                return defaultSalesPerson.Email;
            }
        }

        public string DefaultSalesPersonPhoneText {
            get {
                return defaultSalesPerson.PhoneText;
            }
        }

        public string DefaultSalesPersonFax {
            get {
                return defaultSalesPerson.Fax;
            }
        }
    }

    /// <summary>
    /// Adds no members to List&lt;CompanyQueryResult&gt;. It is marked serializable like its
    /// element type.
    /// </summary>
    [Serializable()]
    public class CompanyQueryResultCollection : System.Collections.Generic.List<CompanyQueryResult> {
    }
}
