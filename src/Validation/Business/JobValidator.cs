/*
 * Runs the job-level validation in a fixed order: the customer, the job-site ZIP code, the
 * building code, each building with its lean-to rules, and finally the wrapped corners starting
 * from the root building. Every check appends to the one shared error list and none stops the pass
 * early, so a job can collect many errors at once.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation.Business
{
    public static class JobValidator
    {
        #region Public Methods

        public static void Validate(ValidationContext context, Job job, List<ValidationError> errors)
        {
            var target = new ValidationTarget(ValidationTargetType.Job);

            CustomerValidator.Validate(target, "Customer", job.Customer, errors);

            // Only this exact, case-sensitive country string makes the ZIP code required; a null
            // ZIP and an empty one both count as missing.
            if (job.SitePerson.Address.Country == "United States" && string.IsNullOrEmpty(job.SitePerson.Address.ZipCode))
            {
                errors.Add(new ValidationError(ValidationErrorCode.MissingJobSiteZipCode, ValidationErrorLevel.Error,
                    new ValidationTarget(ValidationTargetType.JobSiteAddress)));
            }

            if (job.BuildingCode == BuildingCode.Unknown)
            {
                errors.Add(new ValidationError(ValidationErrorCode.BuildingCodeUnknown, ValidationErrorLevel.Error,
                    new ValidationTarget(ValidationTargetType.Job)));
            }

            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                BuildingValidator.Validate(context, target, jobBuilding.Building, errors);
                LeanToValidator.Validate(jobBuilding, errors);
            }

            WrappedCornerValidator.ValidateBuiltCorners(job, WrappedCornerValidator.GetRootJobBuilding(job), errors);
        }

        #endregion
    }
}
