/*
 * Carries one job's summary: identity and revision, customer, site, salesperson, assigned person,
 * dealer, main building, lead data and the latest note, task and email. It only stores values,
 * except for the three full-name properties, which are rebuilt from their first and last name
 * fields on each read. Most strings start empty rather than null, Guids start at Guid.Empty, and
 * related objects start null until a caller sets them.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class JobSummary
    {
        /// <summary>
        /// Id and LogicalId are separate Guids, both Guid.Empty until assigned.
        /// </summary>
        private Guid id = Guid.Empty;
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private Guid logicalId = Guid.Empty;
        public Guid LogicalId
        {
            get { return logicalId; }
            set { logicalId = value; }
        }

        private JobStatus jobStatus;
        public JobStatus JobStatus
        {
            get { return jobStatus; }
            set { jobStatus = value; }
        }

        /// <summary>
        /// Starts at 0 until a revision is set.
        /// </summary>
        private int revision = 0;
        public int Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        /// <summary>
        /// Starts at DateTime.MinValue, so an unset date reads as the earliest possible value
        /// rather than null.
        /// </summary>
        private DateTime createDate = DateTime.MinValue;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// JobNumber and ProjectName start as empty strings, so a fresh instance yields empty text,
        /// not null.
        /// </summary>
        private string jobNumber = string.Empty;
        public string JobNumber
        {
            get { return jobNumber; }
            set { jobNumber = value; }
        }

        private string projectName = string.Empty;
        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; }
        }

        private string customerFirstName = string.Empty;
        public string CustomerFirstName
        {
            get { return customerFirstName; }
            set { customerFirstName = value; }
        }

        private string customerLastName = string.Empty;
        public string CustomerLastName
        {
            get { return customerLastName; }
            set { customerLastName = value; }
        }

        /// <summary>
        /// Read-only and computed through Presentation.StringUtil.GetFullName from the two customer
        /// name fields on every read, so it follows later changes to either field.
        /// </summary>
        public string CustomerFullName
        {
            get
            {
                return Presentation.StringUtil.GetFullName(customerFirstName, customerLastName);
            }
        }

        /// <summary>
        /// Kept as a Guid alongside the customer name strings; starts at Guid.Empty.
        /// </summary>
        private Guid customerLogicalId = Guid.Empty;
        public Guid CustomerLogicalId
        {
            get { return customerLogicalId; }
            set { customerLogicalId = value; }
        }

        private string customerCompanyName = string.Empty;
        public string CustomerCompanyName
        {
            get { return customerCompanyName; }
            set { customerCompanyName = value; }
        }

        /// <summary>
        /// The site location is three separate strings, each empty until set.
        /// </summary>
        private string siteCity = string.Empty;
        public string SiteCity
        {
            get { return siteCity; }
            set { siteCity = value; }
        }

        private string siteState = string.Empty;
        public string SiteState
        {
            get { return siteState; }
            set { siteState = value; }
        }

        private string siteZipCode = string.Empty;
        public string SiteZipCode
        {
            get { return siteZipCode; }
            set { siteZipCode = value; }
        }

        private string salesPersonFirstName = string.Empty;
        public string SalesPersonFirstName
        {
            get { return salesPersonFirstName; }
            set { salesPersonFirstName = value; }
        }

        private string salesPersonLastName = string.Empty;
        public string SalesPersonLastName
        {
            get { return salesPersonLastName; }
            set { salesPersonLastName = value; }
        }

        /// <summary>
        /// Same derived pattern as CustomerFullName, applied to the salesperson's first and last
        /// names.
        /// </summary>
        public string SalesPersonFullName
        {
            get
            {
                return Presentation.StringUtil.GetFullName(salesPersonFirstName, salesPersonLastName);
            }
        }

        private string assignedPersonFirstName = string.Empty;
        public string AssignedPersonFirstName
        {
            get { return assignedPersonFirstName; }
            set { assignedPersonFirstName = value; }
        }

        private string assignedPersonLastName = string.Empty;
        public string AssignedPersonLastName
        {
            get { return assignedPersonLastName; }
            set { assignedPersonLastName = value; }
        }

        /// <summary>
        /// Same derived pattern for the assigned person's names; AssignedPersonCompanyName is
        /// stored separately and is not part of it.
        /// </summary>
        public string AssignedPersonFullName
        {
            get
            {
                return Presentation.StringUtil.GetFullName(assignedPersonFirstName, assignedPersonLastName);
            }
        }

        private string assignedPersonCompanyName = string.Empty;
        public string AssignedPersonCompanyName
        {
            get { return assignedPersonCompanyName; }
            set { assignedPersonCompanyName = value; }
        }

        /// <summary>
        /// dealerId has no initializer, so it starts at Guid.Empty, the default for Guid; Dealer is
        /// a separate string.
        /// </summary>
        private Guid dealerId;
        public Guid DealerId
        {
            get { return dealerId; }
            set { dealerId = value; }
        }

        private string dealer = string.Empty;
        public string Dealer
        {
            get { return dealer; }
            set { dealer = value; }
        }

        /// <summary>
        /// JobBuildingCount is set independently of MainBuilding; nothing in this class keeps the
        /// count and the single building in step.
        /// </summary>
        private int jobBuildingCount;
        public int JobBuildingCount
        {
            get { return jobBuildingCount; }
            set { jobBuildingCount = value; }
        }

        private BuildingSummary mainBuilding;
        public BuildingSummary MainBuilding
        {
            get { return mainBuilding; }
            set { mainBuilding = value; }
        }

        /// <summary>
        /// Has no initializer, so it defaults to DateTime.MinValue, the same value CreateDate
        /// starts with explicitly.
        /// </summary>
        private DateTime validStart;
        public DateTime ValidStart
        {
            get { return validStart; }
            set { validStart = value; }
        }

        /// <summary>
        /// Only the modifying person's first and last names are held, with no id.
        /// </summary>
        private string modifiedByFirstName = string.Empty;
        public string ModifiedByFirstName
        {
            get { return modifiedByFirstName; }
            set { modifiedByFirstName = value; }
        }

        private string modifiedByLastName = string.Empty;
        public string ModifiedByLastName
        {
            get { return modifiedByLastName; }
            set { modifiedByLastName = value; }
        }

        /// <summary>
        /// Both purchase order files start null until assigned.
        /// </summary>
        private FileNode purchaseOrderDocFile;
        public FileNode PurchaseOrderDocFile
        {
            get { return purchaseOrderDocFile; }
            set { purchaseOrderDocFile = value; }
        }

        private FileNode parentPurchaseOrderDocFile;
        public FileNode ParentPurchaseOrderDocFile
        {
            get { return parentPurchaseOrderDocFile; }
            set { parentPurchaseOrderDocFile = value; }
        }

        /// <summary>
        /// Has no initializer, so unlike the name strings it starts null.
        /// </summary>
        private string leadSourceValue;
        public string LeadSourceValue
        {
            get { return leadSourceValue; }
            set { leadSourceValue = value; }
        }

        private LeadStatus leadStatus;
        public LeadStatus LeadStatus
        {
            get { return leadStatus; }
            set { leadStatus = value; }
        }

        /// <summary>
        /// Nullable, so an unset timeframe reads as null rather than as a date.
        /// </summary>
        private DateTime? timeframe;
        public DateTime? Timeframe
        {
            get { return timeframe; }
            set { timeframe = value; }
        }

        private bool isHot;
        public bool IsHot
        {
            get { return isHot; }
            set { isHot = value; }
        }

        /// <summary>
        /// Starts false; this class does not derive it from any other field.
        /// </summary>
        private bool isPrimaryJob = false;
        public bool IsPrimaryJob
        {
            get { return isPrimaryJob; }
            set { isPrimaryJob = value; }
        }

        /// <summary>
        /// NoteLast and TaskNext share the Task type and both start null.
        /// </summary>
        private Task noteLast = null;
        public Task NoteLast
        {
            get { return noteLast; }
            set { noteLast = value; }
        }

        private Task taskNext = null;
        public Task TaskNext
        {
            get { return taskNext; }
            set { taskNext = value; }
        }

        /// <summary>
        /// Starts null like the two Task fields, so readers must allow for a missing last email.
        /// </summary>
        private Email emailLast = null;
        public Email EmailLast
        {
            get { return emailLast; }
            set { emailLast = value; }
        }
    }
}
