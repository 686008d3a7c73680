/*
 * Flags interior column positions in a frame that lie within 20 ft of either side of the building.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation
{
    public static class FrameValidator
    {
        public static void Validate(Job job, ValidationTarget parent, Building building, Frame frame, List<ValidationError> errors)
        {
            ValidationTarget thisTarget = new ValidationTarget(ValidationTargetType.Frame);

            // Validation - Invalid Column Position
            double position = 0;
            int index = 0;
            // Column positions are running totals of the spacings, measured from the frame's
            // start. The index in each error is the spacing's position in ColumnSpacings.
            foreach (double columnSpacing in frame.ColumnSpacings)
            {
                position += columnSpacing;

                if (!IsColumnPositionOk(position, building.Width))
                {
                    errors.Add(new ValidationError(ValidationErrorCode.InvalidInteriorColumnPosition, ValidationErrorLevel.Error, thisTarget, index));
                }

                ++index;
            }
        }

        public static bool IsColumnPositionOk(double columnPosition, double buildingWidth)
        {
            const double ColumnSpacing = 20 * UnitConverter.FeetToMeter;
            // Both ends are tested with tolerance, so exactly 20 ft passes. For a 60 ft wide
            // building, 20 ft is accepted, but 45 ft fails because 45 + 20 exceeds 60.
            bool result = columnPosition - ColumnSpacing + 0.00001 > 0 && columnPosition + ColumnSpacing - 0.00001 < buildingWidth;
            return result;
        }
    }
}
