/*
 * Checks that a framed opening's door, if it has one, uses a door model listed in the validation
 * context.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation
{
    public static class FramedOpeningValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, FramedOpening opening, List<ValidationError> errors)
        {
            ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.FramedOpening);

            if (opening.Door != null)
            {
                // Validation - DoorNotSupported
                bool found = false;
                // The door's model is matched by logical id in a linear search. An empty
                // DoorModels list flags every door, and an opening without a door is never
                // checked.
                foreach (DoorModel doorModel in context.DoorModels)
                {
                    if (doorModel.LogicalId == opening.Door.DoorModelLogicalId)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.DoorModelNotAvailable, ValidationErrorLevel.Error, thisTarget, opening));
                }
            }
        }
    }
}
