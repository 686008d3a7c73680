using System;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Validation.Business;

namespace ALTENOR.Services
{
   /// <summary>
   /// Keeps the lean-tos of a wrapped corner synchronized with each other.
   /// </summary>
   /// <remarks>
   /// The lean-tos forming a multi-corner building form a chain, and their shared dimensions must agree for
   /// the render and export to represent the corner as a single enclosed building.
   /// </remarks>
   /// <example>
   /// <code>
   /// // After the user edits one lean-to of a wrapped corner:
   /// WrappedCornerSyncService.SyncConnectedLeanTos(job, editedLeanTo);
   /// </code>
   /// </example>
   public static class WrappedCornerSyncService
   {
      /// <summary>
      /// Measured dimensions of a wrapped corner lean-to.
      /// </summary>
      private class LeanToDimensions
      {
         public double Width;
         public double FrontRoofSlope;
         public double BackRoofSlope;
         public double FrontEaveHeight;
         public double BackEaveHeight;

         public static LeanToDimensions Capture(Building building)
         {
            LeanToDimensions dimensions = new LeanToDimensions();
            dimensions.Width = building.Width;
            dimensions.FrontRoofSlope = building.FrontRoofSlope;
            dimensions.BackRoofSlope = building.BackRoofSlope;
            dimensions.FrontEaveHeight = building.FrontWall.EaveHeight;
            dimensions.BackEaveHeight = building.BackWall.EaveHeight;
            return dimensions;
         }
      }

      [ThreadStatic]
      private static bool syncing;

      /// <summary>
      /// Copies the dimensions of a wrapped-corner lean-to to every other wrapped-corner lean-to in its chain.
      /// </summary>
      public static void SyncConnectedLeanTos(Job job, JobBuilding editedLeanTo)
      {
         // Flag set while copying, so edits made by CopyDimensions that raise change handlers do
         // not start a second propagation.
         if (syncing)
         {
            return;
         }

         HashSet<JobBuilding> connected = ResolveConnectedLeanTos(job, editedLeanTo);
         if (connected.Count == 0)
         {
            return;
         }

         syncing = true;
         try
         {
            foreach (JobBuilding leanTo in connected)
            {
               // ResolveConnectedLeanTos leaves out the edited lean-to, so it is only read from
               // and never written to here.
               CopyDimensions(editedLeanTo.Building, leanTo.Building);
            }
         }
         finally
         {
            syncing = false;
         }
      }

      /// <summary>
      /// Propagates an endwall-class value of a wrapped-corner lean-to to its chain siblings.
      /// </summary>
      public static void SyncConnectedLeanToOpenState(Job job, JobBuilding editedLeanTo)
      {
         HashSet<JobBuilding> connected = ResolveConnectedLeanTos(job, editedLeanTo);
         if (connected.Count == 0)
         {
            return;
         }

         // Every wall in the chain gets one open or closed value derived from the edited lean-to,
         // whatever its individual walls were.
         bool value = WrappedCornerValidator.DerivePreset(editedLeanTo.Building) == "open";

         foreach (JobBuilding leanTo in connected)
         {
            leanTo.Building.BackWall.IsOpen = value;
            leanTo.Building.LeftWall.IsOpen = value;
            leanTo.Building.RightWall.IsOpen = value;
            BuildingManagerService.NormalizeSheetingAndFraming(leanTo.Building);
         }

         // Wrapped ends are reopened afterwards, because the pass above can close a wall that
         // should stay open at the corner.
         OpenWrappedEndWalls(job, editedLeanTo.ParentBuilding);
      }

      /// <summary>
      /// Converts the wrapped end of every active corner's two lean-tos to an open wall for the complete opening.
      /// </summary>
      /// <param name="job">The job containing the corner building</param>
      /// <param name="root">The building the corner lean-tos attach to</param>
      /// <returns>True when at least one wrapped end wall was changed</returns>
      public static bool OpenWrappedEndWalls(Job job, JobBuilding root)
      {
         if (job == null || root == null || root.Building == null)
         {
            return false;
         }

         bool changed = false;
         foreach (CornerLeanToPair pair in WrappedCornerValidator.GetActiveCornerLeanTos(job, root))
         {
            string cornerId = WrapCornerLeanToFactory.GetCornerId(pair);
            changed |= OpenWrappedEndWall(pair.Sidewall.Building,
               WrappedCornerValidator.SidewallWrappedEnd(cornerId));
            changed |= OpenWrappedEndWall(pair.Endwall.Building,
               WrappedCornerValidator.EndwallWrappedEnd(cornerId));
         }

         return changed;
      }

