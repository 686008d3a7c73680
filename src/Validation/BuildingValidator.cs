/*
 * Checks one building against geometric, structural and building-code rules, and adds a
 * ValidationError for each broken rule to the caller's list. That list is the only accumulator for
 * the whole pass. Validate runs the building-wide rules in a fixed order. It then passes the same
 * context, the same list and a Building target (as parent) to the end-wall, side-wall,
 * eave-extension, frame, partition-wall and mezzanine validators. No rule stops the others, so one
 * building, or one wall, can collect several errors. The two private helpers supply the girt check
 * and the open-wall part of the building-type check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation
{
    public static class BuildingValidator
    {
        /// <summary>
        /// Limits are written in feet or inches and scaled by UnitConverter. Most comparisons add
        /// 0.00001 to the limit, so a value equal to the limit, or off by only rounding, passes.
        /// Errors are only ever appended; nothing is removed or de-duplicated.
        /// </summary>
        public static void Validate(ValidationContext context, ValidationTarget parent, Building building, List<ValidationError> errors)
        {
            // This target is passed as the parent to every child validator below. The
            // building-level errors each create their own fresh Building target instead.
            ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Building);

            var job = context.Job;

            // Validation - Clear Span Width Exceeds Maximum
            if (building.Width > 165 * UnitConverter.FeetToMeter + 0.00001)
            {
                // Exception: We will not flag this error if every non-end-wall frame has at least one interior column.
                bool exception = true;
                // The loop goes by index because IsEndWallFrameLine takes the frame-line index.
                // End-wall frames are ignored, and the first non-end-wall frame without interior
                // columns cancels the exception. With no frame lines the exception stays true, so
                // no error is raised for any width.
                for (int frameLineNumber = 0; frameLineNumber < building.FrameLines.Count; frameLineNumber++)
                {
                    Frame frame = building.FrameLines[frameLineNumber];
                    if (!building.IsEndWallFrameLine(frameLineNumber) && !frame.HasInteriorColumns())
                    {
                        exception = false;
                        break;
                    }
                }


                if (!exception)
                {
                    // The building width is attached as the error's value, so the caller can show
                    // the span that exceeded 165 ft.
                    errors.Add(new ValidationError(ValidationErrorCode.ClearSpanWidthExceedsMaximum, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.Width));
                }
            }


            // Validation - Base Trim Required Without Sheet Notch
            if (!building.HasSheetNotch)
            {
                // A building without a sheet notch must have base trim present. The width is
                // attached as the error value here as well.
                if (!building.BaseTrim.Present)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.BaseTrimRequiredWithoutSheetNotch, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.Width));
                }
            }

            // Validation - The wall liner may only be used if the building has base condition 'Channel'.
            if (building.WallLinerType != WallLinerType.None)
            {
                if (building.BaseCondition != BaseCondition.Channel)
                {
                    // The wall liner type is attached so the message can name the liner that needs
                    // a Channel base.
                    errors.Add(new ValidationError(ValidationErrorCode.BaseConditionMustBeChannelIfUsingAWallLiner, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.WallLinerType));
                }
            }

            // Validation - Building Type must match open walls and bays
            if ((building.LeftWall.IsOpen && building.RightWall.IsOpen && building.FrontWall.IsOpen && building.BackWall.IsOpen))
            {
                // Every wall being open means a roof-only building, and either roof-only type is
                // accepted.
                if (!(building.BuildingType == BuildingType.RoofOnlyToBeEnclosed || building.BuildingType == BuildingType.RoofOnlyToRemainOpen))
                {
                    errors.Add(new ValidationError(ValidationErrorCode.BuildingTypeRoofOnlyRequired, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.BuildingType));
                }
            }
            else if ((HasOpenWallsRequiringPartialSheeting(building) || building.HasElevatedBays() || building.HasOpenBays()) && (!(building.BuildingType == BuildingType.PartiallySheetedToBeEnclosed || building.BuildingType == BuildingType.PartiallySheetedToRemainOpen)))
            {
                // This branch is reached only when not every wall is open. Any of three things
                // then requires one of the two partially sheeted types: an open wall (a lean-to's
                // front wall excepted), an elevated bay, or an open bay.
                errors.Add(new ValidationError(ValidationErrorCode.BuildingTypePartiallySheetedRequired, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.BuildingType));
            }

            //If building has an out-of-ratio clear span (EaveHeight >= Width), all endwalls must be rigid
            if (building.FrontWall.EffectiveEaveHeight >= building.Width)
            {
                // Only the front wall's effective eave height is compared with the width. For
                // example, a 30 ft wide building with a 30 ft front eave qualifies. Each non-rigid
                // end wall then gets its own error, carrying that wall's end-wall condition.
                if (!building.LeftWall.HasRigidFrame())
                {
                    errors.Add(new ValidationError(ValidationErrorCode.OutOfRatioBuildingEndWallMustBeRigid, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.LeftWall.EndWallCondition));
                }
                if (!building.RightWall.HasRigidFrame())
                {
                    errors.Add(new ValidationError(ValidationErrorCode.OutOfRatioBuildingEndWallMustBeRigid, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.RightWall.EndWallCondition));
                }
            }

            // Roof-only buildings need rigid endwalls and side walls with portal frames or wind columns
            if (building.IsRoofOnly())
            {
                // The roof-only rules repeat the rigid end-wall test under their own error code.
                // The same end wall can therefore also appear under the out-of-ratio and high-wind
                // codes.
                if (!building.LeftWall.HasRigidFrame())
                {
                    errors.Add(new ValidationError(ValidationErrorCode.RoofOnlyEndWallMustBeRigid, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.LeftWall.EndWallCondition));
                }
                if (!building.RightWall.HasRigidFrame())
                {
                    errors.Add(new ValidationError(ValidationErrorCode.RoofOnlyEndWallMustBeRigid, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.RightWall.EndWallCondition));
                }
                // A lean-to's front wall is exempt from needing a portal frame or wind column; the
                // back wall never is.
                if (!building.FrontWall.HasPortalFrameOrWindColumn && building.FrameProfile != FrameProfile.LeanTo)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.RoofOnlySideWallMustHavePortalFrame, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.FrontWall.WindFramingType));
                }
                if (!building.BackWall.HasPortalFrameOrWindColumn)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.RoofOnlySideWallMustHavePortalFrame, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.BackWall.WindFramingType));
                }
            }

            // If the building is not enclosed and site wind speed >= 120 MPH (193.1 km/h), all endwalls must be rigid.
            if (building.IsNotEnclosed() && job.WindSpeed >= 193.12128007376307)
            {
                // The wind speed is read from the job in the context, not from the building.
                if (!building.LeftWall.HasRigidFrame())
                {
                    errors.Add(new ValidationError(ValidationErrorCode.NotEnclosedHighWindEndWallMustBeRigid, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.LeftWall.EndWallCondition));
                }
                if (!building.RightWall.HasRigidFrame())
                {
                    errors.Add(new ValidationError(ValidationErrorCode.NotEnclosedHighWindEndWallMustBeRigid, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), building.RightWall.EndWallCondition));
                }
            }

            // Validation - Hot Rolled Profile width limitation
            bool hotRolledInvolved = building.RoofRafterType == BeamType.HotRolled || building.RoofColumnType == BeamType.HotRolled;
            // If either the rafters or the columns are hot rolled, the width is capped at 50 ft
            // plus the tolerance.
            if (hotRolledInvolved && building.Width > 50 * UnitConverter.FeetToMeter + 0.00001)
            {
                errors.Add(new ValidationError(ValidationErrorCode.HotRolledWidthExceedsMaximum, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.RoofRafterType));
            }

            // Validation - Hot Rolled Rafter Or Column Mismatch
            bool coldFormInvolved = building.RoofRafterType == BeamType.ColdForm || building.RoofColumnType == BeamType.ColdForm;
            // If either member is hot rolled or cold formed, the rafter and column types must be
            // identical. For example, hot-rolled rafters on cold-formed columns fail. If neither
            // member is of these two types, no match is required.
            if (hotRolledInvolved || coldFormInvolved)
            {
                if (building.RoofRafterType != building.RoofColumnType)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.HotRolledRafterColumnMismatch, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building.RoofRafterType));
                }
            }

            // Crane
            if (building.HasCrane)
            {
                // Three inches of head room over the crane, in metres like the building lengths.
                const double OverheadClearance = 3 * UnitConverter.InchToMeter;

                // The crane height plus clearance must fit under both side walls' effective eave
                // heights, so the lower eave decides. The tolerance is subtracted from the crane
                // side, so a crane that fits exactly is accepted.
                double clearHeight = building.CraneTotalHeight + OverheadClearance;
                const double ApproximationUncertainty = 0.00001;
                if (clearHeight - ApproximationUncertainty > building.FrontWall.EffectiveEaveHeight || clearHeight - ApproximationUncertainty > building.BackWall.EffectiveEaveHeight)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.CraneTooHigh, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building));
                }
            }

            // This check does not depend on crane height: any crane combined with interior columns
            // is an error.
            if (building.HasCrane && building.HasInteriorColumns())
            {
                errors.Add(new ValidationError(ValidationErrorCode.InteriorColumnsConflictWithCrane, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building));
            }

            // Validation - CraneTooWide
            const double MaxCraneWidth = 70 * UnitConverter.FeetToMeter; // 21.336
            if (building.HasCrane)
            {
                // For example, a 72 ft wide building with a crane fails the 70 ft limit, while
                // exactly 70 ft passes because of the tolerance.
                if (building.Width > MaxCraneWidth + 0.00001)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.CraneTooWide, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building));
                }
            }

            // Rain gutter should not be used if roof slope at backwall is >= 5 : 12
            if (building.HasGutters)
            {
                // BackRoofSlope is compared as a rise-over-run ratio, so 5:12 is about 0.4167 and
                // a slope of exactly 5:12 already fails. The front roof slope is not checked here.
                if (building.BackRoofSlope >= 5.0 / 12.0)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.NoGutterOnSteepRoof, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building));
                }
            }

            // Validate CBC13 Designer - girts need to be defined by Low & High girt, plus up to 60" space
            if (job.BuildingCode == BuildingCode.CBC13 || job.BuildingCode == BuildingCode.CBC22)
            {
                // CBC22 jobs use the same girt rule as CBC13. All four walls are checked, and each
                // failing wall adds its own InsufficientGirts error.
                GirtValidateCBC13(building, building.LeftWall, errors);
                GirtValidateCBC13(building, building.RightWall, errors);
                GirtValidateCBC13(building, building.FrontWall, errors);
                GirtValidateCBC13(building, building.BackWall, errors);
            }

            // The child validators run only after all building-level rules. They append to the
            // same list, with this building's target as their parent.
            EndWallValidator.Validate(context, thisTarget, building.LeftWall, errors);
            EndWallValidator.Validate(context, thisTarget, building.RightWall, errors);
            SideWallValidator.Validate(context, thisTarget, building.FrontWall, errors);
            SideWallValidator.Validate(context, thisTarget, building.BackWall, errors);

            // Eave extension limits depend on the building's ground snow load and apply only to
            // the two side walls.
            EaveExtentionValidator.Validate(context, thisTarget, building.FrontWall, building.GroundSnowLoad, errors);
            EaveExtentionValidator.Validate(context, thisTarget, building.BackWall, building.GroundSnowLoad, errors);

            // FrameValidator receives the job directly rather than the whole context.
            foreach (Frame frame in building.FrameLines)
            {
                FrameValidator.Validate(job, thisTarget, building, frame, errors);
            }

            foreach (PartitionWall partitionWall in building.PartitionWalls)
            {
                PartitionWallValidator.Validate(context, thisTarget, building, partitionWall, errors);
            }

            foreach (Mezzanine mezzanine in building.Mezzanines)
            {
                MezzanineValidator.Validate(context, thisTarget, building, mezzanine, errors);
            }
        }

        /// <summary>
        /// Only walls whose girt locations are partially defined and not the default are checked.
        /// Measured in feet before scaling, a wall needs a girt within 24 in of the 3.6667 ft low
        /// girt (about 1.67 to 5.67 ft). It also needs one within 24 in of the 7.3333 ft high girt
        /// (about 5.33 to 9.33 ft). One girt in the overlap, say at 5.5 ft, satisfies both tests.
        /// All failures on one wall collapse into a single error.
        /// </summary>
        private static void GirtValidateCBC13(Building building, Wall wall, List<ValidationError> errors)
        {
            if (wall.GirtLocationType == GirtLocationType.PartiallyDefined)
            {
                // Validate CBC13 Designer - girts need to be defined by Low & High girt, plus up to 60" space
                if (!wall.UsesDefaultGirt)
                {
                    bool correct = true;
                    const double DefaultLowGirt = 3.6667 * ALTENOR.Data.UnitConverter.FeetToMeter,
                        spacingForGirt = 24 * ALTENOR.Data.UnitConverter.InchToMeter;
                    if (!wall.GirtLocations.Any(x => x >= DefaultLowGirt - spacingForGirt && x <= DefaultLowGirt + spacingForGirt))
                    {
                        correct = false;
                    }
                    const double DefaultHighGirt = 7.3333 * ALTENOR.Data.UnitConverter.FeetToMeter;
                    if (!wall.GirtLocations.Any(x => x >= DefaultHighGirt - spacingForGirt && x <= DefaultHighGirt + spacingForGirt))
                    {
                        correct = false;
                    }
                    if (building.FrontWall.EaveHeight >= DefaultHighGirt + 60 * ALTENOR.Data.UnitConverter.InchToMeter)
                    {
                        // The extra-girt rule starts once the front eave reaches 7.3333 + 5 =
                        // 12.3333 ft. For a 20 ft front eave: (20 - 7.3333) / 5 - 1 ≈ 1.53. So a
                        // wall needs at least two girts above the high girt, and one girt fails
                        // because 1 < 1.53. The front wall's eave height is used for whichever
                        // wall is being checked.
                        double numberOfGirtsAbove88 = (building.FrontWall.EaveHeight - DefaultHighGirt) / (60 * ALTENOR.Data.UnitConverter.InchToMeter) - 1;
                        if (wall.GirtLocations.Count(x => x > DefaultHighGirt) < numberOfGirtsAbove88)
                        {
                            correct = false;
                        }
                    }

                    if (!correct)
                    {
                        errors.Add(new ValidationError(ValidationErrorCode.InsufficientGirts, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building), building));
                    }
                }                
            }
        }


        /// <summary>
        /// Returns true when the left, right or back wall is open, or when the front wall is open
        /// on any profile other than lean-to. Validate only consults this when not all four walls
        /// are open.
        /// </summary>
        private static bool HasOpenWallsRequiringPartialSheeting(Building building)
        {
            if (building.LeftWall.IsOpen || building.RightWall.IsOpen || building.BackWall.IsOpen) return true;
            if (building.FrontWall.IsOpen && building.FrameProfile != FrameProfile.LeanTo) return true;
            return false;
        }
    }
}
