/*
 * Flattens either a customer, or a job with its customer, plus the assigned sales person into one
 * serializable record of plain text, ids and lead fields. The public NewSearch overloads copy
 * values through SetSalesPerson, SetCustomer and SetJob, in that order. Only the job path sets
 * JobLogicalId, and IsJob tests exactly that field. Value and Label switch between job-based and
 * customer-based text on that test. CustomerPhoneTerm joins each non-empty phone number with a
 * digits-only copy, giving both forms of every number in one string.
 */
namespace ALTENOR.Query
{
    using System;
    using System.Collections.Generic;
    using ALTENOR.Data;
    using ALTENOR.Data.Business;
    using System.Text.RegularExpressions;

    [Serializable()]
    public class Search : IIdentifiable
    {
        #region Properties

        /// <summary>
        /// Plain backing fields with no initializers. Strings start null and Guids start as
        /// Guid.Empty. CreateDate is set by the constructor.
        /// </summary>
        private Guid id;
        private DateTime createDate;
        private Guid salesPersonLogicalId;
        private Guid salesPersonEmployerLogicalId;
        private Guid customerLogicalId;
        private Guid? jobLogicalId;
        private string customerFullName;
        private string customerPhoneText;
        private string customerPhoneWorkText;
        private string customerMobilePhone;
        private string customerEmail;
        private string customerAddressZipCode;
        private string jobNumber;
        private string projectName;
        private string tags;
        private string salesPersonFullName;
        private string customerAddressState;
        private LeadStatus leadStatus;
        private bool isHot;
        private DateTime? timeframe;
        private string buildingDescription;
        private ResultType type;

        public Guid Id { get { return this.id; } set { this.id = value; } }
        public DateTime CreateDate { get { return this.createDate; } set { this.createDate = value; } }
        public Guid SalesPersonLogicalId { get { return this.salesPersonLogicalId; } set { this.salesPersonLogicalId = value; } }
        public Guid SalesPersonEmployerLogicalId { get { return this.salesPersonEmployerLogicalId; } set { this.salesPersonEmployerLogicalId = value; } }
        public Guid CustomerLogicalId { get { return this.customerLogicalId; } set { this.customerLogicalId = value; } }
        public Guid? JobLogicalId { get { return this.jobLogicalId; } set { this.jobLogicalId = value; } }
        public string CustomerFullName { get { return this.customerFullName; } set { this.customerFullName = value; } }
        public string CustomerPhoneText { get { return this.customerPhoneText; } set { this.customerPhoneText = value; } }
        public string CustomerPhoneWorkText { get { return this.customerPhoneWorkText; } set { this.customerPhoneWorkText = value; } }
        public string CustomerMobilePhone { get { return this.customerMobilePhone; } set { this.customerMobilePhone = value; } }
        public string CustomerEmail { get { return this.customerEmail; } set { this.customerEmail = value; } }
        public string CustomerAddressZipCode { get { return this.customerAddressZipCode; } set { this.customerAddressZipCode = value; } }
        public string JobNumber { get { return this.jobNumber; } set { this.jobNumber = value; } }
        public string ProjectName { get { return this.projectName; } set { this.projectName = value; } }
        public string Tags { get { return this.tags; } set { this.tags = value; } }
        public string SalesPersonFullName { get { return this.salesPersonFullName; } set { this.salesPersonFullName = value; } }
        public string CustomerAddressState { get { return this.customerAddressState; } set { this.customerAddressState = value; } }
        public LeadStatus LeadStatus { get { return this.leadStatus; } set { this.leadStatus = value; } }
        public bool IsHot { get { return this.isHot; } set { this.isHot = value; } }
        public DateTime? Timeframe { get { return this.timeframe; } set { this.timeframe = value; } }
        public string BuildingDescription { get { return this.buildingDescription; } set { this.buildingDescription = value; } }
        public ResultType Type { get { return this.type; } set { this.type = value; } }