      /// <summary>
      /// Closes only wrapped ends selected by a change to <see cref="Building.WrappedCorners"/>.
      /// </summary>
      public static bool CloseWrappedEndWalls(Job job, JobBuilding root, WrappedCorners clearedCorners)
      {
         if (job == null || root == null || root.Building == null || clearedCorners == WrappedCorners.None)
         {
            return false;
         }

         bool changed = false;
         foreach (string cornerId in WrappedCornerValidator.GetAllCornerIds())
         {
            WrappedCorners flag = WrappedCornerValidator.FlagFor(cornerId);
            // Each corner must be fully contained in the cleared flags; corners that are still
            // wrapped keep their ends as they are.
            if ((clearedCorners & flag) != flag)
            {
               continue;
            }

            JobBuilding sidewall = WrappedCornerValidator.LeanToAttachedTo(
               job, root, WrappedCornerValidator.CornerSidewall(cornerId));
            JobBuilding endwall = WrappedCornerValidator.LeanToAttachedTo(
               job, root, WrappedCornerValidator.CornerEndwall(cornerId));

            // Either lean-to may already be gone, for example when it was removed, so each side is
            // closed on its own.
            if (sidewall != null)
            {
               changed |= CloseWrappedEndWall(sidewall.Building,
                  WrappedCornerValidator.SidewallWrappedEnd(cornerId));
            }

            if (endwall != null)
            {
               changed |= CloseWrappedEndWall(endwall.Building,
                  WrappedCornerValidator.EndwallWrappedEnd(cornerId));
            }
         }

         return changed;
      }

      /// <summary>
      /// Clears every corner formed by the removed lean-to and closes its wrapped ends.
      /// </summary>
      public static void ClearCornersInvolving(Job job, JobBuilding removedLeanTo)
      {
         if (job == null || removedLeanTo == null ||
             removedLeanTo.RelationshipType != BuildingRelationshipType.LeanTo)
         {
            return;
         }

         JobBuilding root = removedLeanTo.ParentBuilding;
         if (root == null || root.Building == null || root.Building.WrappedCorners == WrappedCorners.None)
         {
            return;
         }

         System.Collections.Generic.List<CornerLeanToPair> remainingPairs =
            WrappedCornerValidator.GetActiveCornerLeanTos(job, root);
         WrappedCorners cleared = WrappedCorners.None;

         foreach (CornerLeanToPair pair in remainingPairs)
         {
            // Only corners that use the removed lean-to are cleared; other corners of the same
            // root stay intact.
            if (!ReferenceEquals(pair.Sidewall, removedLeanTo) && !ReferenceEquals(pair.Endwall, removedLeanTo))
            {
               continue;
            }

            cleared |= WrappedCornerValidator.FlagFor(WrapCornerLeanToFactory.GetCornerId(pair));
         }

         if (cleared == WrappedCorners.None)
         {
            return;
         }

         // The flags are cleared before the ends are closed, so the closed walls agree with the
         // root's corner state.
         root.Building.WrappedCorners &= ~cleared;
         CloseWrappedEndWalls(job, root, cleared);
      }

      private static bool OpenWrappedEndWall(Building building, Side wrappedEnd)
      {
         if (building.IsRoofOnly())
         {
            return false;
         }

         Wall wall = building.GetWall(wrappedEnd);
         // A wall holding a framed opening is left exactly as it is, and the pair counts it as
         // unchanged.
         if (WallHasFramedOpening(wall))
         {
            return false;
         }

         bool changed = false;
         if (!wall.IsOpen)
         {
            wall.IsOpen = true;
            changed = true;
         }

         if (!wall.RemoveTrim)
         {
            wall.RemoveTrim = true;
            changed = true;
         }

         // An opened end means the building can no longer be fully sheeted, so only that type is
         // downgraded.
         if (building.BuildingType == BuildingType.FullySheeted)
         {
            building.BuildingType = BuildingType.PartiallySheetedToBeEnclosed;
            changed = true;
         }

         return changed;
      }

