/*
 * Limits a side wall's longest eave extension according to the ground snow load that
 * BuildingValidator passes in for the building.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation
{
    public static class EaveExtentionValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, SideWall wall, double groundSnowLoad, List<ValidationError> errors)
        {
            Job job = context.Job;

            // The higher snow threshold is tested first, so a wall gets at most one of the two
            // errors. Under the higher load a 130 in extension yields only the high-load error. A
            // 50 in extension yields nothing, since it is within both limits.
            if (groundSnowLoad > 97.85374106099746 && wall.GetMaxEaveExtension() > 60 * ALTENOR.Data.UnitConverter.InchToMeter + 0.00001)
            {
                errors.Add(new ValidationError(ValidationErrorCode.EaveExtTooLongForHighSnowLoad, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), wall));
            }
            else if (groundSnowLoad > 73.3903082957481 && wall.GetMaxEaveExtension() > 120 * ALTENOR.Data.UnitConverter.InchToMeter + 0.00001)
            {
                errors.Add(new ValidationError(ValidationErrorCode.EaveExtTooLongForMidSnowLoad, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), wall));
            }
        }
    }
}
