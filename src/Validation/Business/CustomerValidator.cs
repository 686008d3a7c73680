/*
 * Checks that a customer's lead has a lead source, and appends a MissingLeadSource error targeted
 * as a Customer under the caller's target and property name when the source is null or the shared
 * Empty instance.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation.Business
{
    public static class CustomerValidator
    {
        #region Public Methods

        public static void Validate(ValidationTarget parent, string parentChildProperty, Customer customer, List<ValidationError> errors)
        {
            var target = new ValidationTarget(parent, parentChildProperty, ValidationTargetType.Customer);

            if (customer.Lead.LeadSource == null || ReferenceEquals(customer.Lead.LeadSource, LeadSource.Empty))
            {
                errors.Add(new ValidationError(ValidationErrorCode.MissingLeadSource, ValidationErrorLevel.Error,
                    target));
            }
        }

        #endregion
    }
}