      private static bool CloseWrappedEndWall(Building building, Side wrappedEnd)
      {
         Wall wall = building.GetWall(wrappedEnd);
         bool changed = false;

         // Trim is restored even on roof-only buildings; only the open state depends on there
         // being walls.
         if (wall.RemoveTrim)
         {
            wall.RemoveTrim = false;
            changed = true;
         }

         if (building.IsRoofOnly())
         {
            return changed;
         }

         if (wall.IsOpen)
         {
            wall.IsOpen = false;
            changed = true;
         }

         // Normalization runs only when something changed, so a no-op close leaves the sheeting
         // untouched.
         if (!changed)
         {
            return false;
         }

         BuildingManagerService.NormalizeSheetingAndFraming(building);
         return true;
      }

      private static bool WallHasFramedOpening(Wall wall)
      {
         foreach (Bay bay in wall.Bays)
         {
            if (bay.FramedOpenings.Count > 0)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Copies the finish (trim/metal) colors of a wrapped-corner lean-to to every other wrapped-corner lean-to
      /// in its chain.
      /// </summary>
      /// <param name="job">The job containing the corner building</param>
      /// <param name="editedLeanTo">The wrapped-corner lean-to whose finishes were edited</param>
      public static void SyncConnectedLeanToFinishes(Job job, JobBuilding editedLeanTo)
      {
         if (syncing)
         {
            return;
         }

         HashSet<JobBuilding> connected = ResolveConnectedLeanTos(job, editedLeanTo);
         if (connected.Count == 0)
         {
            return;
         }

         syncing = true;
         try
         {
            foreach (JobBuilding leanTo in connected)
            {
               CopyFinishes(editedLeanTo.Building, leanTo.Building);
            }
         }
         finally
         {
            syncing = false;
         }
      }

      /// <summary>
      /// Matches a wrapped corner's endwall lean-to to its sidewall lean-to and re-propagates the shared
      /// dimensions to the rest of the chain.
      /// </summary>
      public static bool MatchCornerLeanToDimensions(Job job, JobBuilding root, string cornerId)
      {
         JobBuilding sidewallLeanTo;
         JobBuilding endwallLeanTo;
         if (!TryResolveCornerLeanTos(job, root, cornerId, out sidewallLeanTo, out endwallLeanTo))
         {
            return false;
         }

         CopyDimensions(sidewallLeanTo.Building, endwallLeanTo.Building);
         // The endwall lean-to is passed as the edited one so the sidewall's values reach the rest
         // of the chain through it.
         SyncConnectedLeanTos(job, endwallLeanTo);
         return true;
      }

      /// <summary>
      /// Returns the reason a wrapped corner cannot be matched to its sidewall lean-to, or null when it can.
      /// </summary>
      public static string GetCornerMatchBlocker(Job job, JobBuilding root, string cornerId)
      {
         JobBuilding sidewallLeanTo;
         JobBuilding endwallLeanTo;
         if (!TryResolveCornerLeanTos(job, root, cornerId, out sidewallLeanTo, out endwallLeanTo))
         {
            return "The corner is missing one of its lean-tos.";
         }

         Building endwall = endwallLeanTo.Building;
         LeanToDimensions source = LeanToDimensions.Capture(sidewallLeanTo.Building);

         // The width must lie within this range; the small tolerance on each bound lets values at
         // the limits pass.
         if (source.Width < 2.43839 ||
             source.Width > 12.19201)
         {
            return "The sidewall lean-to's depth is outside the range a lean-to may take.";
         }

         double frontEaveMinimum = endwall.FrontWall.GetMinEaveHeight();
         // A tolerance of 1e-05 keeps eave heights that equal the minimum up to floating point
         // from being rejected.
         if (source.FrontEaveHeight < frontEaveMinimum - 1e-05)
         {
            return $"The endwall lean-to's front wall needs an eave of at least {WrappedCornerValidator.FeetText(frontEaveMinimum)}" +
               $" to clear its openings, but the sidewall lean-to's eave is {WrappedCornerValidator.FeetText(source.FrontEaveHeight)}.";
         }

         double backEaveMinimum = endwall.BackWall.GetMinEaveHeight();
         if (source.BackEaveHeight < backEaveMinimum - 1e-05)
         {
            return $"The endwall lean-to's back wall needs an eave of at least {WrappedCornerValidator.FeetText(backEaveMinimum)}" +
               $" to clear its openings, but the sidewall lean-to's dimensions give it {WrappedCornerValidator.FeetText(source.BackEaveHeight)}.";
         }

         if (endwall.IsSingleSlope())
         {
            // This is the steepest back slope that keeps the back eave at its minimum. For
            // example, with a front eave of 4, a minimum of 3.5 and a width of 6, the slope may be
            // at most 0.0833.
            double backRoofSlopeMaximum = (source.FrontEaveHeight - backEaveMinimum) / source.Width;
            // Fails when even the maximum is below a 1/24 slope, or when the source's own back
            // slope is above the maximum.
            if (backRoofSlopeMaximum + 1e-05 < 1.0 / 24.0 ||
                source.BackRoofSlope - 1e-05 > backRoofSlopeMaximum)
            {
               return "The sidewall lean-to's dimensions leave the endwall lean-to no legal roof slope.";
            }
         }

         return null;
      }

      /// <summary>
      /// Returns true when matching a wrapped-corner endwall lean-to's depth to its sidewall lean-to would change
      /// it while the endwall lean-to carries an endwall opening or a parapet.
      /// </summary>
      public static bool CornerMatchDiscardsEndWallFeatures(Job job, JobBuilding root, string cornerId)
      {
         JobBuilding sidewallLeanTo;
         JobBuilding endwallLeanTo;
         if (!TryResolveCornerLeanTos(job, root, cornerId, out sidewallLeanTo, out endwallLeanTo))
         {
            return false;
         }

         Building endwall = endwallLeanTo.Building;

         // Features are only at risk when the widths differ; equal widths within 1e-05 leave the
         // endwall lean-to unchanged.
         if (Math.Abs(sidewallLeanTo.Building.Width - endwall.Width) <= 1e-05)
         {
            return false;
         }

         return HasEndWallOpening(endwall) || HasParapet(endwall);
      }

      private static bool TryResolveCornerLeanTos(Job job, JobBuilding root, string cornerId,
         out JobBuilding sidewallLeanTo, out JobBuilding endwallLeanTo)
      {
         sidewallLeanTo = null;
         endwallLeanTo = null;

         if (job == null || root == null)
         {
            return false;
         }

         sidewallLeanTo = WrappedCornerValidator.LeanToAttachedTo(job, root,
            WrappedCornerValidator.CornerSidewall(cornerId));
         endwallLeanTo = WrappedCornerValidator.LeanToAttachedTo(job, root,
            WrappedCornerValidator.CornerEndwall(cornerId));
         return sidewallLeanTo != null && endwallLeanTo != null;
      }

      private static bool HasEndWallOpening(Building building)
      {
         foreach (Wall endWall in new Wall[] { building.LeftWall, building.RightWall })
         {
            foreach (Bay bay in endWall.Bays)
            {
               if (bay.FramedOpenings.Count > 0)
               {
                  return true;
               }
            }
         }

         return false;
      }

      private static bool HasParapet(Building building)
      {
         return building.LeftWall.IsParapet || building.RightWall.IsParapet ||
            building.FrontWall.IsParapet || building.BackWall.IsParapet;
      }

      /// <summary>
      /// Returns the wrapped-corner lean-tos connected to the edited lean-to, or an empty set when it is not
      /// a lean-to of a building with wrapped corners.
      /// </summary>
      /// <param name="job">The job containing the corner building</param>
      /// <param name="editedLeanTo">The wrapped-corner lean-to that was edited</param>
      /// <returns>The connected wrapped-corner lean-tos, excluding the edited one</returns>
      private static HashSet<JobBuilding> ResolveConnectedLeanTos(Job job, JobBuilding editedLeanTo)
      {
         if (job == null || editedLeanTo == null ||
             editedLeanTo.RelationshipType != BuildingRelationshipType.LeanTo)
         {
            return new HashSet<JobBuilding>();
         }

         JobBuilding root = editedLeanTo.ParentBuilding;
         if (root == null || root.Building == null || root.Building.WrappedCorners == WrappedCorners.None)
         {
            return new HashSet<JobBuilding>();
         }

         return FindConnectedLeanTos(job, root, editedLeanTo);
      }

      /// <summary>
      /// Finds the transitive chain of wrapped-corner lean-tos connected to the edited lean-to.
      /// </summary>
      /// <param name="job">The job containing the corner building</param>
      /// <param name="root">The corner building the lean-tos attach to</param>
      /// <param name="editedLeanTo">The lean-to whose dimensions were edited</param>
      /// <returns>The connected wrapped-corner lean-tos, excluding the edited one</returns>
      private static HashSet<JobBuilding> FindConnectedLeanTos(Job job, JobBuilding root, JobBuilding editedLeanTo)
      {
         List<CornerLeanToPair> pairs = WrappedCornerValidator.GetActiveCornerLeanTos(job, root);

         HashSet<JobBuilding> connected = new HashSet<JobBuilding>();
         // The edited lean-to is seeded into the visited set so that traversal never returns to
         // it; it is removed again before returning.
         connected.Add(editedLeanTo);

         Queue<JobBuilding> pending = new Queue<JobBuilding>();
         pending.Enqueue(editedLeanTo);

         // A breadth-first walk over corner pairs collects the lean-tos linked through shared
         // corners. For example, lean-tos A–B and B–C give {B, C} when A is edited.
         while (pending.Count > 0)
         {
            JobBuilding current = pending.Dequeue();

            foreach (CornerLeanToPair pair in pairs)
            {
               JobBuilding neighbor = Neighbor(pair, current);
               if (neighbor != null && !connected.Contains(neighbor))
               {
                  connected.Add(neighbor);
                  pending.Enqueue(neighbor);
               }
            }
         }

         connected.Remove(editedLeanTo);
         return connected;
      }

      /// <summary>
      /// Returns the other lean-to of a corner pair, or null when the node is not part of the pair.
      /// </summary>
      private static JobBuilding Neighbor(CornerLeanToPair edge, JobBuilding node)
      {
         if (ReferenceEquals(edge.Sidewall, node))
         {
            return edge.Endwall;
         }

         if (ReferenceEquals(edge.Endwall, node))
         {
            return edge.Sidewall;
         }

         return null;
      }

      private static void CopyDimensions(Building source, Building target)
      {
         ApplyDimensions(target, LeanToDimensions.Capture(source));
      }

      /// <summary>
      /// Applies captured lean-to dimensions, setting the front wall eave height on the correct side of a width
      /// change.
      /// </summary>
      private static void ApplyDimensions(Building target, LeanToDimensions dimensions)
      {
         target.FrontRoofSlope = dimensions.FrontRoofSlope;
         target.BackRoofSlope = dimensions.BackRoofSlope;

         // The eave height is set before the width when the width grows, and after it when the
         // width shrinks, so each step stays within what the intermediate width allows.
         if (dimensions.Width >= target.Width)
         {
            target.FrontWall.EaveHeight = dimensions.FrontEaveHeight;
            target.Width = dimensions.Width;
         }
         else
         {
            target.Width = dimensions.Width;
            target.FrontWall.EaveHeight = dimensions.FrontEaveHeight;
         }

         // The back eave is set last, once width and slopes have their final values.
         target.BackWall.EaveHeight = dimensions.BackEaveHeight;
      }

      /// <summary>
      /// Copies the exterior metal colors off one lean-to onto another.
      /// </summary>
      private static void CopyFinishes(Building source, Building target)
      {
         target.PrimaryFramesGalvanized = source.PrimaryFramesGalvanized;
         target.SecondaryFramesGalvanized = source.SecondaryFramesGalvanized;

         target.PrimaryFramesColor = source.PrimaryFramesColor;
         target.SecondaryFramesColor = source.SecondaryFramesColor;

         target.RoofColor = source.RoofColor;
         target.WallColor = source.WallColor;
         target.WainscotPanelColor = source.WainscotPanelColor;

         target.DownspountsColor = source.DownspountsColor;

         target.RoofTrim.Color = source.RoofTrim.Color;
         target.CoverTrim.Color = source.CoverTrim.Color;
         target.CornerTrim.Color = source.CornerTrim.Color;
         target.WainscotTrim.Color = source.WainscotTrim.Color;
      }
   }
}
