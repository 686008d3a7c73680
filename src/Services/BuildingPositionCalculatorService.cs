using System;
using System.Collections.Generic;
using System.Linq;
using WW.Math;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Services
{
    /// <summary>
    /// Service for calculating building positions for attached and lean-to relationships
    /// </summary>
    public class BuildingPositionCalculatorService : IBuildingPositionCalculatorService
    {
        /// <summary>
        /// Smallest difference between a lean-to's stored length and its derived span that causes the
        /// stored length to be updated, so the building is not changed on every recalculation.
        /// </summary>
        private const double LeanToSpanTolerance = 0.01;

        public void CalculateAllBuildingPositions(Job job)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }

            // Step 1: Place ALL main buildings at origin first
            // This ensures references are established before attached buildings use them
            // Every main building is placed at the origin, so several main buildings in one job
            // overlap.
            var mainBuildings = job.Buildings.Where(b => b.RelationshipType == BuildingRelationshipType.Main).ToList();
            
            foreach (var mainBuilding in mainBuildings)
            {
                // Temporarily place at origin
                mainBuilding.Building.Position = new Point3D(0, 0, 0);
            }

            // Step 2: Process attached/lean-to buildings 
            var attachedBuildings = job.Buildings.Where(b => b.IsAttached()).ToList();
            
            // Process attached buildings in multiple passes to handle dependencies
            var unsolvedBuildings = attachedBuildings.ToList();
            int previousCount = unsolvedBuildings.Count;
            
            // Each pass solves every building whose parent is no longer waiting to be placed. A
            // building is positioned from its parent's current Position, so a child waits for a
            // later pass while its own attached parent is still unsolved.
            while (unsolvedBuildings.Count > 0)
            {
                // Process buildings that have a parent building
                for (int i = unsolvedBuildings.Count - 1; i >= 0; i--)
                {
                    var currentBuilding = unsolvedBuildings[i];
                    
                    // Check if we have attachment data
                    if (currentBuilding.ParentBuilding != null && !unsolvedBuildings.Contains(currentBuilding.ParentBuilding))
                    {
                        // Calculate position directly from the parent reference
                        CalculateAttachedBuildingPosition(currentBuilding, currentBuilding.ParentBuilding, currentBuilding.AttachmentSide);
                        
                        unsolvedBuildings.RemoveAt(i);
                    }
                }
                
                // Break if no progress was made (missing attachment data)
                if (unsolvedBuildings.Count == previousCount)
                {
                    break;
                }
                previousCount = unsolvedBuildings.Count;
            }
        }

        public void CalculateAttachedBuildingPosition(JobBuilding attachedBuilding, JobBuilding parentBuilding, Side attachmentSide)
        {
            if (attachedBuilding == null)
            {
                throw new ArgumentNullException("attachedBuilding");
            }
            
            if (parentBuilding == null)
            {
                throw new ArgumentNullException("parentBuilding");
            }

            // Solve the lean-to dimension constraint first, so the span derived from the frameline indices
            // or corner offsets is the length used for the lean-to before its offset is calculated.
            if (attachedBuilding.RelationshipType == BuildingRelationshipType.LeanTo)
            {
                // Only used for its span here; the center is recomputed by GetAttachmentOffset.
                double centerAlongWall;
                double leanToSpan = GetLeanToSpanAndCenter(
                    parentBuilding.Building,
                    attachmentSide,
                    attachedBuilding.StartFramelineIndex,
                    attachedBuilding.EndFramelineIndex,
                    attachedBuilding.StartOffsetFeet,
                    attachedBuilding.EndOffsetFeet,
                    out centerAlongWall);

                // Only a difference above the tolerance writes the length, so a span that matches
                // within 0.01 leaves the stored length untouched.
                if (Math.Abs(attachedBuilding.Building.Length - leanToSpan) > LeanToSpanTolerance)
                {
                    attachedBuilding.Building.Length = leanToSpan;
                }
            }

            Vector3D attachmentOffset = GetAttachmentOffset(
                parentBuilding.Building,
                attachedBuilding.Building,
                attachmentSide,
                attachedBuilding.RelationshipType,
                attachedBuilding.StartFramelineIndex,
                attachedBuilding.EndFramelineIndex,
                attachedBuilding.StartOffsetFeet,
                attachedBuilding.EndOffsetFeet);

            // Set absolute position (parent + attachment offset)
            attachedBuilding.Building.Position = parentBuilding.Building.Position + attachmentOffset;

            // Orientation depends on the attachment side and relationship type
            attachedBuilding.Building.OrientationAngle = GetAttachmentOrientation(attachmentSide, attachedBuilding.RelationshipType);
        }

        public Vector3D GetAttachmentOffset(Building parentBuilding, Building attachedBuilding, Side attachmentSide, BuildingRelationshipType relationshipType,
            int? startFramelineIndex = null, int? endFramelineIndex = null,
            double? startOffsetFeet = null, double? endOffsetFeet = null)
        {
            if (parentBuilding == null)
            {
                throw new ArgumentNullException("parentBuilding");
            }

            if (attachedBuilding == null)
            {
                throw new ArgumentNullException("attachedBuilding");
            }

            // Calculate building half-dimensions based on attachment side
            double parentHalfWidth = parentBuilding.Width / 2.0;
            double parentHalfLength = parentBuilding.Length / 2.0;
            // Attached buildings sit beyond the parent's wall by half their own length, while
            // lean-tos sit beyond it by half their width. The two branches below use different
            // half-dimensions because of this.
            double attachedHalfLength = attachedBuilding.Length / 2.0;
            double attachedHalfWidth = attachedBuilding.Width / 2.0;

            if (relationshipType == BuildingRelationshipType.LeanTo)
            {
                // Lean-tos mount along the parent's wall. The along-wall center coordinate places the box
                // along that wall; the component perpendicular to the wall uses the lean-to's width.
                double centerAlongWall;
                // Only the center is used here; the span was already written to the lean-to's
                // length by CalculateAttachedBuildingPosition. Calling this method directly on a
                // lean-to whose length was not updated that way gives an offset that ignores the
                // clamped span.
                GetLeanToSpanAndCenter(
                    parentBuilding, attachmentSide,
                    startFramelineIndex, endFramelineIndex,
                    startOffsetFeet, endOffsetFeet,
                    out centerAlongWall);

                switch (attachmentSide)
                {
                    case Side.Front:
                        // Front and Back are along the parent's X axis, so the along-wall center
                        // goes in Y. Left and Right below are along Y, with the center in X.
                        return new Vector3D(parentHalfWidth + attachedHalfWidth, centerAlongWall, 0);
                    case Side.Back:
                        return new Vector3D(-(parentHalfWidth + attachedHalfWidth), centerAlongWall, 0);
                    case Side.Left:
                        return new Vector3D(centerAlongWall, -(parentHalfLength + attachedHalfWidth), 0);
                    case Side.Right:
                        return new Vector3D(centerAlongWall, parentHalfLength + attachedHalfWidth, 0);
                    default:
                        throw new ArgumentException(string.Format("Unsupported attachment side: {0}", attachmentSide), "attachmentSide");
                }
            }
            else if (relationshipType == BuildingRelationshipType.Attached)
            {
                // Attached buildings align with specific walls - no framelines needed
                switch (attachmentSide)
                {
                    case Side.Front:
                        return new Vector3D(parentHalfWidth + attachedHalfLength, 0, 0);
                    
                    case Side.Back:
                        return new Vector3D(-(parentHalfWidth + attachedHalfLength), 0, 0);
                    
                    case Side.Left:
                        return new Vector3D(0, -(parentHalfLength + attachedHalfLength), 0);
                    
                    case Side.Right:
                        return new Vector3D(0, parentHalfLength + attachedHalfLength, 0);

                    default:
                        throw new ArgumentException(string.Format("Unsupported attachment side: {0}", attachmentSide), "attachmentSide");
                }
            }
            else
            {
                // Main buildings don't use this calculation
                return new Vector3D(0, 0, 0);
            }
        }

        /// <summary>
        /// Public utility for the dialog UI to show a preview of the lean-to length that would result
        /// from the given frameline indices or corner offsets.
        /// </summary>
        public double GetLeanToDerivedLength(Building parentBuilding, Side attachmentSide,
            int? startFramelineIndex, int? endFramelineIndex,
            double? startOffsetFeet, double? endOffsetFeet)
        {
            if (parentBuilding == null)
            {
                throw new ArgumentNullException("parentBuilding");
            }

            double unusedCenter;
            return GetLeanToSpanAndCenter(
                parentBuilding, attachmentSide,
                startFramelineIndex, endFramelineIndex,
                startOffsetFeet, endOffsetFeet,
                out unusedCenter);
        }

        /// <summary>
        /// Computes the lean-to's along-wall span and its coordinate relative to the parent's box
        /// center. Two modes:
        /// <list type="bullet">
        /// <item>Panel-snap (Front/Back attachment): edges snap to the parent's frameline positions given by
        /// <paramref name="startFramelineIndex"/> and <paramref name="endFramelineIndex"/>; missing or invalid
        /// indices fall back to the full length of the parent.</item>
        /// <item>Rubber-band (Left/Right attachment): edges sit at <paramref name="startOffsetFeet"/> and
        /// <paramref name="endOffsetFeet"/> from the parent's two corners along its width; if the cuts cross,
        /// the full width of the parent is used.</item>
        /// </list>
        /// In both modes the span is clamped to the allowed length range, and the returned
        /// <paramref name="centerAlongWall"/> is relative to the parent's box center along the wall.
        /// </summary>
        private double GetLeanToSpanAndCenter(Building parentBuilding, Side attachmentSide,
            int? startFramelineIndex, int? endFramelineIndex,
            double? startOffsetFeet, double? endOffsetFeet,
            out double centerAlongWall)
        {
            bool attachToSideWall = attachmentSide == Side.Front || attachmentSide == Side.Back;
            if (attachToSideWall)
            {
                // Panel-snap along the parent's roof-bay spans, relative to the parent's own start/end walls.
                int bayCount = parentBuilding.RoofBays.Count;
                // Both indices are clamped into 0..bayCount, so an out-of-range index snaps to the
                // nearest end wall rather than failing. A missing start means the first frameline
                // and a missing end means the last.
                int startFrameline = Math.Min(Math.Max(startFramelineIndex ?? 0, 0), bayCount);
                int endFrameline = Math.Min(Math.Max(endFramelineIndex ?? bayCount, 0), bayCount);

                // A lean-to must span a positive distance; otherwise use the parent's full length.
                if (endFrameline <= startFrameline)
                {
                    startFrameline = 0;
                    endFrameline = bayCount;
                }

                // Frameline distances are measured from the left end wall; subtracting half the
                // parent length turns them into coordinates about the parent's box center. For
                // example, on a 30 m parent with framelines at 6 m and 18 m, the edges are -9 and
                // +3, the span is 12 and the center is -3.
                double startDistanceFromCenter = parentBuilding.GetFramelineDistanceFromLeftEndWall(startFrameline) - (parentBuilding.Length / 2.0);
                double endDistanceFromCenter = parentBuilding.GetFramelineDistanceFromLeftEndWall(endFrameline) - (parentBuilding.Length / 2.0);

                centerAlongWall = (startDistanceFromCenter + endDistanceFromCenter) / 2.0;
                return ClampLeanToLength(endDistanceFromCenter - startDistanceFromCenter);
            }

            // Rubber-band: distances measured from each of the parent's two corner walls along its width.
            // centerAlongWall stays in parent-local coords (0 = parent box center along the wall).
            double startFromCornerRaw = ((startOffsetFeet ?? 0.0) * UnitConverter.FeetToMeter);
            double endFromCornerRaw = ((endOffsetFeet ?? 0.0) * UnitConverter.FeetToMeter);
            // For example, a 20 m wide parent with offsets of 2 m and 5 m leaves a 13 m span.
            double derivedLength = parentBuilding.Width - startFromCornerRaw - endFromCornerRaw;
            // Zero or negative means the two offsets overlap or meet. Both offsets are reset so
            // the center below also falls back to the parent's center.
            if (derivedLength <= 0)
            {
                // Cuts cross; fall back to a full-width lean-to so the dialog still renders something sane.
                startFromCornerRaw = 0.0;
                endFromCornerRaw = 0.0;
                derivedLength = parentBuilding.Width;
            }

            // The center moves half the difference between the two offsets. With 2 m and 5 m it is
            // -1.5 m from the parent's center.
            centerAlongWall = (startFromCornerRaw - endFromCornerRaw) / 2.0;
            return ClampLeanToLength(derivedLength);
        }

        private static double ClampLeanToLength(double length)
        {
            // The lower bound is 8 ft (2.4384 m) and the upper bound is 800 ft (243.84 m). The
            // clamp applies after the fallback, so even a full-width or full-length span is kept
            // within this range.
            if (length < 2.4384)
            {
                return 2.4384;
            }
            if (length > 243.84)
            {
                return 243.84;
            }
            return length;
        }

        public double GetAttachmentOrientation(Side attachmentSide, BuildingRelationshipType relationshipType)
        {
            if (relationshipType == BuildingRelationshipType.LeanTo)
            {
                // Lean-to orientations - rotate 90° from parent to point outward  
                switch (attachmentSide)
                {
                    case Side.Left: // LEFT: Point left (+90°)
                        return Math.PI / 2;
                        
                    case Side.Right: // RIGHT: Point right (-90°)
                        return -Math.PI / 2;
                        
                    case Side.Front: // FRONT: Point forward (180°) 
                        return Math.PI;
                        
                    case Side.Back: // BACK: Point backward (0°)
                        return 0;
                        
                    default:
                        throw new ArgumentException(string.Format("Unsupported attachment side: {0}", attachmentSide), "attachmentSide");
                }
            }
            else if (relationshipType == BuildingRelationshipType.Attached)
            {
                // Attached building orientations by side
                switch (attachmentSide)
                {
                    case Side.Left: // LEFT: 180°
                        return Math.PI;

                    case Side.Right: // RIGHT: 0°
                        return 0;

                    case Side.Front: // FRONT: -90°
                        return -Math.PI / 2;

                    case Side.Back: // BACK: +90°
                        return Math.PI / 2;
                        
                    default:
                        throw new ArgumentException(string.Format("Unsupported attachment side: {0}", attachmentSide), "attachmentSide");
                }
            }
            else
            {
                // Main buildings have 0 orientation
                return 0;
            }
        }

        /// <summary>
        /// The changed building itself is not repositioned; only its descendants are.
        /// </summary>
        public void RecalculatePositionsForBuildingAndDependents(Job job, JobBuilding changedBuilding)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }

            if (changedBuilding == null)
            {
                throw new ArgumentNullException("changedBuilding");
            }

            // 1. Find all buildings that depend on the changed building (direct and indirect)
            var dependentBuildings = GetAllDependentBuildings(job, changedBuilding);
            
            // 2. Recalculate positions for each dependent building in parent-first order
            // This ensures positions cascade correctly through the attachment chain
            foreach (var dependentBuilding in dependentBuildings)
            {
                var parentBuilding = dependentBuilding.ParentBuilding;
                if (parentBuilding != null)
                {
                    CalculateAttachedBuildingPosition(dependentBuilding, parentBuilding, dependentBuilding.AttachmentSide);
                }
            }
        }

        /// <summary>
        /// Recursively find all buildings that directly or indirectly depend on the given building
        /// </summary>
        private List<JobBuilding> GetAllDependentBuildings(Job job, JobBuilding building)
        {
            // A cycle in the parent links would make this recursion never end. A building
            // reachable through two paths would be listed and recalculated twice.
            var directDependents = job.Buildings.Where(b => ReferenceEquals(b.ParentBuilding, building)).ToList();
            var allDependents = new List<JobBuilding>();
            
            foreach (var dependent in directDependents)
            {
                allDependents.Add(dependent);
                
                // Recursively find buildings that depend on this dependent
                var indirectDependents = GetAllDependentBuildings(job, dependent);
                allDependents.AddRange(indirectDependents);
            }
            
            return allDependents;
        }

        /// <summary>
        /// Validates the argument but otherwise does nothing; the job is left unchanged.
        /// </summary>
        public void RestoreParentBuildingReferences(Job job)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }

            // Obsolete method - no longer needed with reference-based system
        }
    }
}
