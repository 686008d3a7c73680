/*
 * Applies rules to a building attached as a lean-to to its parent. The lean-to's front-wall eave
 * may not rise above the parent wall it meets, its framelines may not land inside framed openings
 * on that wall, and the connection must meet minimum lengths and offsets. Validate skips anything
 * that is not a lean-to or has no parent or building, then runs the three checks in turn, each
 * appending errors to the shared list. Geometry arrives in meters while the minimums are in feet,
 * so values are converted before comparing.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation.Business
{
	public static class LeanToValidator
	{
		#region Constants

		/// <summary>
		/// Slack in feet for the connection minimums, so a value within a thousandth of a foot of a
		/// limit still passes.
		/// </summary>
		private const double ConnectionToleranceFt = 0.001;
		/// <summary>
		/// Slack in meters for the eave-height comparison.
		/// </summary>
		private const double DistanceTolerance = 1e-05;
		/// <summary>
		/// Multiply feet by FeetToMeters to get meters, and meters by MetersToFeet to get feet.
		/// </summary>
		private const double FeetToMeters = UnitConverter.FeetToMeter;
		private const double MetersToFeet = 1 / UnitConverter.FeetToMeter;

		#endregion

		#region Public Fields

		/// <summary>
		/// Minimums in feet: a front or back lean-to must be at least 10 ft long, each end-wall
		/// offset must be 0 or at least 2 ft, and the parent width left between the offsets must be
		/// at least 8 ft.
		/// </summary>
		public static readonly double MinSidewallLengthFt = 10.0;
		public static readonly double MinEndwallOffsetFt = 2.0;
		public static readonly double MinEndwallSpanFt = 8.0;

		#endregion

		#region Static Fields

		/// <summary>
		/// A hundredth of a foot, held in meters because frame and opening positions are in meters.
		/// </summary>
		private static readonly double FrameOverlapTolerance = 0.01 * FeetToMeters;

		#endregion

		#region Public Methods

		/// <summary>
		/// Needs jobBuilding to carry its parent link; a building that is not a lean-to, or lacks a
		/// parent or either Building, is skipped without any error.
		/// </summary>
		public static void Validate( JobBuilding jobBuilding, List<ValidationError> errors )
		{
			if( jobBuilding.RelationshipType != BuildingRelationshipType.LeanTo )
			{
				return;
			}

			JobBuilding parent = jobBuilding.ParentBuilding;

			if( ( parent == null ) || ( parent.Building == null ) || ( jobBuilding.Building == null ) )
			{
				return;
			}

			ValidateHighEave( jobBuilding, parent, errors );
			ValidateFramesAgainstParentOpenings( jobBuilding, parent, errors );
			ValidateConnectionMinimums( jobBuilding, parent, errors );
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Front and back attachments check the lean-to's own length; left and right attachments
		/// check each offset and the parent width left between them.
		/// </summary>
		private static void ValidateConnectionMinimums( JobBuilding leanTo, JobBuilding parent, List<ValidationError> errors )
		{
			Side attachmentSide = leanTo.AttachmentSide;

			if( attachmentSide == Side.Front || attachmentSide == Side.Back )
			{
				double spanFt = leanTo.Building.Length * MetersToFeet;
				if( spanFt < MinSidewallLengthFt - ConnectionToleranceFt )
				{
					errors.Add( new ValidationError( ValidationErrorCode.LeanToSidewallLengthBelowMinimum, ValidationErrorLevel.Error, new ValidationTarget( ValidationTargetType.Building ), leanTo.GetComputedDisplayName(), spanFt, MinSidewallLengthFt ) );
				}
			}
			else
			{
				// A missing offset counts as flush, 0 ft.
				double startOffsetFt = leanTo.StartOffsetFeet ?? 0.0;
				double endOffsetFt = leanTo.EndOffsetFeet ?? 0.0;

				// Reports only once, even when both offsets fail.
				if( IsOffsetBelowMinimum( startOffsetFt ) || IsOffsetBelowMinimum( endOffsetFt ) )
				{
					errors.Add( new ValidationError( ValidationErrorCode.LeanToEndwallOffsetBelowMinimum, ValidationErrorLevel.Error, new ValidationTarget( ValidationTargetType.Building ), leanTo.GetComputedDisplayName(), MinEndwallOffsetFt ) );
				}

				double parentWidthFt = parent.Building.Width * MetersToFeet;
				// Example: a 40 ft wide parent with offsets of 2 ft and 30 ft leaves 8 ft, which
				// passes; a 31 ft second offset leaves 7 ft and is reported.
				double connectionSpanFt = parentWidthFt - startOffsetFt - endOffsetFt;
				if( connectionSpanFt < MinEndwallSpanFt - ConnectionToleranceFt )
				{
					errors.Add( new ValidationError( ValidationErrorCode.LeanToEndwallSpanBelowMinimum, ValidationErrorLevel.Error, new ValidationTarget( ValidationTargetType.Building ), leanTo.GetComputedDisplayName(), connectionSpanFt, MinEndwallSpanFt ) );
				}
			}
		}

		/// <summary>
		/// Zero, within tolerance, is allowed as a flush start or end; any negative value, or a
		/// positive one under 2 ft, fails. Example: 0 and 2.5 pass, 1.0 and -0.5 fail.
		/// </summary>
		private static bool IsOffsetBelowMinimum( double offsetFt )
		{
			return ( offsetFt < -ConnectionToleranceFt ) || ( offsetFt > ConnectionToleranceFt && offsetFt < MinEndwallOffsetFt - ConnectionToleranceFt );
		}

		/// <summary>
		/// Compares the lean-to's front-wall effective eave with the eave of the parent wall it
		/// attaches to, both in meters.
		/// </summary>
		private static void ValidateHighEave( JobBuilding leanTo, JobBuilding parent, List<ValidationError> errors )
		{
			double parentAllowableEaveMeters = GetParentWallEaveHeight( parent.Building, leanTo.AttachmentSide );
			double leanToEaveMeters = leanTo.Building.FrontWall.EffectiveEaveHeight;

			if( leanToEaveMeters > parentAllowableEaveMeters + DistanceTolerance )
			{
				errors.Add( new ValidationError( ValidationErrorCode.LeanToHighEaveExceedsParentWallEave, ValidationErrorLevel.Error, new ValidationTarget( ValidationTargetType.Building ), leanTo.GetComputedDisplayName(), leanToEaveMeters, parentAllowableEaveMeters ) );
			}
		}

		private static double GetParentWallEaveHeight( Building parentBuilding, Side attachmentSide )
		{
			switch( attachmentSide )
			{
				case Side.Front:
					return parentBuilding.FrontWall.EffectiveEaveHeight;
				case Side.Back:
					return parentBuilding.BackWall.EffectiveEaveHeight;
				// Left and right attachments take the lower of the parent's front and back eaves
				// as the allowed height.
				default:
					return Math.Min( parentBuilding.FrontWall.EffectiveEaveHeight, parentBuilding.BackWall.EffectiveEaveHeight );
			}
		}

		/// <summary>
		/// Maps the lean-to's framelines onto the parent wall, then for each framed opening in each
		/// parent bay checks whether any frameline lies strictly inside it by more than the
		/// tolerance.
		/// </summary>
		private static void ValidateFramesAgainstParentOpenings( JobBuilding leanTo, JobBuilding parent, List<ValidationError> errors )
		{
			Wall parentWall = GetParentWall( parent.Building, leanTo.AttachmentSide );
			List<double> frameOffsets = GetFramelinePositionsOnParentWall( leanTo, parent.Building );

			IList<Bay> parentBays = parentWall.Bays;

			for( int bayIndex = 0; bayIndex < parentBays.Count; bayIndex++ )
			{
				// Opening offsets are relative to their bay, so the bay's left edge turns them
				// into wall positions.
				double bayLeft = parentWall.GetBayLeft( bayIndex );

				IList<FramedOpening> framedOpenings = parentBays[ bayIndex ].FramedOpenings;

				foreach( FramedOpening framedOpening in framedOpenings )
				{
					double openingLeft = bayLeft + framedOpening.Offset;
					double openingRight = openingLeft + framedOpening.Width;

					foreach( double frameOffset in frameOffsets )
					{
						bool overlaps = frameOffset > openingLeft + FrameOverlapTolerance &&
						                frameOffset < openingRight - FrameOverlapTolerance;

						if( overlaps )
						{
							errors.Add( new ValidationError( ValidationErrorCode.LeanToFrameOverlapsParentOpening, ValidationErrorLevel.Error, new ValidationTarget( ValidationTargetType.FramedOpening ), leanTo.GetComputedDisplayName(), leanTo.AttachmentSide, frameOffset, openingLeft, framedOpening.Width ) );
							// One error per opening is enough, so the remaining framelines are not
							// tested against this opening.
							break;
						}
					}
				}
			}
		}

		private static Wall GetParentWall( Building parentBuilding, Side attachmentSide )
		{
			switch( attachmentSide )
			{
				case Side.Front:
					return parentBuilding.FrontWall;
				case Side.Back:
					return parentBuilding.BackWall;
				case Side.Left:
					return parentBuilding.LeftWall;
				default:
					return parentBuilding.RightWall;
			}
		}

		/// <summary>
		/// Maps each lean-to frameline, measured from the lean-to's left end wall, to a distance in
		/// meters along the parent wall it attaches to.
		/// </summary>
		private static List<double> GetFramelinePositionsOnParentWall( JobBuilding leanTo, Building parentBuilding )
		{
			Building childBuilding = leanTo.Building;

			// Frameline distances from the child's left end wall.
			var childFramelineDistances = new List<double>();
			// A building with n roof bays has n + 1 framelines, hence the inclusive bound.
			for( int i = 0; i <= childBuilding.RoofBays.Count; i++ )
			{
				childFramelineDistances.Add( childBuilding.GetFramelineDistanceFromLeftEndWall( i ) );
			}

			var parentOffsets = new List<double>();

			Side attachmentSide = leanTo.AttachmentSide;
			if( attachmentSide == Side.Front || attachmentSide == Side.Back )
			{
				int parentBayCount = parentBuilding.RoofBays.Count;

				// Missing indices default to the parent's full length, and both are clamped into
				// 0..bayCount; a reversed or empty range also falls back to the full length.
				int startIndex = ClampFramelineIndex( leanTo.StartFramelineIndex ?? 0, parentBayCount );
				int endIndex = ClampFramelineIndex( leanTo.EndFramelineIndex ?? parentBayCount, parentBayCount );

				if( endIndex <= startIndex )
				{
					startIndex = 0;
					endIndex = parentBayCount;
				}

				double parentLeftSpan = parentBuilding.GetFramelineDistanceFromLeftEndWall( startIndex );
				double parentRightSpan = parentBuilding.GetFramelineDistanceFromLeftEndWall( endIndex );

				foreach( double childDistance in childFramelineDistances )
				{
					// Front measures back from the right end of the span; Back measures forward
					// from its left end and is then mirrored against the parent length.
					double distanceFromSpanLeft = attachmentSide == Side.Front
						? parentRightSpan - childDistance
						: parentLeftSpan + childDistance;

					parentOffsets.Add( attachmentSide == Side.Front
					                   ? distanceFromSpanLeft
					                   : parentBuilding.Length - distanceFromSpanLeft );
				}
			}
			else
			{
				double parentWidth = parentBuilding.Width;
				double startOffsetMeters = ( leanTo.StartOffsetFeet ?? 0.0 ) * FeetToMeters;
				double endOffsetMeters = ( leanTo.EndOffsetFeet ?? 0.0 ) * FeetToMeters;

				// When the offsets leave no parent width, they are ignored and the framelines are
				// placed from the parent's edge.
				if( parentWidth - startOffsetMeters - endOffsetMeters <= 0.0 )
				{
					startOffsetMeters = 0.0;
					endOffsetMeters = 0.0;
				}

				foreach( double childDistance in childFramelineDistances )
				{
					// The left wall gets the mirrored path; any other end-wall side is measured
					// from the start offset.
					double distanceFromParentLeft = attachmentSide == Side.Left
						? parentWidth - endOffsetMeters - childDistance
						: startOffsetMeters + childDistance;

					parentOffsets.Add( attachmentSide == Side.Left
					                   ? distanceFromParentLeft
					                   : parentWidth - distanceFromParentLeft );
				}
			}

			return parentOffsets;
		}

		/// <summary>
		/// Clamps into 0..bayCount inclusive; for 5 bays, -1 becomes 0 and 7 becomes 5.
		/// </summary>
		private static int ClampFramelineIndex( int framelineIndex, int bayCount )
		{
			return Math.Min( Math.Max( framelineIndex, 0 ), bayCount );
		}

		#endregion
	}
}
