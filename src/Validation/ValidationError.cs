/*
 * Builds one validation finding from a code, a severity level, the target it concerns and any
 * extra values, and turns it into a user-facing message. The static helpers count a list of
 * findings per level; GetNrOrErrors keeps only the count at the Error level. GetDescription picks
 * a fixed sentence for each code, and some sentences read items from the value list by position.
 * Lengths in a message are formatted through the unit converter provider passed in, or through a
 * shared imperial provider when none is given. For each code, the values must have the count,
 * order and runtime types that its case reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Presentation;

namespace ALTENOR.Validation {
	[Serializable]
	public class ValidationError {
		#region members

		/// <summary>
		/// Selects the message branch in GetDescription; a code with no case of its own falls
		/// through to the generic "Error code" text.
		/// </summary>
		private ValidationErrorCode errorCode;
		/// <summary>
		/// Info, Warning or Error; CountNrOfErrorsPerLevel throws on any other value.
		/// </summary>
		private ValidationErrorLevel errorLevel;
		private ValidationTarget target;
		/// <summary>
		/// Positional message arguments. Each code's case in GetDescription decides what index 0, 1
		/// and 2 must hold.
		/// </summary>
		private ArrayList values = new ArrayList();

		#endregion

		#region constructor

		/// <summary>
		/// The params array is appended in order, so values[0] is the first extra argument. With no
		/// extra arguments the list stays empty. Passing an explicit null array makes
		/// ArrayList.AddRange throw.
		/// </summary>
		public ValidationError(ValidationErrorCode errorCode, ValidationErrorLevel errorLevel,
			ValidationTarget target, params object[] values) {
			this.errorCode = errorCode;
			this.errorLevel = errorLevel;
			this.target = target;
			this.values.AddRange(values);
		}

		#endregion

		#region properties

		public ValidationErrorCode ErrorCode {
			get { return errorCode; }
		}

		public ValidationErrorLevel ErrorLevel {
			get { return errorLevel; }
		}

		public ValidationTarget Target {
			get { return target; }
		}

		/// <summary>
		/// Returns the stored list itself, not a copy, so anything a caller adds or removes changes
		/// what GetDescription later reads.
		/// </summary>
		public ArrayList Values {
			get { return values; }
		}

		#endregion

		/// <summary>
		/// Returns only the Error-level count and drops the informational and warning counts. An
		/// empty list gives 0, and an unknown level throws, as in CountNrOfErrorsPerLevel.
		/// </summary>
		public static int GetNrOrErrors(IList<ValidationError> errors) {
			int nrOfInformationals, nrOfWarnings, nrOfErrors;
			CountNrOfErrorsPerLevel(errors, out nrOfInformationals, out nrOfWarnings, out nrOfErrors);
			return nrOfErrors;
		}

		/// <summary>
		/// Tallies every entry into exactly one of the three out counters. For example, levels
		/// Info, Error, Error give 1, 0, 2.
		/// </summary>
		public static void CountNrOfErrorsPerLevel(IList<ValidationError> errors, out int nrOfInformationals,
			out int nrOfWarnings, out int nrOfErrors) {
			// The out parameters must be assigned before use, and starting all three at zero gives
			// 0, 0, 0 for an empty list.
			nrOfInformationals = nrOfWarnings = nrOfErrors = 0;
			// Stops the whole count with an ApplicationException at the first entry whose level is
			// not Info, Warning or Error.
			foreach (ValidationError error in errors)
				if (error.ErrorLevel == ValidationErrorLevel.Info) nrOfInformationals++;
				else if (error.ErrorLevel == ValidationErrorLevel.Warning) nrOfWarnings++;
				else if (error.ErrorLevel == ValidationErrorLevel.Error) nrOfErrors++;
				else throw new ApplicationException("Unknown error lelel " + error.ErrorLevel.ToString());
		}

		/// <summary>
		/// Created once and shared by every instance. It is used whenever a caller passes null, so
		/// those messages always show imperial units.
		/// </summary>
		private static readonly IUnitConverterProvider fallbackUnitConverterProvider =
			new UnitConverterProvider(MeasurementsSystem.Imperial);

		/// <summary>
		/// Returns one string per error code. Lengths are formatted with the provider's distance
		/// converter, inch-sized amounts with its small-distance converter, and snow loads with its
		/// weight-per-area converter. Values read by position must be present and of the cast type,
		/// or the cast or index throws.
		/// </summary>
		public string GetDescription(IUnitConverterProvider unitConverterProvider) {
			if (unitConverterProvider == null)
				unitConverterProvider = fallbackUnitConverterProvider;
			switch (errorCode) {
				// ValidationString.GetDescription reads target.Type, so this case, the lead source
				// case and the default case need a non-null target.
				case ValidationErrorCode.MissingJobSiteZipCode:
					return "Zip code must be filled in for " + ValidationString.GetDescription(target) + ".";
				case ValidationErrorCode.MissingLeadSource:
					return "Lead source must be filled in for " + ValidationString.GetDescription(target) + ".";
				case ValidationErrorCode.UnknownJobSiteZipCode:
					return "Unknown job site zip code. If this is a valid zip code, please report it to an administrator.";
				case ValidationErrorCode.OpeningTooCloseToRoof:
					return "Not enough room between opening and roof.";
				case ValidationErrorCode.ClearSpanWidthExceedsMaximum:
					// The fixed limit is built as 165 times the foot constant and converted for
					// display. values[0] is unboxed as double, so a boxed int or float there
					// throws InvalidCastException.
					return "A clear span buiding may not be wider than " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(165 * UnitConstants.Feet) + ", actual width is: " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString((double)values[0]);
				case ValidationErrorCode.HotRolledWidthExceedsMaximum:
					return "A buiding with hot rolled frames may not be wider than " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(50 * UnitConstants.Feet);
				case ValidationErrorCode.HotRolledRafterColumnMismatch:
					return "A building with a hot rolled column or rafter must only use hot rolled, no straight or tapered.";
				case ValidationErrorCode.BaseTrimRequiredWithoutSheetNotch:
					return "When the building has no sheet notch, it must have base trim.";
				case ValidationErrorCode.BuildingCodeUnknown:
					return "The job's building code is unknown.";
				case ValidationErrorCode.BuildingTypePartiallySheetedRequired:
					return "The sheeting condition must be partially sheeted (to be enclosed/to remain open), because one or more bays are elevated/open or one or more walls are open.";
				case ValidationErrorCode.BuildingTypeRoofOnlyRequired:
					return "The sheeting condition must be roof only (to be enclosed/to remain open), because all the walls are open.";
				case ValidationErrorCode.EndWallBayWidthExceedsMaximum:
					return "End wall bay width exceeds the maximum width of " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(25 * UnitConstants.Feet) + ". Only if an end wall bay has a wide opening or when the end wall is open it may be wider.";
				case ValidationErrorCode.CraneTooHigh:
					// With fewer than three values it returns the generic sentence, so the indexes
					// read below are never out of range.
					if (values.Count < 3)
						return "The building's crane is too high to fit under the frames.";
					// Rounds the needed clearance up to one decimal and the allowed clearance
					// down, so the message never understates the gap. For example, values[1] =
					// 18.23 gives Ceiling(182.3)/10 = 18.3, and values[2] = 20.37 gives
					// Floor(203.7)/10 = 20.3.
					double needed = Math.Ceiling((double)values[1] * 10) / 10;
					double allowed = Math.Floor((double)values[2] * 10) / 10;
					// Subtracts the fixed offset from the allowed value and then floors to one
					// decimal. With values[2] = 20.37 this is about 20.12, then Floor(201.2)/10 =
					// 20.1, so the suggested crane height is shown as 20.1'.
					double lower = Math.Floor(((double)values[2] - 0.24999999999999994) * 10) / 10;
					return "The building's crane is too high to fit under the designed frames. " +
						   $"The crane needs {needed:0.0}' of clearance including headroom, but the frames only allow {allowed:0.0}'. " +
						   $"Lower the total crane height to {lower:0.0}' or less, or increase the eave height.";
				case ValidationErrorCode.InteriorColumnsConflictWithCrane:
					return "The building can't have interior columns when it has a crane.";
				case ValidationErrorCode.CraneTooWide:
					return "The crane calculations for buildings wider than " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(70 * UnitConstants.Feet) +
						   " must be done manually, please contact your sales person about it.";
				case ValidationErrorCode.StateRequiresStrongerWindFraming:
					// values[1] is the side wall's actual framing type and is printed first, while
					// values[0] is the state's minimum; both must be WindFramingType values.
					return "Side wall's wind framing type " + ((WindFramingType)values[1]).GetEnumDescription() +
						   " doesn't meet the job's state requirement of minimum wind framing type " + ((WindFramingType)values[0]).GetEnumDescription() + ".";
				case ValidationErrorCode.InvalidInteriorColumnPosition:
					return "A frame's interior column must be at least " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(20 * UnitConstants.Feet) +
						   " away from the frame column. Move the interior column away from the frame column or remove the column.";
				case ValidationErrorCode.HangarDoorTooWide:
					// values[0] must be an EndWallBay, whose Width is shown; values[1] is the
					// maximum as a boxed double.
					return "The hangar door wide opening width " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(((EndWallBay)values[0]).Width) +
						   " exceeds the maximum width of " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString((double)values[1]) + ".";
				case ValidationErrorCode.OneSideWallBayBuildingWindFramingRestricted:
					return "A building with one side wall bay without rigid frames may not use portal frames or wind columns. " +
						   "The portal frame/wind column need a rigid frame to attach to. Either use cable bracing or use rigid frames.";
				case ValidationErrorCode.TwoSideWallBayBuildingWindFramingRestricted:
					return "A building with two side wall bays without rigid frames may not use portal frames. " +
						   "A portal frame needs a rigid frame to attach to. Either use cable bracing, wind columns or use rigid frames.";
				case ValidationErrorCode.ParapetNoValleysAllowed:
					// values[1] is a zero-based bay index shown one-based, so index 2 prints as
					// "bay 3". values[0] must be a Wall, whose Side is printed.
					return "In a stepped parapet wall, a bay's parapet height may not be lower than the adjacent bay parapet heights (" + ((Wall)values[0]).Side.ToString() + " wall, bay " + ((int)values[1] + 1).ToString() + "). ";
				case ValidationErrorCode.SteppedParapetTooLow:
					return "In a stepped parapet wall, the parapet bay height must be at least " + unitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitString(6 * UnitConstants.Inches) + " above the roof (" + ((Wall)values[0]).Side.ToString() + " wall, bay " + ((int)values[1] + 1).ToString() + "). ";
				case ValidationErrorCode.NormalParapetTooLow:
					return "In a normal parapet wall, the parapet bay height must be at least " + unitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitString(6 * UnitConstants.Inches) + " above the roof (" + ((Wall)values[0]).Side.ToString() + " wall, bay " + ((int)values[1] + 1).ToString() + "). ";
				case ValidationErrorCode.ParapetBelowEave:
					return "A parapet wall may not be below the eave height (" + ((Wall)values[0]).Side.ToString() + " wall, bay " + ((int)values[1] + 1).ToString() + "). ";
				case ValidationErrorCode.ParapetRoofIntersectionTooCloseToPeak:
					// Only values[0] is read here, because the message names the wall but no bay.
					return "A normal parapet wall that's below the roof peak must intersect the roof at at least " + unitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitString(24 * UnitConstants.Inches) + " away the roof peak (" + ((Wall)values[0]).Side.ToString() + " wall). ";
				case ValidationErrorCode.NormalBelowPeakParapetTooLow:
					return "A normal parapet wall that's below the roof peak must be at least " + unitConverterProvider.SmallDistanceUnitConverter.ToTargetUnitString(6 * UnitConstants.Inches) + " above the low eave (" + ((Wall)values[0]).Side.ToString() + " wall). ";
				case ValidationErrorCode.ParapetTooHigh:
					return "Parapet wall or bay is too high (" + ((Wall)values[0]).Side.ToString() + " wall, bay " + ((int)values[1] + 1).ToString() + "). " +
						"An end wall parapet may be " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(6 * UnitConstants.Feet) + " above the roof peak. ";
				case ValidationErrorCode.ParapetIllegalStartBayIndex:
					// Only values[0] is read, as a Wall; no bay number is printed.
					return "The parapet start bay index must be equal to or less than then end bay index (" + ((Wall)values[0]).Side.ToString() + " wall)";
				case ValidationErrorCode.AllBaysOpenNotAllowed:
					return "Use open wall in stead of making all bays open (" + ((Wall)values[0]).Side.ToString() + " wall).";
				case ValidationErrorCode.PanelShearNotAllowedOnRoofOnly:
					return "Panel shear cannot be used on a roof-only building, choose a different type of bracing on " + ((Wall)values[0]).Side.ToString() + " wall.";
				case ValidationErrorCode.PanelShearNotAllowedOnTallSideWall:
					return "Panel shear cannot be used on a wall that is over " +
						   unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(
							   16 * UnitConstants.Feet) +
						   ", choose a different type of bracing on " + ((Wall)values[0]).Side.ToString() + " wall.";
				case ValidationErrorCode.WindColumnTooHigh:
					return "Wind columns are not economic when the side wall is higher than " +
						   unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(
							   20 * UnitConstants.Feet) +
						   ". Choose another type of wind framing on " +
						   ((Wall)values[0]).Side.ToString() + " wall.";
				case ValidationErrorCode.DoorModelNotAvailable:
					return "Chosen door model is no longer available, choose another door model or door type.";
				case ValidationErrorCode.PartitionWallOutsideBuilding:
					return "Partition wall must be inside the building.";
				case ValidationErrorCode.MezzanineOutsideBuilding:
					return "Mezzanine must be inside the building.";
				case ValidationErrorCode.MezzanineOverlapping:
					return "Mezzanines may not overlap.";
				case ValidationErrorCode.MezzanineTooHigh:
					return "Mezzanine may not be higher than " + unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(UnitConstants.Feet * 10) + " below the low eave.";
				case ValidationErrorCode.BaseConditionMustBeChannelIfUsingAWallLiner:
					return "The base condition must be set to channel if the building has a wall liner.";
				case ValidationErrorCode.NoGutterOnSteepRoof:
					return "Gutters on roofs with a slope equal to or greater than 5:12 requires special pricing. Please call in to get a quote.";
				case ValidationErrorCode.InsufficientGirts:
					return "When specifying girts and using the CBC13 building code, girts must be at 3' 8\", 7' 4\", then every 5' after that.";
				case ValidationErrorCode.OutOfRatioBuildingEndWallMustBeRigid:
					return "If the building is out-of-ratio, taller than it is wide, it must use rigid frames in the endwalls.";
				case ValidationErrorCode.RoofOnlyEndWallMustBeRigid:
					return "Roof-only buildings must use rigid frames in the endwalls.";
				case ValidationErrorCode.RoofOnlySideWallMustHavePortalFrame:
					return "Roof-only buildings must have a portal frame or wind column in the sidewalls.";
				case ValidationErrorCode.NotEnclosedHighWindEndWallMustBeRigid:
					return "Buildings not fully enclosed with high wind speeds must use rigid frames in the endwalls.";
				case ValidationErrorCode.InactiveBuildingCode:
					return "The building code used on this job is no longer supported. If possible, use a newer building code instead. Go to the site address and click the Lookup button next to the zip code.";
				case ValidationErrorCode.InactiveBuildingCodeUpdate:
					return "The building code used on this job is no longer supported, the current building code will be applied.";
				case ValidationErrorCode.EaveExtTooLongForHighSnowLoad:
					// Mixes two converters, distance for the eave limit and weight per area for
					// the snow load, so both must be available on the provider.
					return $"The eave extention cannot exceed {unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(5 * UnitConstants.Feet)} when the ground snow load is over {unitConverterProvider.WeightPerAreaUnitConverter.ToTargetUnitString(20 * UnitConstants.Psf)}.";
				case ValidationErrorCode.EaveExtTooLongForMidSnowLoad:
					return $"The eave extention cannot exceed {unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(10 * UnitConstants.Feet)} when the ground snow load is over {unitConverterProvider.WeightPerAreaUnitConverter.ToTargetUnitString(15 * UnitConstants.Psf)}.";
				case ValidationErrorCode.AllBaysHaveOpeningsShouldUseStrongerFramingType:
					return "All the bays on the sidewall have openings. It is recommended to use Portal Frames or Wind Columns instead of Panel Shear or Diagonal Bracing.";
				case ValidationErrorCode.EndWallMustBeRigidForOversizeOpenings:
					return $"Endwalls with openings over {unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(20 * UnitConstants.Feet)} must have a rigid frame.";
				case ValidationErrorCode.JobSiteZipCodeOutsideDealerRange:
					return "The job site zip code is outside the company's area.";
				case ValidationErrorCode.JobLocationLoadInvalidInput:
					return "Address or ZIP code was invalid. Building loads could not be returned.";
				case ValidationErrorCode.JobLocationLoadGeocodeFallback:
					return "Check address, the geocoding failed. Cached ZIP loads were used instead.";
				case ValidationErrorCode.JobLocationLoadGeocodePartialMatch:
					return "Check address, the exact address could not be found. Loads based on partial match.";
				case ValidationErrorCode.JobLocationLoadAsceFallback:
					return "ASCE service unavailable, cached ZIP loads were used instead.";
				case ValidationErrorCode.JobLocationLoadSpecialCondition:
					return "Location is in a special wind or snow zone, must be verified locally.";
				case ValidationErrorCode.JobSnowLoadCaseStudyEstimate:
					return "The job site is in a snow case study area. The maximum ground snow load is being used as an estimate - verify the actual value with the customer.";
				case ValidationErrorCode.FramedOpeningsOverlap:
					return $"Two openings in the same bay overlap. Stacked openings must be separated vertically by at least {unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(1 * UnitConstants.Feet)}.";
				case ValidationErrorCode.StackedOpeningColumnsTooClose:
					return $"Columns of stacked openings are too close. Columns must either be aligned (shared) or at least {unitConverterProvider.DistanceUnitConverter.ToTargetUnitString(1 * UnitConstants.Feet)} apart.";
				case ValidationErrorCode.NoBuildingsDefined:
					return "Job must have at least one building defined.";
				case ValidationErrorCode.NoMainBuildingDefined:
					return "Job must have at least one main building.";
				case ValidationErrorCode.CannotRemoveLastBuilding:
					return "Cannot remove the last building from a job.";
				case ValidationErrorCode.BuildingHasDependencies:
					return "Cannot remove building because it has attached buildings.";
				case ValidationErrorCode.InvalidParentBuilding:
					return "Building references a parent building that does not exist.";
				case ValidationErrorCode.MultipleMainBuildingsNotAllowed:
					return "Only one main building is allowed per job.";
				case ValidationErrorCode.BuildingHierarchyTooDeep:
					return "Building hierarchy is limited to one level - cannot attach to buildings that are already attached.";
				case ValidationErrorCode.CannotChangeLastMainBuilding:
					return "Cannot change the only main building to a different type.";
				case ValidationErrorCode.AttachedBuildingOutsideParent:
					return "Attached building position extends beyond parent building bounds.";
				case ValidationErrorCode.AttachedBuildingOverlapping:
					return "Attached building overlaps with another attached building.";
				case ValidationErrorCode.AttachedBuildingInvalidPosition:
					return "Attached building position is invalid. The building extends beyond the attachment wall ends.";
				case ValidationErrorCode.LeanToHighEaveExceedsParentWallEave:
					// values[0] is printed through its ToString as the lean-to name, and values[1]
					// and values[2] are heights unboxed as double.
					return $"The high eave of {values[0]} ({unitConverterProvider.DistanceUnitConverter.ToTargetUnitString((double)values[1])}) exceeds the parent wall eave height ({unitConverterProvider.DistanceUnitConverter.ToTargetUnitString((double)values[2])}). Lower the lean-to eave or reduce its roof slope.";
				case ValidationErrorCode.LeanToFrameOverlapsParentOpening:
					// The wall side in values[1] is lower-cased for the sentence, and values[2] is
					// the position along that wall as a double.
					return $"A frame of {values[0]} lands inside an opening on the parent's {values[1].ToString().ToLower()} wall, {unitConverterProvider.DistanceUnitConverter.ToTargetUnitString((double)values[2])} along the wall. Move the lean-to edge or the opening.";
				case ValidationErrorCode.WrappedCornerEaveClearanceTooLow:
					// These lean-to messages print raw doubles in feet with no unit converter: the
					// measured value with one decimal and the minimum as a whole number, so 3.45
					// and 4 show as 3.5' and 4'.
					return $"Wrapped corner ({values[0]}) has only {(double)values[1]:0.0}' of eave clearance from the main building. Needs {(double)values[2]:0}'+.";
				case ValidationErrorCode.LeanToSidewallLengthBelowMinimum:
					return $"Sidewall lean-to {values[0]} is only {(double)values[1]:0.0}' long. Needs {(double)values[2]:0}'+.";
				case ValidationErrorCode.LeanToEndwallOffsetBelowMinimum:
					return $"Endwall lean-to {values[0]} has a corner offset that must be 0 or at least {(double)values[1]:0}'.";
				case ValidationErrorCode.LeanToEndwallSpanBelowMinimum:
					return $"Endwall lean-to {values[0]} spans only {(double)values[1]:0.0}' after corner offsets. Needs {(double)values[2]:0}'+.";
				// Reached by any code without its own case. It prints the enum name and the target
				// type's description, which needs a non-null target.
				default:
					return "Error code: " + errorCode.ToString() +
						   ", target: " + ValidationString.GetDescription(target);
			}
		}
	}
}
