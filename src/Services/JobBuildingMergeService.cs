/*
 * Checks whether a single-building lean-to job can be folded into another job of the same
 * customer, and if so attaches a copy of its building to the target job's main building.
 * MergeSourceBuilding runs the checks in a fixed order: source job, main building, fit on the
 * chosen wall, then overlap with existing lean-tos. After each stage it returns null if the
 * caller's result holds any error. Only then does it create the revision copy, place it and run
 * LeanToValidator. If that passes, it derives the length, detaches the design files, names the
 * building and adds it to the target. Sidewall placement is measured in meters from the left
 * endwall and must land on framelines; endwall placement is a pair of corner insets in feet across
 * the parent's width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Validation;
using ALTENOR.Validation.Business;

namespace ALTENOR.Services
{
   /// <summary>
   /// Merges single-building lean-to jobs of the same customer into one job with multiple buildings: a
   /// source job's lean-to building joins the target job as a lean-to attached to a selectable wall
   /// of the target job's main building.
   /// </summary>
   public class JobBuildingMergeService
   {
      /// <summary>
      /// Slack in meters when matching positions and lengths.
      /// </summary>
      private const double FitTolerance = 0.01;

      /// <summary>
      /// Lean-to offsets on an endwall must be 0 or at least <see cref="LeanToValidator.MinEndwallOffsetFt"/> feet.
      /// Insets closer to 0 than this are snapped to exactly 0.
      /// </summary>
      private const double InsetToleranceFeet = 0.001;
      /// <summary>
      /// Offsets arrive in feet while building lengths, widths and frameline distances are in
      /// meters, so every comparison converts through these two factors.
      /// </summary>
      private const double FeetToMeters = UnitConverter.FeetToMeter;
      private const double MetersToFeet = 1 / UnitConverter.FeetToMeter;
      /// <summary>
      /// Bounds in meters for the source lean-to length; ValidateSourceJob widens them by
      /// FitTolerance on each side and reports them in feet.
      /// </summary>
      private const double MinLeanToLengthMeters = 2.4384;
      private const double MaxLeanToLengthMeters = 243.84;
      /// <summary>
      /// The only instance state, used solely to compute the derived lean-to length after
      /// placement.
      /// </summary>
      private readonly BuildingPositionCalculatorService positionCalculator = new BuildingPositionCalculatorService();

      public JobBuilding GetMainBuilding( Job job )
      {
         if( job == null )
            throw new ArgumentNullException( "job" );

         // Returns the first building marked Main, or null when there is none; callers treat null
         // as "no main building" rather than throwing.
         return job.Buildings.FirstOrDefault( jobBuilding => jobBuilding.RelationshipType == BuildingRelationshipType.Main );
      }


      /// <summary>
      /// Returns the reasons a source job's building cannot be merged into the target job, empty when it can.
      /// </summary>
      public List<string> ValidateSourceJob( Job targetJob, Job sourceJob )
      {
         if( targetJob == null )
            throw new ArgumentNullException( "targetJob" );

         if( sourceJob == null )
            throw new ArgumentNullException( "sourceJob" );

         List<string> errors = new List<string>();

         // Jobs are compared by LogicalId rather than by reference. This check returns at once,
         // because every later check would be meaningless for a self-merge.
         if( sourceJob.LogicalId == targetJob.LogicalId )
         {
            errors.Add( "A job cannot be merged into itself." );
            return errors;
         }

         // Returns early because the next check dereferences both customers.
         if( sourceJob.Customer == null || targetJob.Customer == null )
         {
            errors.Add( "Source job " + sourceJob.JobNumber + " or the target job has no customer; the jobs cannot be compared." );
            return errors;
         }

         // A customer mismatch and an inactive status are accumulated, so one call can report
         // both.
         if( sourceJob.Customer.LogicalId != targetJob.Customer.LogicalId )
            errors.Add( "Source job " + sourceJob.JobNumber + " belongs to a different customer than the target job." );

         if( sourceJob.JobStatus == JobStatus.Inactive )
            errors.Add( "Source job " + sourceJob.JobNumber + " is already inactive." );

         // Zero or several buildings both fail here. The early return matters because the next
         // line indexes Buildings[0], and MergeSourceBuilding relies on the same guarantee.
         if( sourceJob.Buildings.Count != 1 )
         {
            errors.Add( string.Format( "Source job {0} has {1} buildings; only single-building jobs can be merged.", sourceJob.JobNumber, sourceJob.Buildings.Count ) );
            return errors;
         }

         Building sourceBuilding = sourceJob.Buildings[ 0 ].Building;

         if( sourceBuilding == null )
         {
            errors.Add( "Source job " + sourceJob.JobNumber + " has no building data." );
            return errors;
         }

         // The lean-to check and the length check do not return, so a too-long non-lean-to
         // building gets both messages.
         if( !sourceBuilding.IsLeanTo )
            errors.Add( string.Format( "The building on source job {0} is not a lean-to (frame profile is {1}).", sourceJob.JobNumber, sourceBuilding.FrameProfile ) );

         if( sourceBuilding.Length < MinLeanToLengthMeters - FitTolerance || sourceBuilding.Length > MaxLeanToLengthMeters + FitTolerance )
            errors.Add( "The building on source job " + sourceJob.JobNumber + " is " + FormatFeet( sourceBuilding.Length * MetersToFeet )
               + " ft long, outside the supported lean-to length range of " + FormatFeet( MinLeanToLengthMeters * MetersToFeet )
               + " to " + FormatFeet( MaxLeanToLengthMeters * MetersToFeet ) + " ft. Resize it in IQS first." );

         return errors;
      }

      /// <summary>
      /// Design input mismatches, warnings because the target job's values govern the merged building.
      /// </summary>
      public List<string> GetDesignInputWarnings( Job targetJob, Job sourceJob )
      {
         if( targetJob == null )
            throw new ArgumentNullException( "targetJob" );

         if( sourceJob == null )
            throw new ArgumentNullException( "sourceJob" );

         List<string> warnings = new List<string>();
         List<string> designInputDifferences = new List<string>();

         if( sourceJob.BuildingCode != targetJob.BuildingCode )
            designInputDifferences.Add( string.Format( "building code {0} vs {1}", sourceJob.BuildingCode, targetJob.BuildingCode ) );

         // Doubles are compared with a small absolute tolerance so that rounding noise is not
         // reported as a difference.
         if( Math.Abs( sourceJob.WindSpeed - targetJob.WindSpeed ) > 0.00001 )
            designInputDifferences.Add( string.Format( "wind speed {0} vs {1}", sourceJob.WindSpeed, targetJob.WindSpeed ) );

         if( sourceJob.WindExposure != targetJob.WindExposure )
            designInputDifferences.Add( string.Format( "wind exposure {0} vs {1}", sourceJob.WindExposure, targetJob.WindExposure ) );

         if( sourceJob.SeismicZone != targetJob.SeismicZone )
            designInputDifferences.Add( string.Format( "seismic zone {0} vs {1}", sourceJob.SeismicZone, targetJob.SeismicZone ) );

         if( designInputDifferences.Count > 0 )
            warnings.Add( "Source job " + sourceJob.JobNumber + " design inputs differ from the target job (" + string.Join( ", ", designInputDifferences.ToArray() )
               + "); the target job's values now govern the merged building." );

         // Load differences compare the source building against the target's main building; the
         // list comes back empty when either building is missing.
         List<string> loadDifferences = GetBuildingLoadDifferences( targetJob, sourceJob );

         if( loadDifferences.Count > 0 )
            warnings.Add( "Source job " + sourceJob.JobNumber + " building design loads differ from the target's main building (" + string.Join( ", ", loadDifferences.ToArray() )
               + "); review the loads in IQS after the merge." );

         return warnings;
      }

      /// <summary>
      /// Returns the reasons the lean-to cannot be attached at the given side and offset, empty when it can.
      /// </summary>
      public List<string> ValidateAttachment( Building parentBuilding, Building leanToBuilding, Side attachmentSide, double offsetFeet )
      {
         if( parentBuilding == null )
            throw new ArgumentNullException( "parentBuilding" );

         if( leanToBuilding == null )
            throw new ArgumentNullException( "leanToBuilding" );

         List<string> errors = new List<string>();

         // NaN must be rejected before the sign check, because NaN < 0 is false and would
         // otherwise slip through to the fit checks.
         if( double.IsNaN( offsetFeet ) || double.IsInfinity( offsetFeet ) )
         {
            errors.Add( "The offset must be a finite number." );
            return errors;
         }

         if( offsetFeet < 0.0 )
         {
            errors.Add( "The offset cannot be negative." );
            return errors;
         }

         // Only Front and Back are sidewalls; every other Side value is validated as an endwall.
         if( IsSidewall( attachmentSide ) )
            ValidateSidewallAttachment( parentBuilding, leanToBuilding, offsetFeet, errors );
         else
            ValidateEndwallAttachment( parentBuilding, leanToBuilding, offsetFeet, errors );

         return errors;
      }


      /// <summary>
      /// Copies the source job's lean-to building onto the target job's main building, at the given side
      /// and offset in feet, and adds it to the target job. Returns null when the merge is not possible;
      /// the errors and, on success, the merge warnings are added to the supplied result.
      /// </summary>
      public JobBuilding MergeSourceBuilding( Job targetJob, Job sourceJob, Side attachmentSide, double offsetFeet, JobBuildingMergeSourceResult sourceResult )
      {
         if( sourceResult == null )
            throw new ArgumentNullException( "sourceResult" );

         // Null target or source jobs throw inside ValidateSourceJob, so the null checks there
         // cover this method too.
         sourceResult.Errors.AddRange( ValidateSourceJob( targetJob, sourceJob ) );

         // The main building is looked up even when source validation already failed, so both
         // kinds of problem are reported together.
         JobBuilding mainBuilding = GetMainBuilding( targetJob );

         if( mainBuilding == null || mainBuilding.Building == null )
            sourceResult.Errors.Add( "The target job has no main building." );

         // Must return before Buildings[0] is read below, since the source job may not have
         // exactly one non-null building.
         if( sourceResult.Errors.Count > 0 )
            return null;

         Building sourceBuilding = sourceJob.Buildings[ 0 ].Building;

         sourceResult.Errors.AddRange( ValidateAttachment( mainBuilding.Building, sourceBuilding, attachmentSide, offsetFeet ) );

         if( sourceResult.Errors.Count > 0 )
            return null;

         // Overlap is checked only after the attachment is known to fit; it compares wall
         // intervals against lean-tos already on the target job.
         AddOverlapErrors( targetJob, mainBuilding, sourceBuilding, attachmentSide, offsetFeet, sourceResult.Errors );

         if( sourceResult.Errors.Count > 0 )
            return null;

         // Warnings are added before the copy is placed, so if LeanToValidator fails below, the
         // result carries both these warnings and the errors.
         sourceResult.Warnings.AddRange( GetDesignInputWarnings( targetJob, sourceJob ) );

         // The merged building is a new revision copy; this method sets properties only on the
         // copy, never on sourceJob.Buildings[0].
         JobBuilding mergedBuilding = ( JobBuilding )sourceJob.Buildings[ 0 ].CreateNewRevision();

         mergedBuilding.RelationshipType = BuildingRelationshipType.LeanTo;
         mergedBuilding.ParentBuilding = mainBuilding;
         mergedBuilding.AttachmentSide = attachmentSide;

         // Exactly one placement form is set: frameline indexes for a sidewall, corner insets for
         // an endwall. The other pair is nulled so the derived-length calculation and overlap
         // intervals read only the matching one.
         if( IsSidewall( attachmentSide ) )
         {
            double offsetMeters = offsetFeet * FeetToMeters;

            // Uses the same frameline search and tolerance as ValidateSidewallAttachment, which
            // already required both ends to land on a frameline.
            mergedBuilding.StartFramelineIndex = FindFramelineAtDistance( mainBuilding.Building, offsetMeters );
            mergedBuilding.EndFramelineIndex = FindFramelineAtDistance( mainBuilding.Building, offsetMeters + mergedBuilding.Building.Length );
            mergedBuilding.StartOffsetFeet = null;
            mergedBuilding.EndOffsetFeet = null;
         }
         else
         {
            // Example: parent 60 ft wide, offset 10 ft, lean-to 40 ft long gives insets 10 and 10;
            // an offset of 0.0005 ft snaps to 0, giving insets 0 and 20.
            double startInsetFeet = SnapInsetFeet( offsetFeet );

            mergedBuilding.StartOffsetFeet = startInsetFeet;
            mergedBuilding.EndOffsetFeet = GetEndwallEndInsetFeet( mainBuilding.Building, mergedBuilding.Building, startInsetFeet );
            mergedBuilding.StartFramelineIndex = null;
            mergedBuilding.EndFramelineIndex = null;
         }

         List<ValidationError> validationErrors = new List<ValidationError>();

         // Runs on the fully placed copy; its errors are turned into text with a fresh converter
         // provider and the copy is not added to the target job.
         LeanToValidator.Validate( mergedBuilding, validationErrors );

         if( validationErrors.Count > 0 )
         {
            UnitConverterProvider converterProvider = new UnitConverterProvider();

            foreach( ValidationError validationError in validationErrors )
               sourceResult.Errors.Add( "Source job " + sourceJob.JobNumber + ": " + validationError.GetDescription( converterProvider ) + " Fix it in IQS first." );

            return null;
         }

         // The lean-to length is derived from its placement on the main building.
         ApplyDerivedLengthPreservingStructure( mergedBuilding, mainBuilding.Building, attachmentSide );
         // Runs after the length is set. Either the whole copied tree keeps its files with fresh
         // ids, or the tree is dropped and a warning is added.
         DetachDesignDirectoryCopy( mergedBuilding, sourceJob.JobNumber, sourceResult.Warnings );

         // The display name starts from "LT" plus the source job number and is made unique within
         // the target job.
         mergedBuilding.DisplayName = BuildingManagerService.MakeUniqueDisplayName( targetJob, "LT" + sourceJob.JobNumber, null );

         // The flag is only ever switched on here, never off.
         if( !mainBuilding.Building.PreparedForLeanTo )
            mainBuilding.Building.PreparedForLeanTo = true;

         // Adding to the target job is the last step, so every failure path above leaves the
         // target job's building list unchanged.
         targetJob.Buildings.Add( mergedBuilding );

         return mergedBuilding;
      }

      /// <summary>
      /// Sets the lean-to's length derived from its position on the parent building while the building
      /// is deactivated, then activates it again.
      /// </summary>
      private void ApplyDerivedLengthPreservingStructure( JobBuilding mergedBuilding, Building parentBuilding, Side attachmentSide )
      {
         // The calculator receives whichever pair is set, frameline indexes or insets; the other
         // pair is null.
         double derivedLength = positionCalculator.GetLeanToDerivedLength( parentBuilding, attachmentSide, mergedBuilding.StartFramelineIndex,
            mergedBuilding.EndFramelineIndex, mergedBuilding.StartOffsetFeet, mergedBuilding.EndOffsetFeet );

         // The finally block reactivates the building even if setting Length throws, so the
         // building is never left deactivated.
         mergedBuilding.Building.Deactivate();

         try
         {
            mergedBuilding.Building.Length = derivedLength;
         }
         finally
         {
            mergedBuilding.Building.Activate();
         }
      }

      /// <summary>
      /// The revision copy carries the source job's design directory tree. Its rows get their ids reset so
      /// they are saved as new rows; a tree holding a file without contents is dropped with a warning.
      /// </summary>
      private static void DetachDesignDirectoryCopy( JobBuilding mergedBuilding, string sourceJobNumber, List<string> warnings )
      {
         FileNode designDirectory = mergedBuilding.DesignDirectory;

         if( designDirectory == null )
            return;

         // All or nothing: a single file without contents anywhere in the tree drops the entire
         // design directory from the copy.
         if( !HasFileWithoutContents( designDirectory ) )
            ResetFileNodeIds( designDirectory );
         else
         {
            mergedBuilding.DesignDirectory = null;
            warnings.Add( "The design files of source job " + sourceJobNumber + " could not be loaded, so they were not copied; the inactive source job keeps the originals and the next MBS run regenerates the target's design files." );
         }
      }

      /// <summary>
      /// Whether the tree holds a file whose contents are not loaded.
      /// </summary>
      private static bool HasFileWithoutContents( FileNode fileNode )
      {
         // Only non-directory nodes are checked for contents, either flag counting as missing; the
         // depth-first search stops at the first such file.
         if( !fileNode.IsDirectory && ( !fileNode.ContentsLoaded || fileNode.Bytes == null ) )
            return true;

         foreach( FileNode child in fileNode.Children )
            if( HasFileWithoutContents( child ) )
               return true;

         return false;
      }

      /// <summary>
      /// Clears the logical id and the id of every copied row, so the copies are saved as new rows.
      /// </summary>
      private static void ResetFileNodeIds( FileNode fileNode )
      {
         // Both ids are cleared on this node and, recursively, on every descendant.
         fileNode.LogicalId = Guid.Empty;
         fileNode.Id = Guid.Empty;

         foreach( FileNode child in fileNode.Children )
            ResetFileNodeIds( child );
      }

      /// <summary>
      /// Adds an error for every existing lean-to on the same side of the target job's main building that
      /// shares wall space with the new lean-to.
      /// </summary>
      private static void AddOverlapErrors( Job targetJob, JobBuilding mainBuilding, Building leanToBuilding, Side attachmentSide, double offsetFeet, List<string> errors )
      {
         double newStart;
         double newEnd;

         // Both branches measure in meters from the start of the wall and use the source
         // building's length. The endwall start is snapped the same way as in MergeSourceBuilding,
         // so the interval matches the placement that will be stored.
         if( IsSidewall( attachmentSide ) )
         {
            newStart = offsetFeet * FeetToMeters;
            newEnd = newStart + leanToBuilding.Length;
         }
         else
         {
            newStart = SnapInsetFeet( offsetFeet ) * FeetToMeters;
            newEnd = newStart + leanToBuilding.Length;
         }

         // The new lean-to is not yet in targetJob.Buildings, so it is never compared with itself.
         foreach( JobBuilding jobBuilding in targetJob.Buildings )
         {
            // Only lean-tos on the same parent and the same side can share wall space.
            if( jobBuilding.RelationshipType != BuildingRelationshipType.LeanTo
               || jobBuilding.ParentBuilding != mainBuilding
               || jobBuilding.AttachmentSide != attachmentSide )
            {
               continue;
            }

            double existingStart;
            double existingEnd;

            GetLeanToWallInterval( mainBuilding.Building, jobBuilding, out existingStart, out existingEnd );

            // The overlap is negative for disjoint intervals and zero for touching ones. Example:
            // new 0–6 m against existing 6–12 m gives 0 and is allowed; new 0–7 m gives 1 m, which
            // exceeds FitTolerance and is an error.
            double overlap = Math.Min( newEnd, existingEnd ) - Math.Max( newStart, existingStart );

            if( overlap > FitTolerance )
               errors.Add( "The lean-to overlaps the existing lean-to '" + jobBuilding.GetComputedDisplayName() + "' "
                  + string.Format( "on the {0} wall. Choose a different wall or offset.", attachmentSide ) );
         }
      }

      /// <summary>
      /// The interval of a lean-to along its parent's attachment wall, in meters.
      /// </summary>
      private static void GetLeanToWallInterval( Building parentBuilding, JobBuilding leanTo, out double start, out double end )
      {
         if( IsSidewall( leanTo.AttachmentSide ) )
         {
            // Framelines are numbered 0 through RoofBays.Count, so the last index equals the bay
            // count.
            int lastFrameline = parentBuilding.RoofBays.Count;

            // A missing start or end index defaults to the first or last frameline, so an unset
            // lean-to is taken to span the whole sidewall.
            start = parentBuilding.GetFramelineDistanceFromLeftEndWall( leanTo.StartFramelineIndex ?? 0 );
            end = parentBuilding.GetFramelineDistanceFromLeftEndWall( leanTo.EndFramelineIndex ?? lastFrameline );
         }
         else
         {
            // Missing insets count as 0. The end is measured back from the far corner, so insets
            // of 10 and 10 ft on a 60 ft wide parent give an interval from 10 to 50 ft, in meters.
            start = leanTo.StartOffsetFeet.GetValueOrDefault() * FeetToMeters;
            end = parentBuilding.Width - leanTo.EndOffsetFeet.GetValueOrDefault() * FeetToMeters;
         }
      }

      /// <summary>
      /// Compares four loads between the single source building and the target's main building with
      /// the same tolerance as the job inputs. It returns only the names of the loads that differ,
      /// and an empty list when either building is missing.
      /// </summary>
      private List<string> GetBuildingLoadDifferences( Job targetJob, Job sourceJob )
      {
         List<string> differences = new List<string>();

         JobBuilding targetMainBuilding = GetMainBuilding( targetJob );
         Building sourceBuilding = sourceJob.Buildings.Count == 1 ? sourceJob.Buildings[ 0 ].Building : null;

         if( targetMainBuilding == null || targetMainBuilding.Building == null || sourceBuilding == null )
            return differences;

         Building targetBuilding = targetMainBuilding.Building;

         if( Math.Abs( sourceBuilding.DeadLoad - targetBuilding.DeadLoad ) > 0.00001 )
            differences.Add( "dead load" );

         if( Math.Abs( sourceBuilding.LiveLoad - targetBuilding.LiveLoad ) > 0.00001 )
            differences.Add( "live load" );

         if( Math.Abs( sourceBuilding.CollateralLoad - targetBuilding.CollateralLoad ) > 0.00001 )
            differences.Add( "collateral load" );

         if( Math.Abs( sourceBuilding.GroundSnowLoad - targetBuilding.GroundSnowLoad ) > 0.00001 )
            differences.Add( "ground snow load" );

         return differences;
      }

      private static bool IsSidewall( Side side )
      {
         return side == Side.Front || side == Side.Back;
      }

      /// <summary>
      /// Checks fit first and returns on failure, because frameline alignment is pointless for a
      /// lean-to longer than the remaining wall. Example: parent framelines at 0, 25 and 50 ft with
      /// offset 0 and a 25 ft lean-to passes; a 30 ft lean-to fits the wall but has no end
      /// frameline, so the error lists "0, 25, 50".
      /// </summary>
      private static void ValidateSidewallAttachment( Building parentBuilding, Building leanToBuilding, double offsetFeet, List<string> errors )
      {
         double offsetMeters = offsetFeet * FeetToMeters;
         double leanToLength = leanToBuilding.Length;
         double leanToLengthFeet = leanToLength * MetersToFeet;
         double parentLengthFeet = parentBuilding.Length * MetersToFeet;

         // FitTolerance lets a lean-to that ends within a centimeter past the parent's end still
         // count as fitting.
         if( offsetMeters + leanToLength > parentBuilding.Length + FitTolerance )
         {
            errors.Add( "The lean-to is " + FormatFeet( leanToLengthFeet ) + " ft long and does not fit on the " + FormatFeet( parentLengthFeet )
               + " ft main building sidewall at an offset of " + FormatFeet( offsetFeet ) + " ft. Resize the lean-to in IQS first." );
            return;
         }

         int? startFraming = FindFramelineAtDistance( parentBuilding, offsetMeters );
         int? endFraming = FindFramelineAtDistance( parentBuilding, offsetMeters + leanToLength );

         if( startFraming == null || endFraming == null )
            errors.Add( "The lean-to span " + FormatFeet( offsetFeet ) + " ft to " + FormatFeet( offsetFeet + leanToLengthFeet )
               + " ft does not align with the main building framelines (at " + GetFramelinePositionsFeet( parentBuilding ) + " ft). A sidewall lean-to must start and end on a frameline; adjust the lean-to length, the offset, or the main building bay spacing in IQS first." );
      }

      /// <summary>
      /// Fit is judged by the snapped end inset: a result of -0.0005 ft snaps to 0 and fits, while
      /// -0.01 ft fails. Each inset is then checked separately against the endwall minimum.
      /// </summary>
      private static void ValidateEndwallAttachment( Building parentBuilding, Building leanToBuilding, double offsetFeet, List<string> errors )
      {
         double leanToLengthFeet = leanToBuilding.Length * MetersToFeet;
         double parentWidthFeet = parentBuilding.Width * MetersToFeet;
         double startInsetFeet = SnapInsetFeet( offsetFeet );
         double endInsetFeet = GetEndwallEndInsetFeet( parentBuilding, leanToBuilding, startInsetFeet );

         if( endInsetFeet < 0.0 )
         {
            errors.Add( "The lean-to is " + FormatFeet( leanToLengthFeet ) + " ft long and does not fit on the " + FormatFeet( parentWidthFeet )
               + " ft main building endwall at an offset of " + FormatFeet( offsetFeet ) + " ft. Resize the lean-to in IQS first." );
            return;
         }

         if( !IsValidEndwallInset( startInsetFeet ) || !IsValidEndwallInset( endInsetFeet ) )
            errors.Add( "The lean-to corner insets come out to " + FormatFeet( startInsetFeet ) + " ft and " + FormatFeet( endInsetFeet )
               + " ft; each inset must be 0 or at least " + FormatFeet( LeanToValidator.MinEndwallOffsetFt ) + " ft. Adjust the lean-to length or the offset." );
      }

      private static double SnapInsetFeet( double insetFeet )
      {
         // Snaps in both directions, so tiny negative values from rounding also become exactly 0.
         return Math.Abs( insetFeet ) <= InsetToleranceFeet ? 0.0 : insetFeet;
      }

      private static double GetEndwallEndInsetFeet( Building parentBuilding, Building leanToBuilding, double offsetFeet )
      {
         double parentWidthFeet = parentBuilding.Width * MetersToFeet;
         double leanToLengthFeet = leanToBuilding.Length * MetersToFeet;

         // End inset in feet is the parent width minus the start inset minus the lean-to length; a
         // negative result means the lean-to runs past the far corner.
         return SnapInsetFeet( parentWidthFeet - offsetFeet - leanToLengthFeet );
      }

      private static bool IsValidEndwallInset( double insetFeet )
      {
         // An inset of 0 is valid, as is any inset at or above the minimum less the same
         // tolerance; values between are rejected.
         return Math.Abs( insetFeet ) <= InsetToleranceFeet || insetFeet >= LeanToValidator.MinEndwallOffsetFt - InsetToleranceFeet;
      }

      /// <summary>
      /// Scans framelines from index 0 to RoofBays.Count inclusive and returns the first one within
      /// FitTolerance of the distance, or null when none matches.
      /// </summary>
      private static int? FindFramelineAtDistance( Building parentBuilding, double distanceMeters )
      {
         int lastFrameline = parentBuilding.RoofBays.Count;

         for( int index = 0; index <= lastFrameline; index++ )
         {
            if( Math.Abs( parentBuilding.GetFramelineDistanceFromLeftEndWall( index ) - distanceMeters ) <= FitTolerance )
               return index;
         }

         return null;
      }

      /// <summary>
      /// Lists every frameline position in feet for the misalignment error, in the same index order
      /// as FindFramelineAtDistance.
      /// </summary>
      private static string GetFramelinePositionsFeet( Building parentBuilding )
      {
         List<string> positions = new List<string>();
         int lastFrameline = parentBuilding.RoofBays.Count;

         for( int index = 0; index <= lastFrameline; index++ )
            positions.Add( FormatFeet( parentBuilding.GetFramelineDistanceFromLeftEndWall( index ) * MetersToFeet ) );

         return string.Join( ", ", positions.ToArray() );
      }

      private static string FormatFeet( double feet )
      {
         // At most two decimals with trailing zeros dropped, and the invariant culture keeps the
         // period as the decimal separator whatever the user's locale.
         return feet.ToString( "0.##", CultureInfo.InvariantCulture );
      }
   }
}
