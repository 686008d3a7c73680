/*
 * Turns a validation target, or its type alone, into the description text of its target-type enum
 * value.
 */
using ALTENOR.Presentation;

namespace ALTENOR.Validation {
	public class ValidationString {
		public static string GetDescription(ValidationTarget target) {
			return GetDescription(target.Type);
		}

		public static string GetDescription(ValidationTargetType validationTargetType) {
			return validationTargetType.GetEnumDescription();
		}
	}
}
