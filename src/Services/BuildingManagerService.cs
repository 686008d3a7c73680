using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Validation;

namespace ALTENOR.Services
{
	/// <summary>
	/// Service for managing building creation, attachment, and lean-to operations
	/// </summary>
	public class BuildingManagerService
	{
		private readonly BuildingPositionCalculatorService positionCalculator;
		private readonly BuildingValidationService validationService;

		/// <summary>
		/// Initializes a new instance of the BuildingManagerService class
		/// </summary>
		public BuildingManagerService()
		{
			positionCalculator = new BuildingPositionCalculatorService();
			validationService = new BuildingValidationService();
		}

		/// <summary>
		/// Creates a lean-to attached to a parent building and prepares the parent for it if needed
		/// </summary>
		/// <param name="job">Job containing the buildings</param>
		/// <param name="parentBuilding">Building to attach the lean-to to</param>
		/// <param name="attachmentSide">Side of the parent building for attachment</param>
		/// <param name="displayName">Optional display name for the lean-to</param>
		/// <returns>Created lean-to building</returns>
		public JobBuilding CreateLeanTo(Job job, JobBuilding parentBuilding, Side attachmentSide, string displayName = null, BuildingType? buildingType = null)
		{
			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			if (parentBuilding == null)
			{
				throw new ArgumentNullException(nameof(parentBuilding));
			}

			if (!job.Buildings.Contains(parentBuilding))
			{
				throw new ArgumentException("Parent building must belong to the job.", nameof(parentBuilding));
			}

			// Validate parent selection
			var parentValidation = validationService.ValidateParentSelection(
				new JobBuilding(BuildingFactory.CreateDefaultLeanToBuilding(parentBuilding.Building, attachmentSide)), parentBuilding, job);
			if (!parentValidation.IsValid)
			{
				throw new InvalidOperationException("Invalid parent building for lean-to: " +
					string.Join(", ", parentValidation.GetErrorMessages().ToArray()));
			}

			// Prepare the parent for a lean-to if it isn't already
			if (!parentBuilding.Building.PreparedForLeanTo)
			{
				// The parent is marked before the lean-to is built, so the factory sees the
				// prepared state. The mark is never undone if a later step throws.
				parentBuilding.Building.PreparedForLeanTo = true;
			}

			// Create the lean-to building
			var leanToBuilding = BuildingFactory.CreateDefaultLeanToBuilding(parentBuilding.Building, attachmentSide);
			if (buildingType.HasValue)
				leanToBuilding.BuildingType = buildingType.Value;
			// A roof-only type always gets roof-only framing. Normalization runs only when no type
			// was given, because normalizing could overwrite the caller's chosen type.
			if (leanToBuilding.IsRoofOnly())
				ConfigureRoofOnlyFraming(leanToBuilding);
			else if (!buildingType.HasValue)
				NormalizeSheetingAndFraming(leanToBuilding);
			var leanToJobBuilding = new JobBuilding(leanToBuilding);
			leanToJobBuilding.RelationshipType = BuildingRelationshipType.LeanTo;
			leanToJobBuilding.ParentBuilding = parentBuilding;
			leanToJobBuilding.AttachmentSide = attachmentSide;
			leanToJobBuilding.DisplayName = MakeUniqueDisplayName(job,
				displayName ?? JobBuilding.GetLeanToAbbreviation(attachmentSide), null);

			// Set offsets based on attachment side
			bool isFrontBackAttachment = (attachmentSide == Side.Front || attachmentSide == Side.Back);
			if (isFrontBackAttachment)
			{
				// Front/Back attachment: offsets are measured along the Width axis (left/right)
				leanToJobBuilding.StartFramelineIndex = 0;
				// For front or back attachment the lean-to spans the parent's full set of roof
				// bays, from frameline 0 to RoofBays.Count; 5 bays gives 0..5.
				leanToJobBuilding.EndFramelineIndex = parentBuilding.Building.RoofBays.Count;
			}
			else
			{
				// Left/Right attachment: offsets are measured along the Length axis (front/back)
				leanToJobBuilding.StartOffsetFeet = 0;
				leanToJobBuilding.EndOffsetFeet = 0;
			}

			// Add to job and recalculate positions
			job.Buildings.Add(leanToJobBuilding);
			// Positions of every building are recalculated, not just the new one. The new building
			// must already be in job.Buildings for that recalculation to include it.
			positionCalculator.CalculateAllBuildingPositions(job);

			return leanToJobBuilding;
		}

