/*
 * Checks one mezzanine against the building footprint, the other mezzanines in the building, and
 * the lower side-wall eave height. A mezzanine is treated as a rectangle between its Position and
 * Corner2 points. The private helpers compare these rectangles, and the building's bounds, with a
 * 0.00001 tolerance. Validate runs once for each mezzanine, so an overlapping pair produces one
 * error for each of its two members. The three checks are independent, and each adds at most one
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation
{
    public static class MezzanineValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, Building building, Mezzanine mezzanine, List<ValidationError> errors)
        {
            // Validation - Mezzanine Outside Building
            Bounds2D buildingBounds = building.GetBuildingXYBounds();
            // Only the two stored corners are tested against the building's XY bounds; one corner
            // outside is enough for the error.
            if (!IsInside(buildingBounds, mezzanine.Position) || !IsInside(buildingBounds, mezzanine.Corner2))
            {
                ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Mezzanine);
                errors.Add(new ValidationError(ValidationErrorCode.MezzanineOutsideBuilding, ValidationErrorLevel.Error, thisTarget, mezzanine));
            }

            // Validation - Mezzanine Overlapping
            foreach (Mezzanine otherMezzanine in building.Mezzanines)
            {
                // The reference check skips the mezzanine itself. The break caps the result at one
                // overlap error, however many other mezzanines it overlaps.
                if (object.ReferenceEquals(mezzanine, otherMezzanine)) continue;
                if (Overlap(mezzanine, otherMezzanine))
                {
                    ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Mezzanine);
                    errors.Add(new ValidationError(ValidationErrorCode.MezzanineOverlapping, ValidationErrorLevel.Error, thisTarget, mezzanine));
                    break;
                }
            }

            // Validation - Mezzanine Too High
            double minEaveHeight = Math.Min(building.FrontWall.EffectiveEaveHeight, building.BackWall.EffectiveEaveHeight);
            // The height must stay at least 10 ft below the lower effective side eave. With eaves
            // of 20 ft and 18 ft, anything above 8 ft (plus tolerance) fails.
            if (mezzanine.Height > minEaveHeight - 10 * UnitConverter.FeetToMeter + 0.00001)
            {
                ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Mezzanine);
                errors.Add(new ValidationError(ValidationErrorCode.MezzanineTooHigh, ValidationErrorLevel.Error, thisTarget, mezzanine));
            }
        }

        /// <summary>
        /// Two rectangles overlap only if their ranges overlap on both X and Y.
        /// </summary>
        private static bool Overlap(Mezzanine mezzanine, Mezzanine otherMezzanine)
        {
            bool result = Overlap(mezzanine.Position.X, mezzanine.Corner2.X, otherMezzanine.Position.X, otherMezzanine.Corner2.X) &&
                Overlap(mezzanine.Position.Y, mezzanine.Corner2.Y, otherMezzanine.Position.Y, otherMezzanine.Corner2.Y);
            return result;
        }

        private static bool Overlap(double a1, double a2, double b1, double b2)
        {
            // Swapping puts each range in ascending order, so the two corners may be given in
            // either order.
            if (a1 > a2)
            {
                MathUtil.Swap(ref a1, ref a2);
            }
            if (b1 > b2)
            {
                MathUtil.Swap(ref b1, ref b2);
            }

            // The overlap test is strict, so ranges that only touch do not count. For [0,10] and
            // [10,20], 10 > 10 + 0.00001 is false, so there is no overlap.
            bool result = a1 < b2 - 0.00001 && a2 > b1 + 0.00001;
            return result;
        }

        /// <summary>
        /// Inclusive with tolerance; it takes Corner1 as the lower and Corner2 as the upper corner
        /// on each axis.
        /// </summary>
        private static bool IsInside(Bounds2D bounds, Point2D p)
        {
            return bounds.Corner1.X <= p.X + 0.00001 && bounds.Corner2.X >= p.X - 0.00001 && bounds.Corner1.Y <= p.Y + 0.00001 && bounds.Corner2.Y >= p.Y - 0.00001;
        }
    }
}
