/*
 * Contract for presenting a list of validation errors together with a job presentation.
 */
using ALTENOR.Validation;
using System.Collections.Generic;

namespace ALTENOR.Presentation
{
    public interface IValidationDialogService
    {
        void ShowValidationMessages(IList<ValidationError> errors, JobPresentation jobPresentation);
    }
}