		// Roof-only buildings get rigid end frames and portal-framed side walls.
		private static void ConfigureRoofOnlyFraming(Building building)
		{
			if (!building.LeftWall.HasRigidFrame())
			{
				building.LeftWall.EndWallCondition = EndWallCondition.NonExpandableRigid;
			}

			if (!building.RightWall.HasRigidFrame())
			{
				building.RightWall.EndWallCondition = EndWallCondition.NonExpandableRigid;
			}

			building.FrontWall.WindFramingType = WindFramingType.PortalFrame;
			building.BackWall.WindFramingType = WindFramingType.PortalFrame;
		}

		// Derives the building type and wall framing from the sheeting choices: all walls open
		// gives a roof-only structure; otherwise the building is partially or fully sheeted, open
		// side walls are portal framed and end walls with wide openings get a rigid frame.
		public static void NormalizeSheetingAndFraming(Building building)
		{
			if (building == null) throw new ArgumentNullException(nameof(building));

			// The walls are coerced first, so the all-open check below sees walls whose bays are
			// all open as open walls.
			CoerceWallOpenIfAllBaysOpen(building.FrontWall);
			CoerceWallOpenIfAllBaysOpen(building.BackWall);
			CoerceWallOpenIfAllBaysOpen(building.LeftWall);
			CoerceWallOpenIfAllBaysOpen(building.RightWall);

			bool allWallsOpen = building.LeftWall.IsOpen && building.RightWall.IsOpen
				&& building.FrontWall.IsOpen && building.BackWall.IsOpen;
			if (allWallsOpen)
			{
				building.BuildingType = BuildingType.RoofOnlyToRemainOpen;
				ConfigureRoofOnlyFraming(building);
			}
			else
			{
				if (RequiresPartialSheeting(building))
				{
					// An explicit "to be enclosed" choice is kept; any other partial state becomes
					// "to remain open".
					if (building.BuildingType != BuildingType.PartiallySheetedToBeEnclosed)
						building.BuildingType = BuildingType.PartiallySheetedToRemainOpen;
				}
				else
				{
					building.BuildingType = building.IsLeanTo ? BuildingType.PartiallySheetedToBeEnclosed : BuildingType.FullySheeted;
				}
				EnsureOpenSideWallsArePortalFramed(building);
				UpgradeEndWallsToRigidFrameIfNeeded(building);
			}
		}

		private static bool RequiresPartialSheeting(Building building)
		{
			// This is true when either side wall is open, or the back wall is open, or the front
			// wall is open on a non-lean-to profile, or any bay is open or elevated. A lean-to's
			// open front alone does not need partial sheeting.
			return !(!building.LeftWall.IsOpen && !building.RightWall.IsOpen) || building.BackWall.IsOpen
				|| (building.FrontWall.IsOpen && building.FrameProfile != FrameProfile.LeanTo)
				|| building.HasOpenBays()
				|| building.HasElevatedBays();
		}

		// When every non-inset bay of a wall is open, the wall itself is marked open instead of its bays.
		private static void CoerceWallOpenIfAllBaysOpen(Wall wall)
		{
			if (wall.IsOpen) return;
			// A wall with no non-inset bays, where first is greater than last, is left unchanged
			// rather than being marked open.
			if (wall.FirstNonInsetBayIndex > wall.LastNonInsetBayIndex) return;
			var bays = wall.Bays;
			for (int i = wall.FirstNonInsetBayIndex; i <= wall.LastNonInsetBayIndex; i++)
			{
				if (!bays[i].IsOpen) return;
			}
			// The bay flags are cleared so the openness is held once, on the wall, and not in both
			// places. Inset bays are never checked or changed.
			for (int i = wall.FirstNonInsetBayIndex; i <= wall.LastNonInsetBayIndex; i++)
			{
				bays[i].IsOpen = false;
			}
			wall.IsOpen = true;
		}