        /// <summary>
        /// Gets customer phone related search.  This will cause a trivial amount of duplication in
        /// the higher level search results.
        /// </summary>
        public string CustomerPhoneTerm
        {
            // Collects up to six entries, two per non-empty phone field, and joins them with "|".
            // For example, a single phone "(555) 123-4567" with the other two empty gives "(555)
            // 123-4567|5551234567". All three empty gives an empty string.
            get
            {
                var results = new List<string>();
                AddPhoneToPhoneTerm(results, this.CustomerPhoneText);
                AddPhoneToPhoneTerm(results, this.CustomerPhoneWorkText);
                AddPhoneToPhoneTerm(results, this.CustomerMobilePhone);
                return string.Join("|", results.ToArray());
            }
        }

        /// <summary>
        /// Skips null or empty input, so a missing phone adds no entries. Splitting on each
        /// non-digit and joining with no separator keeps only the digits. A phone with no digits at
        /// all, such as "n/a", still adds an empty second entry.
        /// </summary>
        private void AddPhoneToPhoneTerm(List<string> results, string phoneText)
        {
            if (string.IsNullOrEmpty(phoneText))
                return;

            // first include a regular search
            results.Add(phoneText);

            // remove anything that isn't a digit and add that as a search
            results.Add(string.Join(null, Regex.Split(phoneText, "[^\\d]")));
        }

        /// <summary>
        /// Formats as "name email phone - sales person". Null parts become empty text, so a
        /// customer with no email shows two spaces between name and phone.
        /// </summary>
        private string CustomerLabel
        {
            get { return string.Format("{0} {1} {2} - {3}", this.CustomerFullName, this.CustomerEmail, this.CustomerPhoneText, this.SalesPersonFullName); }
        }

        private string JobLabel
        {
            // Formats as "job number, building description, project name, tags - customer name -
            // sales person". Null parts become empty text, so a blank project name or blank tags
            // leave doubled spaces.
            get { return string.Format("{0} {1} {2} {3} - {4} - {5}", this.JobNumber, this.BuildingDescription, this.ProjectName, this.Tags, this.CustomerFullName, this.SalesPersonFullName); }
        }

        /// <summary>
        /// Provides the value for this search result in a particular view.  Job uses the job number
        /// and any descendants use the customer name.
        /// </summary>
        public string Value
        {
            get
            {
                // For a job, returns JobNumber as stored, even if it is null or empty. The
                // "[blank]" fallback below applies only to customer results.
                if (this.IsJob())
                    return this.JobNumber;

                if (string.IsNullOrEmpty(this.CustomerFullName))
                    return "[blank]";

                return this.CustomerFullName;
            }
        }

        /// <summary>
        /// Provides the label for the search result in a particular view.  Job uses the job label
        /// and any descendants use the customer label.
        /// </summary>
        public string Label
        {
            get
            {
                // Uses the same IsJob test as Value, so Value and Label always come from the same
                // branch.
                if (this.IsJob())
                    return this.JobLabel;

                return this.CustomerLabel;
            }
        }
        #endregion

        #region Static Construction

