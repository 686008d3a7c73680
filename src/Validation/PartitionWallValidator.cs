/*
 * Checks that both ends of a partition wall lie within the building's XY bounds, allowing a small
 * tolerance.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Validation
{
    public static class PartitionWallValidator
    {
        public static void Validate(ValidationContext context, ValidationTarget parent, Building building, PartitionWall partitionWall, List<ValidationError> errors)
        {
            // Validation - Partition Wall Outside Building
            Bounds2D buildingBounds = building.GetBuildingXYBounds();
            // Either end lying outside is enough, and only one error is added even when both ends
            // are out.
            if (!IsInside(buildingBounds, partitionWall.Position) || !IsInside(buildingBounds, partitionWall.EndPosition))
            {
                ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.PartitionWall);
                errors.Add(new ValidationError(ValidationErrorCode.PartitionWallOutsideBuilding, ValidationErrorLevel.Error, thisTarget, partitionWall));
            }
        }

        /// <summary>
        /// Inclusive with a 0.00001 tolerance; it takes Corner1 as the lower and Corner2 as the
        /// upper corner on each axis.
        /// </summary>
        private static bool IsInside(Bounds2D bounds, Point2D p)
        {
            return bounds.Corner1.X <= p.X + 0.00001 && bounds.Corner2.X >= p.X - 0.00001 && bounds.Corner1.Y <= p.Y + 0.00001 && bounds.Corner2.Y >= p.Y - 0.00001;
        }
    }
}
