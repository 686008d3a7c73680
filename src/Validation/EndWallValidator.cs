/*
 * Validates an end wall with the shared wall checks, then each of its end-wall bays, passing the
 * wall's target as their parent.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation
{
    public static class EndWallValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, EndWall wall, List<ValidationError> errors)
        {
            WallValidator.ValidateWall(parent, wall, errors);

            ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Wall);
            
            foreach (EndWallBay bay in wall.EndWallBays)
            {
                EndWallBayValidator.Validate(context, thisTarget, bay, errors);
            }
        }
    }
}
