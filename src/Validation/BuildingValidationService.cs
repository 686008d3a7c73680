using System;
using System.Linq;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation
{
    /// <summary>
    /// Service for validating building operations and relationships
    /// </summary>
    public class BuildingValidationService
    {
        /// <summary>
        /// Validates that a job does not have multiple main buildings (for grandfathering)
        /// </summary>
        public ValidationResult ValidateMainBuildingCount(Job job)
        {
            if (job == null)
                throw new ArgumentNullException("job");

            // Every check here reports against the job as a whole, and each method returns on the
            // first failure, so a result holds at most one error.
            var target = new ValidationTarget(ValidationTargetType.Job);
            
            // Count main buildings
            var mainBuildingCount = job.Buildings.Count(b => b.RelationshipType == BuildingRelationshipType.Main);
            
            // Block if more than 1 main building (grandfathered job)
            if (mainBuildingCount > 1)
            {
                // The count is passed along so the error can show how many main buildings exist,
                // for example 3.
                var error = new ValidationError(
                    ValidationErrorCode.MultipleMainBuildingsNotAllowed,
                    ValidationErrorLevel.Error,
                    target,
                    mainBuildingCount);
                
                return new ValidationResult(new[] { error });
            }
            
            return ValidationResult.Valid;
        }

        /// <summary>
        /// Validates that attaching a building won't exceed two-level hierarchy
        /// </summary>
        public ValidationResult ValidateHierarchyDepth(JobBuilding building, Job job)
        {
            if (building == null)
                throw new ArgumentNullException("building");
            if (job == null)
                throw new ArgumentNullException("job");

            var target = new ValidationTarget(ValidationTargetType.Job);
            
            // Check if trying to set a building as parent when it already has a parent
            if (building.IsAttached() && building.ParentBuilding != null)
            {
                // A parent that is itself attached would put this building on a third level, so
                // this is rejected. A building that is not attached, or has no parent, always
                // passes.
                if (building.ParentBuilding.IsAttached())
                {
                    var error = new ValidationError(
                        ValidationErrorCode.BuildingHierarchyTooDeep,
                        ValidationErrorLevel.Error,
                        target,
                        building.GetComputedDisplayName(),
                        building.ParentBuilding.GetComputedDisplayName());
                    
                    return new ValidationResult(new[] { error });
                }
            }
            
            return ValidationResult.Valid;
        }

        /// <summary>
        /// Validates that changing a building to a non-main type is allowed
        /// </summary>
        public ValidationResult ValidateMainBuildingTypeChange(JobBuilding building, BuildingRelationshipType newRelationshipType, Job job)
        {
            if (building == null)
                throw new ArgumentNullException("building");
            if (job == null)
                throw new ArgumentNullException("job");

            var target = new ValidationTarget(ValidationTargetType.Job);
            
            // Only validate when changing FROM main to something else
            if (building.RelationshipType == BuildingRelationshipType.Main && 
                newRelationshipType != BuildingRelationshipType.Main)
            {
                // Compared by reference, not by Id, since unsaved buildings all have an empty Id;
                // the building being changed is left out of the count.
                var otherMainBuildings = job.Buildings.Count(b => 
                    b.RelationshipType == BuildingRelationshipType.Main && 
                    !ReferenceEquals(b, building));
                
                // Zero means this is the only main building, and changing it would leave the job
                // with none. With two mains the change is allowed, because one remains.
                if (otherMainBuildings == 0)
                {
                    var error = new ValidationError(
                        ValidationErrorCode.CannotChangeLastMainBuilding,
                        ValidationErrorLevel.Error,
                        target,
                        building.GetComputedDisplayName());
                    
                    return new ValidationResult(new[] { error });
                }
            }
            
            return ValidationResult.Valid;
        }

        /// <summary>
        /// Validates that a proposed parent building is valid
        /// </summary>
        public ValidationResult ValidateParentSelection(JobBuilding building, JobBuilding proposedParent, Job job)
        {
            if (building == null)
                throw new ArgumentNullException("building");
            if (job == null)
                throw new ArgumentNullException("job");

            var target = new ValidationTarget(ValidationTargetType.Job);
            
            // Check if trying to set self as parent
            if (proposedParent == building)
            {
                var error = new ValidationError(
                    ValidationErrorCode.InvalidParentBuilding,
                    ValidationErrorLevel.Error,
                    target,
                    building.GetComputedDisplayName());
                
                return new ValidationResult(new[] { error });
            }
            
            // Check if proposed parent is already an attached building (would exceed 2-level hierarchy)
            if (proposedParent != null && proposedParent.IsAttached())
            {
                // A null proposed parent means no parent, skips both checks and always passes.
                var error = new ValidationError(
                    ValidationErrorCode.BuildingHierarchyTooDeep,
                    ValidationErrorLevel.Error,
                    target,
                    building.GetComputedDisplayName(),
                    proposedParent.GetComputedDisplayName());
                
                return new ValidationResult(new[] { error });
            }
            
            return ValidationResult.Valid;
        }

        /// <summary>
        /// Validates when adding a new building
        /// </summary>
        public ValidationResult ValidateBuildingAddition(BuildingRelationshipType relationshipType, Job job)
        {
            if (job == null)
                throw new ArgumentNullException("job");

            // If adding a main building, ensure there isn't already one (for grandfathered validation)
            if (relationshipType == BuildingRelationshipType.Main)
            {
                // Blocks at one rather than above one as in ValidateMainBuildingCount: with one
                // main already present, adding another would make two. A job with no main building
                // may add its first.
                var existingMainCount = job.Buildings.Count(b => b.RelationshipType == BuildingRelationshipType.Main);
                
                // Allow one main building initially, but block creating multiple
                if (existingMainCount >= 1)
                {
                    // Unlike the same error code in ValidateMainBuildingCount, this one carries no
                    // count.
                    var target = new ValidationTarget(ValidationTargetType.Job);
                    var error = new ValidationError(
                        ValidationErrorCode.MultipleMainBuildingsNotAllowed,
                        ValidationErrorLevel.Error,
                        target);
                    
                    return new ValidationResult(new[] { error });
                }
            }
            
            return ValidationResult.Valid;
        }
    }
}
