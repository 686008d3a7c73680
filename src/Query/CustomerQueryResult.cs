/*
 * Holds one customer row returned by a customer query: identifiers, contact names and phone
 * numbers, authentication and login details, a job count and primary job, the latest note, next
 * task and last email, lead details, the assigned sales person and an address. Most string fields
 * start empty, while LeadSourceValue, LastBuildingDescription and Address start null. FullName,
 * PhoneText and SalesPersonFullName are not stored; each read computes them from the stored parts
 * through StringUtil. The collection type adds a TotalResults count that is kept separately from
 * the list's own Count.
 */
namespace ALTENOR.Query
{
    using System;
    using System.Collections.Generic;
    using ALTENOR.Data.Business;
    using ALTENOR.Presentation;

    [Serializable()]
    public class CustomerQueryResult
    {
        /// <summary>
        /// Id and LogicalId start as Guid.Empty rather than null.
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

        /// <summary>
        /// Non-nullable, so an unset create date reads as DateTime.MinValue.
        /// </summary>
        private DateTime createDate;
        public DateTime CreateDate {
            get {
                return createDate;
            }
            set {
                createDate = value;
            }
        }

        private string firstName = string.Empty;
        public string FirstName {
            get {
                return firstName;
            }
            set {
                firstName = value;
            }
        }

