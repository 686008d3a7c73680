/*
 * Validates one end-wall bay. It runs the shared bay checks first, then two width limits for bays
 * in a closed wall without a wide opening, then the maximum width of any wide opening in the bay.
 * All three checks can fire for the same bay.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation
{
    public static class EndWallBayValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, EndWallBay bay, List<ValidationError> errors)
        {
            BayValidator.Validate(context, parent, bay, errors);
            

            ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Bay);

            // Validation - EndWallBayWidthExceedsMaximum
            const double MaxScreenBayWidth = 25 * UnitConverter.FeetToMeter; // 7.62
            // This check is skipped when the building reports the wall as open or the bay holds a
            // wide opening. For example, a 26 ft effective width exceeds the 25 ft limit.
            if (!bay.Wall.Building.IsWallOpen(bay.Wall) && bay.WideOpening == null && bay.EffectiveWidth > MaxScreenBayWidth + 0.00001)
            {
                errors.Add(new ValidationError(ValidationErrorCode.EndWallBayWidthExceedsMaximum, ValidationErrorLevel.Error, thisTarget, bay));
            }

            const double MaxRigidBayWidth = 20 * UnitConverter.FeetToMeter; // 6.096;
            if (!bay.Wall.Building.IsWallOpen(bay.Wall) && bay.WideOpening == null && bay.EffectiveWidth > MaxRigidBayWidth + 0.00001)
            {
                // Only end walls with a bearing frame are limited to 20 ft. A 22 ft bay on such a
                // wall gets only this error, while a 26 ft bay gets both errors.
                if (bay.Wall is EndWall && ((EndWall)bay.Wall).HasBearingFrame)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.EndWallMustBeRigidForOversizeOpenings, ValidationErrorLevel.Error, thisTarget, bay));
                }
            }

            if (bay.WideOpening != null)
            {
                // A null maximum skips the check. Otherwise the bay's Width, not its
                // EffectiveWidth, is compared, and the maximum is attached to the error.
                double? maxWidth = bay.WideOpening.GetMaxWidth();
                if (maxWidth != null)
                {
                    if (bay.Width > maxWidth.Value + 0.00001)
                    {
                        errors.Add(new ValidationError(ValidationErrorCode.HangarDoorTooWide, ValidationErrorLevel.Error, thisTarget, bay, maxWidth.Value));
                    }
                }
            }
        }
    }
}
