/*
 * Severity levels with implicit values: Info is zero, Warning one and Error two.
 */
namespace ALTENOR.Validation
{
	public enum ValidationErrorLevel
	{
		Info,
		Warning,
		Error
	}
}
