/*
 * Validates one side wall. It starts with the shared wall checks, then applies rules on the wall's
 * wind framing type, then runs the shared bay checks for each side-wall bay. The framing rules
 * weigh the type against the job's minimum, the building type, the eave height, the number of
 * bays, and whether the end walls are rigid. These rules fire independently, so one wall can
 * collect several errors. Only the rule for all bays having openings produces a warning rather
 * than an error.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation
{
    public static class SideWallValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, SideWall wall, List<ValidationError> errors)
        {
            Job job = context.Job;
            WallValidator.ValidateWall(parent, wall, errors);

            ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Wall);

            // WindFramingType values are compared by their declared enum order, so any type
            // declared before the job's minimum is flagged. Both types are attached to the error.
            if (wall.WindFramingType < job.MinWindFramingType)
            {
                errors.Add(new ValidationError(ValidationErrorCode.StateRequiresStrongerWindFraming, ValidationErrorLevel.Error, thisTarget, job.MinWindFramingType, wall.WindFramingType));
            }


            // Wind frame for roof-only building cannot be Panelshear

            // Validation - PanelShearNotAllowedOnRoofOnly
            if (wall.Building.BuildingType == BuildingType.RoofOnlyToRemainOpen &&
                wall.WindFramingType == WindFramingType.PanelShear)
            {
                // This applies only to the RoofOnlyToRemainOpen type; RoofOnlyToBeEnclosed
                // buildings are not restricted here.
                errors.Add(new ValidationError(ValidationErrorCode.PanelShearNotAllowedOnRoofOnly, ValidationErrorLevel.Error, thisTarget, wall));
            }


            // Validation - PanelShearNotAllowedOnTallSideWall
            if (wall.EffectiveEaveHeight + 0.00001 >= 16 * UnitConverter.FeetToMeter &&
                wall.WindFramingType == WindFramingType.PanelShear)
            {
                // The tolerance is added to the eave height, so a wall exactly 16 ft tall, or just
                // under it through rounding, is already rejected.
                errors.Add(new ValidationError(ValidationErrorCode.PanelShearNotAllowedOnTallSideWall, ValidationErrorLevel.Error, thisTarget, wall));
            }


            // Validation - OneSideWallBayBuildingWindFramingRestricted
            int bayCount = wall.Bays.Count;
            // The bay count comes from Bays, while the bay validation at the end iterates
            // SideWallBays.
            if (bayCount == 1)
            {
                // Wind Frame can only be Y-Brace if just have 1 bay
                if (wall.WindFramingType > WindFramingType.PanelShear)
                {
                    // With a single bay, any framing type declared after PanelShear requires both
                    // end walls to be rigid; one non-rigid end wall is enough to fail.
                    if (!wall.Building.LeftWall.HasRigidFrame() || !wall.Building.RightWall.HasRigidFrame())
                    {
                        errors.Add(new ValidationError(ValidationErrorCode.OneSideWallBayBuildingWindFramingRestricted, ValidationErrorLevel.Error, thisTarget, wall.Side, wall.WindFramingType));
                    }
                }
            }
            else if (bayCount == 2)
            {
                // for 2 bays, we can not use Portal Frame unless an endwall is rigid
                // Validation - TwoSideWallBayBuildingWindFramingRestricted
                if (wall.WindFramingType == WindFramingType.PortalFrame &&
                    !wall.Building.LeftWall.HasRigidFrame() && !wall.Building.RightWall.HasRigidFrame())
                {
                    // With two bays, a portal frame fails only when neither end wall is rigid; one
                    // rigid end wall suffices.
                    errors.Add(new ValidationError(ValidationErrorCode.TwoSideWallBayBuildingWindFramingRestricted, ValidationErrorLevel.Error, thisTarget, wall.Side, wall.WindFramingType));
                }
            }

            // A wind column is allowed only up to an effective eave height of 20 ft (plus
            // tolerance).
            if (wall.WindFramingType == WindFramingType.WindColumn && wall.EffectiveEaveHeight > 20 * UnitConverter.FeetToMeter + 0.00001)
            {
                errors.Add(new ValidationError(ValidationErrorCode.WindColumnTooHigh, ValidationErrorLevel.Error, thisTarget, wall));
            }

            if ((wall.WindFramingType == WindFramingType.PanelShear || wall.WindFramingType == WindFramingType.DiagonalBracing) && !wall.HasBayWithNoOpenings())
            {
                // This is reported as a warning, not an error: panel shear or diagonal bracing on
                // a wall in which every bay has an opening.
                errors.Add(new ValidationError(ValidationErrorCode.AllBaysHaveOpeningsShouldUseStrongerFramingType, ValidationErrorLevel.Warning, thisTarget, wall));
            }

            // Side-wall bays get only the shared bay checks, with the wall's target as their
            // parent.
            foreach (SideWallBay bay in wall.SideWallBays)
            {
                BayValidator.Validate(context, thisTarget, bay, errors);
            }
        }
    }
}