        /// <summary>
        /// Stamps the current UTC time. The public NewSearch overloads then overwrite it through
        /// their object initializers with the customer's or job's own CreateDate.
        /// </summary>
        public Search()
        {
            this.CreateDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Builds a customer-only record. SetJob is passed null, so JobLogicalId stays null and
        /// IsJob returns false. The customer's SalesPerson must be non-null, because SetSalesPerson
        /// reads it without a check.
        /// </summary>
        public static Search NewSearch(Customer customer)
        {
            Search search = new Search { CreateDate = customer.CreateDate };

            SetSalesPerson(search, customer.SalesPerson);
            SetCustomer(search, customer);
            SetJob(search, null);

            return search;
        }

        /// <summary>
        /// Builds a job record. SetJob assigns JobLogicalId from the job, so IsJob returns true
        /// even when that id is Guid.Empty. A job with a null Customer still works, because
        /// SetCustomer skips null, but job.SalesPerson must be non-null.
        /// </summary>
        public static Search NewSearch(Job job)
        {
            Search search = new Search { CreateDate = job.CreateDate };

            SetSalesPerson(search, job.SalesPerson);
            SetCustomer(search, job.Customer);
            SetJob(search, job);

            return search;
        }

        /// <summary>
        /// Keeps the constructor's UtcNow CreateDate, unlike the public overloads, and accepts the
        /// sales person, customer and job separately.
        /// </summary>
        private static Search NewSearch(PersonnelT salesPerson, Customer customer, Job job)
        {
            Search search = new Search();

            SetSalesPerson(search, salesPerson);
            SetCustomer(search, customer);
            SetJob(search, job);

            return search;
        }

        /// <summary>
        /// Has no null check, unlike SetCustomer and SetJob. Both the sales person and its Employer
        /// must be non-null, or this throws.
        /// </summary>
        private static void SetSalesPerson(Search search, PersonnelT SalesPerson)
        {
            search.SalesPersonLogicalId = SalesPerson.LogicalId;
            search.SalesPersonFullName = SalesPerson.FullName;
            search.SalesPersonEmployerLogicalId = SalesPerson.Employer.LogicalId;
        }

        private static void SetCustomer(Search search, Customer Customer)
        {
            // A null customer leaves every customer field at its default, null strings and
            // Guid.Empty. When the customer is non-null, its Address and Lead must also be
            // non-null.
            if (Customer != null)
            {
                search.CustomerLogicalId = Customer.LogicalId;
                search.CustomerFullName = Customer.FullName;
                search.CustomerPhoneText = Customer.PhoneText;
                search.CustomerPhoneWorkText = Customer.PhoneWorkText;
                search.CustomerMobilePhone = Customer.MobilePhone;
                search.CustomerEmail = Customer.Email;
                search.CustomerAddressState = Customer.Address.State;
                search.CustomerAddressZipCode = Customer.Address.ZipCode;
                search.LeadStatus = Customer.Lead.LeadStatus;
                search.IsHot = Customer.Lead.IsHot;
                search.Timeframe = Customer.Lead.Timeframe;
            }
        }

        private static void SetJob(Search search, Job Job)
        {
            // A null job leaves JobLogicalId null. That is how the customer-only path produces a
            // record for which IsJob is false.
            if (Job != null)
            {
                search.JobLogicalId = Job.LogicalId;
                search.JobNumber = Job.JobNumber;
                search.ProjectName = Job.ProjectName;
                search.Tags = Job.Tags;

                // Only the first building is described. The suffix is derived from the total
                // count, so three buildings give the first building's summary followed by the
                // suffix for 3.
                if (Job.Buildings.Count > 0)
                {
                    search.BuildingDescription = ALTENOR.Presentation.BuildingUtil.GetBuildingSummary(Job.Buildings[0].Building, new ALTENOR.Data.UnitConverterProvider()) + ALTENOR.Presentation.BuildingUtil.GetAdditionalBuildingsSuffix(Job.Buildings.Count);
                }
                else
                {
                    // A job with no buildings gets an empty string. A customer-only record, which
                    // never reaches this code, keeps BuildingDescription null.
                    search.BuildingDescription = string.Empty;
                }
            }
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            // For a customer-only record, JobNumber is null and formats as empty text, leaving two
            // spaces between the name and the dash.
            return string.Format("{0} {1} - {2}", this.CustomerFullName, this.JobNumber, this.Label);
        }

        #endregion

        public bool IsJob()
        {
            // True exactly when JobLogicalId has a value. Only SetJob with a non-null job, or a
            // direct set of JobLogicalId, makes it true.
            return JobLogicalId != null;
        }
    }
}