		// A side wall that is wholly open, or in which every bay has an opening, cannot use
		// shear panels or diagonal bracing, so it is portal framed instead.
		private static void EnsureOpenSideWallsArePortalFramed(Building building)
		{
			foreach (var sideWall in building.SideWalls)
			{
				// A lean-to's front wall is skipped. It is not forced to a portal frame.
				if (building.IsLeanTo && sideWall.Side == Side.Front) continue;
				bool wallIsOpen = building.IsWallOpen(sideWall);
				bool everyBayHasOpenings = !wallIsOpen && !sideWall.HasBayWithNoOpenings();
				if ((wallIsOpen || everyBayHasOpenings)
					&& (sideWall.WindFramingType == WindFramingType.PanelShear
						|| sideWall.WindFramingType == WindFramingType.DiagonalBracing))
				{
					sideWall.WindFramingType = WindFramingType.PortalFrame;
				}
			}
		}

		// End walls in the default condition that have a framed opening wider than 20 feet
		// are upgraded to a rigid frame.
		private static void UpgradeEndWallsToRigidFrameIfNeeded(Building building)
		{
			foreach (var endWall in new[] { building.LeftWall, building.RightWall })
			{
				// Only walls still in the default condition are upgraded. Any condition set
				// explicitly is kept.
				if (endWall.EndWallCondition != default(EndWallCondition)) continue;
				bool hasWideWindOpening = false;
				foreach (var bay in endWall.Bays)
				{
					foreach (var opening in bay.FramedOpenings)
					{
						// Opening widths are in metres, so 6.096 is 20 ft × 0.3048.
						if (opening.Width > 6.096)	// 20 feet in metres
						{
							hasWideWindOpening = true;
							break;
						}
					}
					if (hasWideWindOpening) break;
				}
				if (hasWideWindOpening) endWall.EndWallCondition = EndWallCondition.NonExpandableRigid;
			}
		}

		/// <summary>
		/// Creates a new building with specified relationship type
		/// </summary>
		/// <param name="job">Job containing the buildings</param>
		/// <param name="parentBuilding">Parent building for attached buildings</param>
		/// <param name="relationshipType">Relationship type to create</param>
		/// <param name="attachmentSide">Side for attachment (for lean-to and attached buildings)</param>
		/// <param name="displayName">Optional display name</param>
		/// <returns>Created building</returns>
		public JobBuilding CreateBuilding(Job job, JobBuilding parentBuilding,
			BuildingRelationshipType relationshipType,
			Side attachmentSide = Side.Left, string displayName = null, BuildingType? buildingType = null)
		{
			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			// Validate job business rules
			var jobValidation = validationService.ValidateBuildingAddition(relationshipType, job);
			if (!jobValidation.IsValid)
			{
				throw new InvalidOperationException("Cannot create building: " +
					string.Join(", ", jobValidation.GetErrorMessages().ToArray()));
			}

			// Validate parent if provided
			if (parentBuilding != null)
			{
				var parentValidation = validationService.ValidateParentSelection(
					new JobBuilding(BuildingFactory.CreateDefaultBuilding()), parentBuilding, job);
				if (!parentValidation.IsValid)
				{
					throw new InvalidOperationException("Invalid parent building: " +
						string.Join(", ", parentValidation.GetErrorMessages().ToArray()));
				}
			}

			JobBuilding jobBuilding;

			switch (relationshipType)
			{
				case BuildingRelationshipType.Main:
					var mainBuilding = BuildingFactory.CreateDefaultBuilding();
					jobBuilding = new JobBuilding(mainBuilding);
					jobBuilding.RelationshipType = BuildingRelationshipType.Main;
					jobBuilding.DisplayName = MakeUniqueDisplayName(job, displayName ?? "Main", null);
					break;

				case BuildingRelationshipType.LeanTo:
					if (parentBuilding == null)
					{
						throw new ArgumentException("Parent building is required for lean-to buildings.", nameof(parentBuilding));
					}
					// Lean-tos are built by CreateLeanTo, which also adds the building and
					// recalculates positions. Returning here avoids adding it to the job twice.
					return CreateLeanTo(job, parentBuilding, attachmentSide, displayName, buildingType);

				case BuildingRelationshipType.Attached:
					if (parentBuilding == null)
					{
						throw new ArgumentException("Parent building is required for attached buildings.", nameof(parentBuilding));
					}
					var attachedBuilding = CreateDefaultAttachedBuilding(parentBuilding.Building, attachmentSide);
					if (buildingType.HasValue)
						attachedBuilding.BuildingType = buildingType.Value;
					jobBuilding = new JobBuilding(attachedBuilding);
					jobBuilding.RelationshipType = BuildingRelationshipType.Attached;
					jobBuilding.ParentBuilding = parentBuilding;
					jobBuilding.AttachmentSide = attachmentSide;
					jobBuilding.DisplayName = MakeUniqueDisplayName(job,
						displayName ?? $"Attached Building ({attachmentSide} Side)", null);
					break;

				default:
					throw new ArgumentException($"Unsupported building relationship type: {relationshipType}", nameof(relationshipType));
			}

			// Add to job and recalculate positions
			job.Buildings.Add(jobBuilding);
			positionCalculator.CalculateAllBuildingPositions(job);

			return jobBuilding;
		}

