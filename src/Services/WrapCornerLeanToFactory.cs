using System;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Validation.Business;

namespace ALTENOR.Services
{
   /// <summary>
   /// Builds the enclosed lean-to representation of a wrapped corner without changing either user-owned lean-to.
   /// </summary>
   public static class WrapCornerLeanToFactory
   {
      /// <summary>
      /// Creates the enclosed corner representation that represents the pair in renders and export.
      /// </summary>
      /// <param name="pair">The detected sidewall and endwall lean-to pair</param>
      /// <returns>A standalone JobBuilding containing the enclosed corner representation</returns>
      public static JobBuilding CreateCornerLeanTo(CornerLeanToPair pair)
      {
         if (pair.Sidewall == null || pair.Endwall == null)
         {
            throw new ArgumentException("A wrapped-corner pair must have both a sidewall and an endwall lean-to.", nameof(pair));
         }

         // The sidewall lean-to is cloned, so neither lean-to the user owns is changed by the
         // steps below.
         JobBuilding representation = (JobBuilding)pair.Sidewall.Clone();
         Building building = representation.Building;
         // The clone must be writable before any of the following edits are applied to it.
         representation.SetIsReadOnly(false, true);
         building.Activate();

         // Setting length equal to width makes the corner square; for example, a width of 6 gives
         // a 6 by 6 footprint.
         building.Length = building.Width;

         RemoveFramedOpenings(building);
         RemoveInteriorFeatures(building);
         // Walls are set after openings and interior features are removed, so the later
         // normalization sees the stripped building.
         SetCornerWallsForEnclosedCorner(building, pair);
         DisableWindFraming(building);

         representation.DisplayName = BuildDisplayName(pair);
         return representation;
      }

      /// <summary>
      /// Detects active wrapped-corner pairs connected to a direct root building.
      /// </summary>
      public static System.Collections.Generic.List<CornerLeanToPair> GetActiveCornerPairs(Job job, JobBuilding root)
      {
         // Only a main building with at least one wrapped corner can own corner pairs; anything
         // else yields an empty list rather than null.
         if (root.RelationshipType != BuildingRelationshipType.Main || root.Building == null ||
             root.Building.WrappedCorners == WrappedCorners.None)
         {
            return new System.Collections.Generic.List<CornerLeanToPair>();
         }

         return WrappedCornerValidator.GetActiveCornerLeanTos(job, root);
      }

      /// <summary>
      /// Returns the corner identifier derived from the two attached slots.
      /// </summary>
      public static string GetCornerId(CornerLeanToPair pair)
      {
         // Any side other than Front counts as back, and any end other than Left counts as right,
         // so a pair always gets one of four ids.
         string sideSlot = pair.Sidewall.AttachmentSide == Side.Front ? "FSW" : "BSW";
         string endSlot = pair.Endwall.AttachmentSide == Side.Left ? "LEW" : "REW";
         return sideSlot + "-" + endSlot;
      }

      private static string BuildDisplayName(CornerLeanToPair pair)
      {
         return "WRAP-" + GetCornerId(pair);
      }

      private static void RemoveFramedOpenings(Building building)
      {
         foreach (Wall wall in building.Walls)
         {
            foreach (Bay bay in wall.Bays)
            {
               bay.FramedOpenings.Clear();
            }
         }
      }

      private static void RemoveInteriorFeatures(Building building)
      {
         building.Mezzanines.Clear();
         building.PartitionWalls.Clear();

         if (building.HasCrane)
         {
            building.HasCrane = false;
         }
      }

      private static void SetCornerWallsForEnclosedCorner(Building building, CornerLeanToPair pair)
      {
         // A roof-only building has no walls to open, so its building type is also left unchanged.
         if (building.IsRoofOnly())
         {
            return;
         }

         // This is read before normalization, which could alter the building type that it depends
         // on.
         bool canBeFullySheeted = building.BuildingType != BuildingType.PartiallySheetedToRemainOpen;

         // The right wall is opened and untrimmed while the left wall takes the endwall lean-to's
         // back wall state, so the model shows one continuous enclosed corner.
         building.RightWall.IsOpen = true;
         building.RightWall.RemoveTrim = true;

         // Carry the endwall lean-to's back wall state over without copying geometry.
         building.LeftWall.IsOpen = pair.Endwall.Building.BackWall.IsOpen;
         building.LeftWall.RemoveTrim = pair.Endwall.Building.BackWall.RemoveTrim;

         BuildingManagerService.NormalizeSheetingAndFraming(building);

         // A building meant to remain partly open keeps its type; every other type becomes
         // partially sheeted to be enclosed.
         if (canBeFullySheeted)
         {
            building.BuildingType = BuildingType.PartiallySheetedToBeEnclosed;
         }
      }

      private static void DisableWindFraming(Building building)
      {
         foreach (SideWall wall in building.SideWalls)
         {
            wall.WindFramingType = WindFramingType.None;
         }
      }
   }
}
