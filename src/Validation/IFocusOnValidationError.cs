/*
 * Attempts to focus on a validation error and reports success as a boolean.
 */
namespace ALTENOR.Validation
{
    public interface IFocusOnValidationError
    {
        bool TryFocusOnValidationError(ValidationError error);
    }
}