		/// <summary>
		/// Removes a building from the job with proper validation
		/// </summary>
		/// <param name="job">Job containing the building</param>
		/// <param name="building">Building to remove</param>
		/// <returns>Validation result</returns>
		public ValidationResult RemoveBuilding(Job job, JobBuilding building)
		{
			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			if (building == null)
			{
				throw new ArgumentNullException(nameof(building));
			}

			if (!job.Buildings.Contains(building))
			{
				throw new ArgumentException("Building must belong to the job.", nameof(building));
			}

			// Validate removal
			var validation = ValidateBuildingRemoval(job, building);
			if (!validation.IsValid)
			{
				return validation;
			}

			// Wrapped corners that refer to the building are cleared before it is removed from the
			// job. This stops corners pointing at a building that is no longer in the job.
			WrappedCornerSyncService.ClearCornersInvolving(job, building);

			// Remove the building
			job.Buildings.Remove(building);

			// Recalculate positions
			positionCalculator.CalculateAllBuildingPositions(job);

			return ValidationResult.Valid;
		}

		/// <summary>
		/// Attaches a lean-to to a parent building and adjusts its dimensions to the parent
		/// </summary>
		/// <param name="parentBuilding">Parent building</param>
		/// <param name="leanTo">Lean-to building</param>
		/// <param name="attachmentSide">Side of attachment</param>
		public void AttachLeanTo(JobBuilding parentBuilding, JobBuilding leanTo, Side attachmentSide)
		{
			if (parentBuilding == null)
			{
				throw new ArgumentNullException(nameof(parentBuilding));
			}

			if (leanTo == null)
			{
				throw new ArgumentNullException(nameof(leanTo));
			}

			// Set relationship properties
			leanTo.RelationshipType = BuildingRelationshipType.LeanTo;
			leanTo.ParentBuilding = parentBuilding;
			leanTo.AttachmentSide = attachmentSide;

			// Adjust dimensions based on parent
			AdjustLeanToDimensions(parentBuilding.Building, leanTo.Building, attachmentSide);

			// Calculate position
			positionCalculator.CalculateAttachedBuildingPosition(leanTo, parentBuilding, attachmentSide);
		}

		/// <summary>
		/// Gets all buildings attached to a parent building
		/// </summary>
		/// <param name="building">Parent building</param>
		/// <param name="job">Job containing buildings</param>
		/// <returns>List of attached buildings</returns>
		public List<JobBuilding> GetAttachedBuildings(JobBuilding building, Job job)
		{
			if (building == null)
			{
				throw new ArgumentNullException(nameof(building));
			}

			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			return job.Buildings.Where(b => ReferenceEquals(b.ParentBuilding, building)).ToList();
		}

