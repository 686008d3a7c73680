/*
 * Picks one of three color chart tags for a job from its addresses and buildings. A site contact
 * or customer address outside the US selects the import chart before anything else. Otherwise, if
 * no building has a tapered roof rafter, a Texas or non-Texas state picks a domestic chart; any
 * tapered rafter falls back to import. In each address test the site address is read before the
 * customer address.
 */
using System;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Services.Quote
{
    /// <summary>
    /// Service that chooses the color chart
    /// </summary>
    public class ColorChartSelector : IColorChartSelector
    {
        public CommonTags SelectColorChartTag(Job job)
        {
            if (job == null)
                throw new ArgumentNullException("job");

            // Non-US wins first, so a foreign job with no tapered rafters still gets the import
            // chart.
            if (IsNonUSJob(job))
            {
                return CommonTags.ColorChartImport;
            }

            bool isDomestic = IsDomesticJob(job);

            if (isDomestic)
            {
                return IsTexasJob(job) ?
                    CommonTags.ColorChartDomesticTexas :
                    CommonTags.ColorChartDomesticNonTexas;
            }

            // Reached only when a US job has at least one building with a tapered rafter.
            return CommonTags.ColorChartImport;
        }

        /// <summary>
        /// Determines whether the job is outside the US
        /// </summary>
        private bool IsNonUSJob(Job job)
        {
            // Checks the site address and the customer address
            if (job.SitePerson?.Address != null)
            {
                string country = job.SitePerson.Address.Country;
                // A missing or empty country counts as US; only a non-empty value other than
                // "United States" or "US", compared ignoring case, marks the job foreign. Example:
                // "usa" is treated as foreign.
                if (!string.IsNullOrEmpty(country) &&
                    !country.Equals("United States", StringComparison.OrdinalIgnoreCase) &&
                    !country.Equals("US", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            // The customer address is still checked when the site address is US, so either one
            // being foreign is enough.
            if (job.Customer?.Address != null)
            {
                string country = job.Customer.Address.Country;
                if (!string.IsNullOrEmpty(country) &&
                    !country.Equals("United States", StringComparison.OrdinalIgnoreCase) &&
                    !country.Equals("US", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the job is inside the US
        /// </summary>
        private bool IsDomesticJob(Job job)
        {
            // Domestic means no building has a Tapered roof rafter; Buildings and each entry's
            // Building must be non-null here.
            return !job.Buildings.Any(x => x.Building.RoofRafterType == BeamType.Tapered);
        }

        /// <summary>
        /// Determines whether the job is in Texas
        /// </summary>
        private bool IsTexasJob(Job job)
        {
            if (job.SitePerson?.Address != null)
            {
                string state = job.SitePerson.Address.State;
                if (!string.IsNullOrEmpty(state) &&
                    (state.Equals("TX", StringComparison.OrdinalIgnoreCase) ||
                     state.Equals("Texas", StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            // A Texas customer address also counts. Example: site state "OK" with customer state
            // "tx" selects the Texas chart.
            if (job.Customer?.Address != null)
            {
                string state = job.Customer.Address.State;
                if (!string.IsNullOrEmpty(state) &&
                    (state.Equals("TX", StringComparison.OrdinalIgnoreCase) ||
                     state.Equals("Texas", StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
