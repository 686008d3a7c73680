/*
 * Groups job accounting rows by salesperson for a job report and totals them. Add is the entry
 * point. It drops rows not flagged for the report and folds separate PersonnelT instances that
 * share a LogicalId onto the first one stored. For a split sale, it stores a percentage copy under
 * each of the two people. The totals walk Keys and each person's list. Value, cost and profit sum
 * every row, while job counts and the overall markup average skip rows marked as the split side of
 * a job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class JobAccountingCollectionByPersonnel : Dictionary<PersonnelT, List<JobAccounting>>
    {
        public JobAccountingCollectionByPersonnel()
        {
        }

        /// <summary>
        /// Dictionary implements ISerializable, so a derived type needs this constructor to rebuild
        /// serialized instances through the base.
        /// </summary>
        protected JobAccountingCollectionByPersonnel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Scans the keys one by one comparing LogicalId. It returns the first match, or null when
        /// no stored person has that id.
        /// </summary>
        private PersonnelT GetKeyById(Guid logicalId)
        {
            PersonnelT retVal = null;
            foreach (PersonnelT salePerson in Keys)
            {
                if (salePerson.LogicalId == logicalId)
                {
                    retVal = salePerson;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// A split person only gets a row when splitSalesPersonAmount is not None and
        /// splitSalesPerson is non-null; otherwise the whole job goes to salesPerson.
        /// </summary>
        public void Add(PersonnelT salesPerson, JobAccounting jobAccounting, SplitSalesPersonAmount splitSalesPersonAmount, PersonnelT splitSalesPerson)
        {
            // Excluded rows never create a key, so a person whose jobs are all excluded is absent
            // from Keys.
            if (!jobAccounting.IncludeInJobReport)
            {
                return;
            }

            // There will be a new instance of PersonnelT for each job
            // so only group them by LogicalId and then go with the first instance.

            PersonnelT existingRow = GetKeyById(salesPerson.LogicalId);
            if (existingRow == null)
            {
                // A new list is made only for an unseen LogicalId, and this instance becomes the
                // key that later rows with the same id are stored under.
                this[salesPerson] = new List<JobAccounting>();
            }
            else
            {
                salesPerson = existingRow;
            }


            // am I a split?
            if (splitSalesPersonAmount != SplitSalesPersonAmount.None
                && splitSalesPerson != null)
            {
                // split percentages
                int salesPersonSplitPercent;
                // A SplitAttribute on the enum member supplies the percentage when present.
                // Otherwise the enum's numeric value is the percentage, so a member numbered 60
                // gives 60.
                SplitAttribute splitInfo = GetAttribute<SplitAttribute>(splitSalesPersonAmount);
                if (splitInfo == null)
                {
                    // use self as the amount is the value we want
                    salesPersonSplitPercent = (int)splitSalesPersonAmount;
                }
                else
                {
                    salesPersonSplitPercent = splitInfo.Amount;
                }

                // sales person
                JobAccounting salesPersonSplitJobAccounting = jobAccounting.SplitPercent(salesPersonSplitPercent, false);
                this[salesPerson].Add(salesPersonSplitJobAccounting);

                // split sales person
                int splitSalesPersonSplitPercent = 100 - salesPersonSplitPercent;

                // Call this method so that any future logic is always hit
                Add(splitSalesPerson, jobAccounting.SplitPercent(splitSalesPersonSplitPercent, true), SplitSalesPersonAmount.None, null);
            }
            else
            {
                // just add it
                this[salesPerson].Add(jobAccounting);
            }
        }

        /// <summary>
        /// Finds the enum member by its name through reflection and returns its first non-inherited
        /// T attribute. It returns null when the member lacks one, or when the value matches no
        /// single named member, because ToString then yields text that GetMember cannot find.
        /// </summary>
        private T GetAttribute<T>(Enum enumValue) where T : Attribute
        {
            var memberInfo = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            if (memberInfo != null)
            {
                T attribute = (T)memberInfo.GetCustomAttributes(typeof(T), false).FirstOrDefault();
                return attribute;
            }
            return default(T);
        }

        public decimal TotalValue()
        {
            decimal totalValue = 0;
            foreach (PersonnelT salesPerson in Keys)
            {
                totalValue += SalesPersonTotalValue(salesPerson);
            }
            return totalValue;
        }

        /// <summary>
        /// Adds TotalShare of every row for one person, split sides included. The person must be a
        /// key, or the indexer throws KeyNotFoundException.
        /// </summary>
        public decimal SalesPersonTotalValue(PersonnelT salesPerson)
        {
            decimal retVal = 0;
            foreach (JobAccounting jobAccounting in this[salesPerson])
            {
                retVal += jobAccounting.TotalShare;
            }
            return retVal;
        }

        public decimal TotalCostOfGoods()
        {
            decimal totalValue = 0;
            foreach (PersonnelT salesPerson in Keys)
            {
                totalValue += SalesPersonTotalCostOfGoods(salesPerson);
            }
            return totalValue;
        }

        public decimal SalesPersonTotalCostOfGoods(PersonnelT salesPerson)
        {
            decimal retVal = 0;
            foreach (JobAccounting jobAccounting in this[salesPerson])
            {
                retVal += jobAccounting.TotalMatPrice;
            }
            return retVal;
        }

        public decimal TotalProfit()
        {
            decimal totalValue = 0;
            foreach (PersonnelT salesPerson in Keys)
            {
                totalValue += SalesPersonTotalProfit(salesPerson);
            }
            return totalValue;
        }

        public decimal SalesPersonTotalProfit(PersonnelT salesPerson)
        {
            decimal retVal = 0;
            foreach (JobAccounting jobAccounting in this[salesPerson])
            {
                retVal += jobAccounting.TotalProfitShare;
            }
            return retVal;
        }

        /// <summary>
        /// Gives profit as a fraction of value, not a percent: profit 250 on value 1000 gives 0.25.
        /// </summary>
        public double TotalProfitPercent()
        {
            decimal totalValue = TotalValue();
            decimal totalProfit = TotalProfit();
            return Convert.ToDouble(totalProfit) / Convert.ToDouble(totalValue);
        }

        /// <summary>
        /// Rows with IsSplitSideOfJob set add nothing to this count.
        /// </summary>
        public int TotalNumberSold()
        {
            int retVal = 0;
            foreach (PersonnelT salesPerson in Keys)
            {
                retVal += SalesPersonPrimaryTotalNumberSold(salesPerson);
            }
            return retVal;
        }

        public int SalesPersonPrimaryTotalNumberSold(PersonnelT salesPerson)
        {
            return primaryJobsForSalesPerson(salesPerson).Count();
        }

        /// <summary>
        /// Adds the markups of all primary rows, then divides by total jobs sold. With person A
        /// averaging 0.2 over 3 jobs and B averaging 0.4 over 1, the result is 1.0 / 4 = 0.25.
        /// </summary>
        public double AverageMarkupFraction()
        {
            int totalNumberSold = TotalNumberSold();

            // Returning 0 here avoids dividing by zero when there are no primary rows.
            if (totalNumberSold == 0)
            {
                return 0;
            }

            double totalMarkup = 0;
            foreach (PersonnelT salesPerson in Keys)
            {
                foreach (JobAccounting jobAccounting in primaryJobsForSalesPerson(salesPerson))
                {
                    totalMarkup += jobAccounting.MarkupFraction;
                }
            }
            return totalMarkup / (double)totalNumberSold;
        }

        /// <summary>
        /// Averages MarkupFraction over all of one person's rows, split sides included; rows of 0.2
        /// and 0.4 give 0.3. An empty list returns 0.
        /// </summary>
        public double SalesPersonAverageMarkupFraction(PersonnelT salesPerson)
        {
            if (this[salesPerson].Any() == false)
            {
                return 0;
            }

            double averageMarkupFraction = 0;
            foreach (JobAccounting jobAccounting in this[salesPerson])
            {
                averageMarkupFraction += jobAccounting.MarkupFraction;

            }
            return averageMarkupFraction / (double)this[salesPerson].Count();
        }

        /// <summary>
        /// Restricts the same average to primary rows. The deferred query is filtered again for the
        /// check, the loop and the count.
        /// </summary>
        public double SalesPersonPrimaryAverageMarkupFraction(PersonnelT salesPerson)
        {
            if (primaryJobsForSalesPerson(salesPerson).Any() == false)
            {
                return 0;
            }

            double averageMarkupFraction = 0;
            foreach (JobAccounting jobAccounting in primaryJobsForSalesPerson(salesPerson))
            {
                averageMarkupFraction += jobAccounting.MarkupFraction;

            }
            return averageMarkupFraction / (double)primaryJobsForSalesPerson(salesPerson).Count();
        }

        /// <summary>
        /// The filter runs lazily, but the indexer runs at call time, so an unknown person throws
        /// here rather than during enumeration.
        /// </summary>
        private IEnumerable<JobAccounting> primaryJobsForSalesPerson(PersonnelT salesPerson)
        {
            return this[salesPerson].Where(x => !x.IsSplitSideOfJob);
        }
    }
}