		/// <summary>
		/// Validates the complete building configuration of a job
		/// </summary>
		/// <param name="job">Job to validate</param>
		/// <returns>Validation result</returns>
		public ValidationResult ValidateBuildingConfiguration(Job job)
		{
			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			var errors = new List<ValidationError>();
			var target = new ValidationTarget(ValidationTargetType.Job);

			// Check for at least one building
			if (job.Buildings.Count == 0)
			{
				errors.Add(new ValidationError(
					ValidationErrorCode.NoBuildingsDefined,
					ValidationErrorLevel.Error,
					target));
			}
			else
			{
				// Check for at least one main building
				var mainBuildings = job.Buildings.Where(b => b.RelationshipType == BuildingRelationshipType.Main).ToList();
				if (mainBuildings.Count == 0)
				{
					errors.Add(new ValidationError(
						ValidationErrorCode.NoMainBuildingDefined,
						ValidationErrorLevel.Error,
						target));
				}

				// Validate each building
				foreach (var building in job.Buildings)
				{
					var buildingValidation = ValidateIndividualBuilding(building, job);
					if (!buildingValidation.IsValid)
					{
						errors.AddRange(buildingValidation.Errors);
					}
				}
			}

			return new ValidationResult(errors);
		}

		/// <summary>
		/// Creates a default attached building
		/// </summary>
		private Building CreateDefaultAttachedBuilding(Building parentBuilding, Side attachmentSide)
		{
			var attachedBuilding = BuildingFactory.CreateDefaultBuilding();

			// Scale down dimensions for attached building
			attachedBuilding.Width = Math.Min(parentBuilding.Width * 0.6, 40);
			attachedBuilding.Length = Math.Min(parentBuilding.Length * 0.6, 60);

			// Set appropriate eave heights
			attachedBuilding.FrontWall.EaveHeight = parentBuilding.FrontWall.EaveHeight;
			attachedBuilding.BackWall.EaveHeight = parentBuilding.BackWall.EaveHeight;

			// Copy design loads from the parent
			BuildingFactory.CopyDesignLoads(parentBuilding, attachedBuilding);

			return attachedBuilding;
		}

		/// <summary>
		/// Adjusts lean-to dimensions based on parent building
		/// </summary>
		private void AdjustLeanToDimensions(Building parentBuilding, Building leanToBuilding, Side attachmentSide)
		{
			// Adjust length/width based on attachment side
			bool isFrontBackAttachment = (attachmentSide == Side.Front || attachmentSide == Side.Back);
			if (isFrontBackAttachment)
			{
				// Attached to front/back: lean-to length should not exceed parent length
				if (leanToBuilding.Length > parentBuilding.Length)
				{
					leanToBuilding.Length = parentBuilding.Length;
				}
			}
			else
			{
				// Attached to left/right: lean-to width should not exceed parent width
				if (leanToBuilding.Width > parentBuilding.Width)
				{
					leanToBuilding.Width = parentBuilding.Width;
				}
			}

			// Adjust eave heights if needed
			double parentMinEaveHeight = Math.Min(parentBuilding.FrontWall.EaveHeight, parentBuilding.BackWall.EaveHeight);
			// A lean-to must sit at least 1 unit below the parent's lower eave. With eaves of 20
			// and 18, the lean-to's front eave becomes 17. The front is set last: on an active
			// single slope building setting one eave moves the other along the slope.
			if (leanToBuilding.FrontWall.EaveHeight > parentMinEaveHeight - 1)
			{
				leanToBuilding.BackWall.EaveHeight = parentMinEaveHeight - 1;
				leanToBuilding.FrontWall.EaveHeight = parentMinEaveHeight - 1;
			}
		}

