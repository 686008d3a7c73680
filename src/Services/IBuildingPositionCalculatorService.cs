/*
 * Declares building placement operations for a job. These cover positioning every building,
 * positioning one attached building against its parent on a given side, and recalculating a
 * changed building together with its dependents. Helper methods return an attachment offset as a
 * WW.Math Vector3D and an orientation as a double. Another returns a lean-to derived length from a
 * frameline index or foot offset range, and RestoreParentBuildingReferences acts on the whole job.
 */
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Math;

namespace ALTENOR.Services
{
    public interface IBuildingPositionCalculatorService
    {
        void CalculateAllBuildingPositions(Job job);
        void CalculateAttachedBuildingPosition(JobBuilding attachedBuilding, JobBuilding parentBuilding, Side attachmentSide);
        /// <summary>
        /// The optional frameline indexes and foot offsets default to null when the caller omits
        /// them.
        /// </summary>
        Vector3D GetAttachmentOffset(
            Building parentBuilding,
            Building attachedBuilding,
            Side attachmentSide,
            BuildingRelationshipType relationshipType,
            int? startFramelineIndex = null,
            int? endFramelineIndex = null,
            double? startOffsetFeet = null,
            double? endOffsetFeet = null);

        /// <summary>
        /// Takes the same range parameters as GetAttachmentOffset, but each must be passed
        /// explicitly, though null is allowed.
        /// </summary>
        double GetLeanToDerivedLength(
            Building parentBuilding,
            Side attachmentSide,
            int? startFramelineIndex,
            int? endFramelineIndex,
            double? startOffsetFeet,
            double? endOffsetFeet);

        double GetAttachmentOrientation(Side attachmentSide, BuildingRelationshipType relationshipType);
        void RecalculatePositionsForBuildingAndDependents(Job job, JobBuilding changedBuilding);
        void RestoreParentBuildingReferences(Job job);
    }
}
