/*
 * Validates walls and their parapets, appending errors to a shared list. ValidateWall rejects a
 * wall whose non-inset bays are all open, then checks framed openings and the parapet;
 * ValidateParapetWalls runs only the parapet check, on all four walls. The parapet check rejects a
 * reversed bay range and valleys, then splits on whether the parapet is stepped. Both kinds limit
 * bay heights to the wall's maximum allowable height and test clearance above the roof outline,
 * while a level parapet below the roof peak also gets rules on eave clearance and on how close to
 * the peak it meets the roof.
 */
using ALTENOR.Data;
using System;
using System.Collections.Generic;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Validation
{
    public static class WallValidator
    {
        #region Constants

        /// <summary>
        /// Heights and widths here are in meters; this slack lets values that differ by up to 0.01
        /// mm count as equal.
        /// </summary>
        private const double DistanceTolerance = 1e-05;
        /// <summary>
        /// Clearance of 6 in that the parapet must keep above the roof line.
        /// </summary>
        private const double RoofGap = 6 * UnitConverter.InchToMeter;
        /// <summary>
        /// Smallest horizontal distance, 2 ft, allowed between the roof peak and the point where a
        /// below-peak parapet meets the roof.
        /// </summary>
        private const double TwoFeet = 24 * UnitConverter.InchToMeter;

        #endregion

        #region Public Methods

        public static void ValidateParapetWalls(ValidationTarget parent, Building building, List<ValidationError> errors)
        {
            ValidateParapet(parent, building.FrontWall, errors);
            ValidateParapet(parent, building.BackWall, errors);
            ValidateParapet(parent, building.LeftWall, errors);
            ValidateParapet(parent, building.RightWall, errors);
        }

        public static void ValidateWall(ValidationTarget parent, Wall wall, List<ValidationError> errors)
        {
            var target = new ValidationTarget(ValidationTargetType.Wall);

            var bays = wall.Bays;
            var allOpen = true;
            // If the non-inset range is empty, the loop never runs and the wall is still reported
            // as all open.
            for (var i = wall.FirstNonInsetBayIndex; i <= wall.LastNonInsetBayIndex; i++)
            {
                Bay bay = bays[i];
                if (!bay.IsOpen)
                {
                    allOpen = false;
                    break;
                }
            }

            if (allOpen)
            {
                errors.Add(new ValidationError(ValidationErrorCode.AllBaysOpenNotAllowed, ValidationErrorLevel.Error,
                    target, wall));
            }

            wall.ValidateFramedOpenings(target, errors);

            ValidateParapet(parent, wall, errors);
        }

        public static void ValidateParapet(ValidationTarget parent, Wall wall, List<ValidationError> errors)
        {
            if (wall.IsParapet)
            {
                var target = new ValidationTarget(ValidationTargetType.Wall);

                // A reversed range is reported but the checks below still run; the per-bay height
                // loops then run no iterations.
                if (wall.EffectiveParapetEndBayIndex < wall.EffectiveParapetStartBayIndex)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.ParapetIllegalStartBayIndex, ValidationErrorLevel.Error,
                        target, wall));
                }

                var bays = wall.Bays;
                // Only interior bays are tested, since each needs a neighbour on both sides within
                // the parapet range.
                for (var i = wall.EffectiveParapetStartBayIndex + 1; i <= wall.EffectiveParapetEndBayIndex - 1; i++)
                {
                    Bay bayLeft = bays[i - 1];
                    Bay bay = bays[i];
                    Bay bayRight = bays[i + 1];
                    // A valley is a bay lower than both neighbours: heights 3, 2, 3 flag the
                    // middle bay, while 3, 2, 2 do not.
                    if ((bay.ParapetHeight < bayLeft.ParapetHeight - DistanceTolerance) && (bay.ParapetHeight < bayRight.ParapetHeight - DistanceTolerance))
                    {
                        errors.Add(new ValidationError(ValidationErrorCode.ParapetNoValleysAllowed, ValidationErrorLevel.Error,
                            target, wall, i));
                    }
                }

                if (wall.IsParapetStepped())
                {
                    ValidateSteppedParapet(wall, errors, target, bays);
                }
                else
                {
                    ValidateNormalParapet(wall, errors, target, bays);
                }
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Each stepped bay above the maximum allowable height gets its own error, then roof
        /// clearance is checked under the stepped error code.
        /// </summary>
        private static void ValidateSteppedParapet(Wall wall, List<ValidationError> errors, ValidationTarget target,
            IList<Bay> bays)
        {
            var gagingPointHeight = wall.GetParapetMaxAllowableHeight();
            for (var i = wall.EffectiveParapetStartBayIndex; i <= wall.EffectiveParapetEndBayIndex; i++)
            {
                Bay bay = bays[i];
                if (bay.ParapetHeight - DistanceTolerance > gagingPointHeight)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.ParapetTooHigh, ValidationErrorLevel.Error,
                        target, wall, i));
                }
            }

            ValidateParapetAboveRoof(wall, errors, target, bays, ValidationErrorCode.SteppedParapetTooLow);
        }

        /// <summary>
        /// Builds the roof outline on this wall, raised by the roof gap and closed down to height 0
        /// at its leftmost and rightmost x. It then reports the first parapet bay whose top corners
        /// fall inside that area, or whose span covers a peak higher than its parapet.
        /// </summary>
        private static void ValidateParapetAboveRoof(Wall wall, List<ValidationError> errors, ValidationTarget target,
            IList<Bay> bays, ValidationErrorCode errorCode)
        {
            var intersection = new Polygon2D();
            wall.GetRoofIntersection(intersection, true);

            // The gap is reduced by the tolerance, so a parapet exactly 6 in above the roof is not
            // caught.
            var roofGap = new Vector2D(0, RoofGap - DistanceTolerance);
            double minX = double.MaxValue,
                maxX = double.MinValue;
            // Starting at the origin means only points above height 0 can become the peak; the
            // peak is found on the unraised points and raised afterwards.
            Point2D peakPoint = Point2D.Zero;

            // roof gap
            for (var i = 0; i < intersection.Count; i++)
            {
                Point2D point = intersection[i];
                intersection[i] = point + roofGap;
                if (point.Y > peakPoint.Y)
                {
                    peakPoint = point;
                }

                if (point.X < minX)
                {
                    minX = point.X;
                }
                if (point.X > maxX)
                {
                    maxX = point.X;
                }
            }

            peakPoint += roofGap;

            // These two base points close the raised outline down to height 0, turning it into an
            // area to test against.
            intersection.Add(new Point2D(minX, 0));
            intersection.Add(new Point2D(maxX, 0));


            // Bay edges accumulate from 0 across all bays, including non-parapet ones, so each
            // bay's x range follows the widths of every bay before it.
            var xOfs = 0d;
            for (var i = 0; i < bays.Count; i++)
            {
                Bay bay = bays[i];
                var xOfsRight = xOfs + bay.Width;
                if (bay.IsParapet)
                {
                    var topLeft = new Point2D(xOfs, bay.ParapetHeight);
                    var topRight = new Point2D(xOfsRight, bay.ParapetHeight);
                    // The peak test catches a roof peak that rises between a bay's two corners
                    // while both corners lie outside the outline.
                    if (intersection.IsInside(topLeft) || intersection.IsInside(topRight) || (peakPoint.X >= topLeft.X && peakPoint.X <= topRight.X && peakPoint.Y > bay.ParapetHeight))
                    {
                        errors.Add(new ValidationError(errorCode, ValidationErrorLevel.Error,
                            target, wall, i));
                        // Only the first offending bay is reported.
                        return;
                    }
                }
                xOfs = xOfsRight;
            }
        }

        /// <summary>
        /// For a level parapet, the start bay's height stands for the whole wall and is compared
        /// with the highest point of the roof outline on this wall.
        /// </summary>
        private static void ValidateNormalParapet(Wall wall, List<ValidationError> errors, ValidationTarget target,
            IList<Bay> bays)
        {
            var gagingPointHeight = wall.GetParapetMaxAllowableHeight();
            for (var i = wall.EffectiveParapetStartBayIndex; i <= wall.EffectiveParapetEndBayIndex; i++)
            {
                Bay bay = bays[i];
                if (bay.ParapetHeight - DistanceTolerance > gagingPointHeight)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.ParapetTooHigh, ValidationErrorLevel.Error,
                        target, wall, i));
                    // Unlike the stepped check, one error is enough here.
                    break;
                }
            }

            var intersection = new Polyline2D();
            wall.GetRoofIntersection(intersection, true);
            var peakIndex = -1;
            Point2D peakPoint = Point2D.Zero;
            for (var i = 0; i < intersection.Count; i++)
            {
                Point2D point = intersection[i];
                if (point.Y > peakPoint.Y)
                {
                    peakIndex = i;
                    peakPoint = point;
                }
            }

            // Example: with the roof peak at 6 m, a 6.2 m parapet goes to the clearance check,
            // while a 5.5 m parapet goes on to the below-peak rules.
            double parapetHeight = bays[wall.EffectiveParapetStartBayIndex].ParapetHeight;
            if (parapetHeight >= peakPoint.Y)
            {
                // parapet at or above the peak, no other restrictions apply
                ValidateParapetAboveRoof(wall, errors, target, bays, ValidationErrorCode.NormalParapetTooLow);
                return;
            }

            // parapet below the peak

            if (wall is SideWall)
            {
                // a side wall parapet may not be below the peak
                errors.Add(new ValidationError(ValidationErrorCode.ParapetBelowEave, ValidationErrorLevel.Error,
                    target, wall, wall.EffectiveParapetStartBayIndex));
                return;
            }

            // Takes the lower of the front and back effective eaves: eaves of 4 m and 5 m give 4
            // m, so the parapet must reach about 4.15 m.
            double lowestEaveHeight = double.MaxValue;
            if (wall.Building.FrontWall.EffectiveEaveHeight < lowestEaveHeight)
            {
                lowestEaveHeight = wall.Building.FrontWall.EffectiveEaveHeight;
            }
            if (wall.Building.BackWall.EffectiveEaveHeight < lowestEaveHeight)
            {
                lowestEaveHeight = wall.Building.BackWall.EffectiveEaveHeight;
            }

            if (parapetHeight + DistanceTolerance < lowestEaveHeight + RoofGap)
            {
                // parapet below the peak must clear the lowest eave by the roof gap
                errors.Add(new ValidationError(ValidationErrorCode.NormalBelowPeakParapetTooLow, ValidationErrorLevel.Error,
                    target, wall));
            }

            // checks that the parapet meets the roof at least 2 ft from the peak on each side
            bool slopeTooSteep = false;
            // Only when a point follows the peak is there a right-hand roof segment to extend.
            if (peakIndex < intersection.Count - 1)
            {
                var rightLine = new Line2D(
                    peakPoint,
                    intersection[peakIndex + 1] - peakPoint);
                // Horizontal line at the parapet height; where each roof segment through the peak
                // crosses it is where the parapet meets the roof.
                var parapetLine = new Line2D(0, parapetHeight, 1, 0);
                Point2D? intersect = Line2D.GetIntersection(rightLine, parapetLine);
                if (intersect.HasValue)
                {
                    // Example: a roof falling 1 ft per 12 ft with the parapet 1 ft below the peak
                    // meets it 12 ft away and passes; a roof falling 1 ft per 1 ft meets it 1 ft
                    // away and is flagged.
                    if (Math.Abs(intersect.Value.X - peakPoint.X) + DistanceTolerance < TwoFeet)
                    {
                        slopeTooSteep = true;
                    }
                }
            }

            if (peakIndex > 0)
            {
                var leftLine = new Line2D(
                    peakPoint,
                    intersection[peakIndex - 1] - peakPoint);
                var parapetLine = new Line2D(0, parapetHeight, 1, 0);
                Point2D? intersect = Line2D.GetIntersection(leftLine, parapetLine);
                if (intersect.HasValue)
                {
                    if (Math.Abs(intersect.Value.X - peakPoint.X) + DistanceTolerance < TwoFeet)
                    {
                        slopeTooSteep = true;
                    }
                }
            }

            // Both sides are checked first, so a too-close meeting point on either side, or both,
            // yields a single error.
            if (slopeTooSteep)
            {
                errors.Add(new ValidationError(ValidationErrorCode.ParapetRoofIntersectionTooCloseToPeak, ValidationErrorLevel.Error,
                    target, wall));
            }
        }
        #endregion
    }
}