		/// <summary>
		/// Makes a display name unique within a job, ignoring the given building.
		/// Compares with the resolved computed name (case-insensitive), since that
		/// is what colides at the filesystem level when exported/saved.
		/// </summary>
		public static string MakeUniqueDisplayName(Job job, string baseName, JobBuilding excluded)
		{
			if (job == null)
				throw new ArgumentNullException(nameof(job));
			if (baseName == null || baseName.Trim().Length == 0)
				throw new ArgumentException("Base name must not be empty.", nameof(baseName));

			// The name is trimmed before comparison, so " Main " and "Main" collide.
			baseName = baseName.Trim();
			var existing = new List<string>();
			foreach (var b in job.Buildings) {
				if (!ReferenceEquals(b, excluded)) {
					existing.Add(ALTENOR.Utilities.BuildingNameUtil.GetFolderCollisionKey(b.GetComputedDisplayName()));
				}
			}

			string candidate = baseName;
			int suffix = 1;
			// Numbering starts at 2. If "Main" is taken, the candidates are "Main2", then "Main3",
			// with no separator between name and number.
			while (existing.Contains(ALTENOR.Utilities.BuildingNameUtil.GetFolderCollisionKey(candidate), StringComparer.OrdinalIgnoreCase)) {
				suffix++;
				candidate = baseName + suffix.ToString();
			}
			return candidate;
		}

		/// <summary>
		/// Validates building removal constraints
		/// </summary>
		private ValidationResult ValidateBuildingRemoval(Job job, JobBuilding building)
		{
			var errors = new List<ValidationError>();
			var target = new ValidationTarget(ValidationTargetType.Job);

			// Cannot remove the last building
			if (job.Buildings.Count <= 1)
			{
				errors.Add(new ValidationError(
					ValidationErrorCode.CannotRemoveLastBuilding,
					ValidationErrorLevel.Error,
					target));
			}

			// Check for attached buildings
			var attachedBuildings = GetAttachedBuildings(building, job);
			if (attachedBuildings.Count > 0)
			{
				errors.Add(new ValidationError(
					ValidationErrorCode.BuildingHasDependencies,
					ValidationErrorLevel.Error,
					target,
					attachedBuildings.Select(b => b.GetComputedDisplayName()).ToArray()));
			}

			return new ValidationResult(errors);
		}

		/// <summary>
		/// Validates an individual building configuration
		/// </summary>
		private ValidationResult ValidateIndividualBuilding(JobBuilding building, Job job)
		{
			var errors = new List<ValidationError>();
			var target = new ValidationTarget(ValidationTargetType.Job);

			// Validate attached buildings have parents
			if (building.IsAttached())
			{
				var parent = building.ParentBuilding;
				if (parent == null)
				{
					errors.Add(new ValidationError(
						ValidationErrorCode.InvalidParentBuilding,
						ValidationErrorLevel.Error,
						target,
						new object[] { building.GetComputedDisplayName() }));
				}
			}

			return new ValidationResult(errors);
		}

		/// <summary>
		/// Recalculates building positions for all buildings in a job
		/// </summary>
		/// <param name="job">Job containing buildings to recalculate</param>
		/// <exception cref="ArgumentNullException">Thrown when job is null</exception>
		public void RecalculateBuildingPositions(Job job)
		{
			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			positionCalculator.CalculateAllBuildingPositions(job);
		}

		/// <summary>
		/// Recalculates positions for a specific building and its dependents
		/// </summary>
		/// <param name="job">Job containing the building</param>
		/// <param name="changedBuilding">Building that was modified</param>
		/// <exception cref="ArgumentNullException">Thrown when job or changedBuilding is null</exception>
		public void RecalculatePositionsForBuildingAndDependents(Job job, JobBuilding changedBuilding)
		{
			if (job == null)
			{
				throw new ArgumentNullException(nameof(job));
			}

			if (changedBuilding == null)
			{
				throw new ArgumentNullException(nameof(changedBuilding));
			}

			positionCalculator.RecalculatePositionsForBuildingAndDependents(job, changedBuilding);
		}

		/// <summary>
		/// Triggers building position recalculation to ensure consistency.
		/// </summary>
		/// <param name="job">Job containing buildings to recalculate</param>
		public void TriggerPositionRecalculation(Job job)
		{
			if (job == null)
			{
				return;
			}

			try
			{
				positionCalculator.CalculateAllBuildingPositions(job);
			}
			catch (Exception)
			{
				// Recalculation failures are non-critical and ignored
			}
		}
	}
}
