/*
 * Holds personnel search criteria. Every member is nullable and starts null, so an unassigned
 * criterion can be told apart from a false flag or a set value.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class PersonnelSearchParameters
    {
        /// <summary>
        /// Company id, name and type are independent fields, so any combination of them can be
        /// given at once.
        /// </summary>
        private Guid? companyLogicalId = null;
        public Guid? CompanyLogicalId
        {
            get { return companyLogicalId; }
            set { companyLogicalId = value; }
        }

        private string companyName = null;
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        private CompanyType? companyType = null;
        public CompanyType? CompanyType
        {
            get { return companyType; }
            set { companyType = value; }
        }

        /// <summary>
        /// The login range is two separate nullable bounds, so either end can stay unset.
        /// </summary>
        private DateTime? lastLoginStart = null;
        public DateTime? LastLoginStart
        {
            get { return lastLoginStart; }
            set { lastLoginStart = value; }
        }

        private DateTime? lastLoginEnd = null;
        public DateTime? LastLoginEnd
        {
            get { return lastLoginEnd; }
            set { lastLoginEnd = value; }
        }

        /// <summary>
        /// IsSales and IsDetailer are nullable, so null is distinct from false here.
        /// </summary>
        private bool? isSales = null;
        public bool? IsSales
        {
            get { return isSales; }
            set { isSales = value; }
        }

        private bool? isDetailer = null;
        public bool? IsDetailer
        {
            get { return isDetailer; }
            set { isDetailer = value; }
        }
    }
}