        private string lastName = string.Empty;
        public string LastName {
            get {
                return lastName;
            }
            set {
                lastName = value;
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

        private string email = string.Empty;
        public string Email {
            get {
                return email;
            }
            set {
                email = value;
            }
        }

        private string phone = string.Empty;
        public string Phone {
            get {
                return phone;
            }
            set {
                phone = value;
            }
        }

        /// <summary>
        /// The extension is kept apart from the number; PhoneText below combines Phone and
        /// PhoneExtension, and neither the work nor the mobile number.
        /// </summary>
        private string phoneExtension = string.Empty;
        public string PhoneExtension {
            get {
                return phoneExtension;
            }
            set {
                phoneExtension = value;
            }
        }

        private string phoneWork = string.Empty;
        public string PhoneWork {
            get {
                return phoneWork;
            }
            set {
                phoneWork = value;
            }
        }

        private string phoneWorkExtension = string.Empty;
        public string PhoneWorkExtension {
            get {
                return phoneWorkExtension;
            }
            set {
                phoneWorkExtension = value;
            }
        }

        private string mobilePhone = string.Empty;
        public string MobilePhone {
            get {
                return mobilePhone;
            }
            set {
                mobilePhone = value;
            }
        }

        private string fax = string.Empty;
        public string Fax {
            get {
                return fax;
            }
            set {
                fax = value;
            }
        }

        /// <summary>
        /// A plain bool, so it is false unless set. It has no unknown state, unlike the nullable
        /// flags in the search parameter types.
        /// </summary>
        private bool hasAuthentication;
        public bool HasAuthentication {
            get {
                return hasAuthentication;
            }
            set {
                hasAuthentication = value;
            }
        }

        /// <summary>
        /// Nullable, so a result can carry no login time at all, whereas CreateDate falls back to
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? lastIqsLogin;
        public DateTime? LastIqsLogin {
            get {
                return lastIqsLogin;
            }
            set {
                lastIqsLogin = value;
            }
        }

        /// <summary>
        /// Defaults to zero. Nothing here ties it to PrimaryJobId or PrimaryJobNumber.
        /// </summary>
        private int numberOfJobs;
        public int NumberOfJobs {
            get {
                return numberOfJobs;
            }
            set {
                numberOfJobs = value;
            }
        }

        /// <summary>
        /// PrimaryJobId starts null while PrimaryJobNumber starts as an empty string. The two are
        /// set independently, and nothing keeps them in step.
        /// </summary>
        private Guid? primaryJobId = null;
        public Guid? PrimaryJobId {
            get {
                return primaryJobId;
            }
            set {
                primaryJobId = value;
            }
        }

        private string primaryJobNumber = string.Empty;
        public string PrimaryJobNumber {
            get {
                return primaryJobNumber;
            }
            set {
                primaryJobNumber = value;
            }
        }

        /// <summary>
        /// Task resolves to a type from the imported ALTENOR namespaces, because
        /// System.Threading.Tasks is not imported. NoteLast and TaskNext share that type and both
        /// start null.
        /// </summary>
        private Task noteLast = null;
        public Task NoteLast {
            get {
                return noteLast;
            }
            set {
                noteLast = value;
            }
        }

        private Task taskNext = null;
        public Task TaskNext {
            get {
                return taskNext;
            }
            set {
                taskNext = value;
            }
        }

        /// <summary>
        /// Starts null. Its type is Email, while the class's own Email property holds a plain
        /// string.
        /// </summary>
        private Email emailLast = null;
        public Email EmailLast {
            get {
                return emailLast;
            }
            set {
                emailLast = value;
            }
        }

        /// <summary>
        /// Has no initializer, so it starts null, unlike the other string fields in this class,
        /// which start empty.
        /// </summary>
        private string leadSourceValue;
        public string LeadSourceValue {
            get {
                return leadSourceValue;
            }
            set {
                leadSourceValue = value;
            }
        }

        private LeadStatus leadStatus;
        public LeadStatus LeadStatus {
            get {
                return leadStatus;
            }
            set {
                leadStatus = value;
            }
        }

        /// <summary>
        /// A nullable DateTime here. CustomerSearchParameters.Timeframe uses a separate Timeframe
        /// type, so values don't pass between the two directly.
        /// </summary>
        private DateTime? timeframe;
        public DateTime? Timeframe {
            get {
                return timeframe;
            }
            set {
                timeframe = value;
            }
        }

        private bool isHot;
        public bool IsHot {
            get {
                return isHot;
            }
            set {
                isHot = value;
            }
        }

        /// <summary>
        /// Auto-property with no initializer, so it starts null.
        /// </summary>
        public string LastBuildingDescription { get; set; }

        /// <summary>
        /// Starts as Guid.Empty rather than null, so HasValue is true on a fresh result. A check
        /// for an absent sales person has to compare against Guid.Empty as well as null.
        /// </summary>
        private Guid? salesPersonId = Guid.Empty;
        public Guid? SalesPersonId {
            get {
                return salesPersonId;
            }
            set {
                salesPersonId = value;
            }
        }

        private string salesPersonFirstName = string.Empty;
        public string SalesPersonFirstName {
            get {
                return salesPersonFirstName;
            }
            set {
                salesPersonFirstName = value;
            }
        }

        private string salesPersonLastName = string.Empty;
        public string SalesPersonLastName {
            get {
                return salesPersonLastName;
            }
            set {
                salesPersonLastName = value;
            }
        }

        private string salesPersonEmployerName = string.Empty;
        public string SalesPersonEmployerName {
            get {
                return salesPersonEmployerName;
            }
            set {
                salesPersonEmployerName = value;
            }
        }



        /// <summary>
        /// Recomputed on every read from firstName and lastName, so setting either name part
        /// changes the result.
        /// </summary>
        public string FullName {
            get {
                return StringUtil.GetFullName(firstName, lastName);
            }
        }

        /// <summary>
        /// Built from Phone and PhoneExtension only. PhoneWork, PhoneWorkExtension and MobilePhone
        /// don't take part.
        /// </summary>
        public string PhoneText {
            get {
                return StringUtil.GetPhoneText(Phone, PhoneExtension);
            }
        }

        /// <summary>
        /// Combines the stored sales person first and last names, in the same way FullName combines
        /// the customer's names.
        /// </summary>
        public string SalesPersonFullName {
            get {
                return StringUtil.GetFullName(salesPersonFirstName, salesPersonLastName);
            }
        }

        /// <summary>
        /// Auto-property that starts null. Code reading its members must allow for a result with no
        /// address.
        /// </summary>
        public Address Address { get; set; }
    }

    /// <summary>
    /// List of customer rows that also carries a total result count.
    /// </summary>
    [Serializable()]
    public class CustomerQueryResultCollection : List<CustomerQueryResult> {
        /// <summary>
        /// Set independently of the list's Count, and nothing here keeps the two in step. For
        /// example, it can hold 250 while the list holds 25 rows.
        /// </summary>
        private int totalResults = 0;
        public int TotalResults {
            get {
                return totalResults;
            }
            set {
                totalResults = value;
            }
        }
	}
}
