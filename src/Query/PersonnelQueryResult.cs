/*
 * Holds one person's row from a personnel query: identity, names, company and company type,
 * account dates, job count and role flags. Strings start empty, flags start false and counts start
 * at 0. The last job run and login times are nullable and start null.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class PersonnelQueryResult
    {
        private Guid logicalId = Guid.Empty;
        public Guid LogicalId
        {
            get { return logicalId; }
            set { logicalId = value; }
        }

        private string firstName = string.Empty;
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }

        private string lastName = string.Empty;
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }

        private string companyName = string.Empty;
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        /// <summary>
        /// Has no initializer, so it defaults to DateTime.MinValue.
        /// </summary>
        private DateTime createDate;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Nullable, so an unset value reads as null rather than a placeholder date.
        /// </summary>
        private DateTime? lastJobRun = null;
        public DateTime? LastJobRun
        {
            get { return lastJobRun; }
            set { lastJobRun = value; }
        }

        /// <summary>
        /// A stored count, not derived from LastJobRun.
        /// </summary>
        private int numberOfJobs = 0;
        public int NumberOfJobs
        {
            get { return numberOfJobs; }
            set { numberOfJobs = value; }
        }

        private DateTime? lastLogin = null;
        public DateTime? LastLogin
        {
            get { return lastLogin; }
            set { lastLogin = value; }
        }

        /// <summary>
        /// Held apart from LastLogin; both start null.
        /// </summary>
        private DateTime? lastIqsLogin = null;
        public DateTime? LastIqsLogin
        {
            get { return lastIqsLogin; }
            set { lastIqsLogin = value; }
        }

        /// <summary>
        /// The three role flags are independent booleans, so more than one can be true at once.
        /// </summary>
        private bool isAdmin = false;
        public bool IsAdmin
        {
            get { return isAdmin; }
            set { isAdmin = value; }
        }

        private bool isSysAdmin = false;
        public bool IsSysAdmin
        {
            get { return isSysAdmin; }
            set { isSysAdmin = value; }
        }

        private bool isSales = false;
        public bool IsSales
        {
            get { return isSales; }
            set { isSales = value; }
        }

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value.
        /// </summary>
        private CompanyType companyType;
        public CompanyType CompanyType
        {
            get { return companyType; }
            set { companyType = value; }
        }
    }
}
