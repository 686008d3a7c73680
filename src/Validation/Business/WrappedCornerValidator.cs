using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation.Business
{
    // Wrapped-corner eligibility and checks, evaluated against the main building and the
    // lean-tos attached to it.
    public static class WrappedCornerValidator
    {
        // Four corners: sidewall end (FSW/BSW) × endwall end (LEW/REW).
        private static readonly string[] CornerIds = new[] { "FSW-LEW", "FSW-REW", "BSW-LEW", "BSW-REW" };

        // Tolerance when deciding the endwall lean-to sits flush with the corner.
        public const double ReachToleranceFt = 0.01;

        // Smallest allowed drop from the main building's eave to the lean-to eave at a wrapped corner.
        public static readonly double MinEaveClearanceFt = 2.0;

        public static WrappedCorners GetEligibleCorners(Job job, JobBuilding root)
        {
            return GetEligibleCorners(job, root, null);
        }

        // Overload taking a preset per lean-to, which takes precedence over the preset
        // derived from the lean-to's walls.
        public static WrappedCorners GetEligibleCorners(Job job, JobBuilding root, Dictionary<JobBuilding, string> leanToPresets)
        {
            var eligible = WrappedCorners.None;
            if (root == null) return eligible;
            foreach (var cornerId in CornerIds)
            {
                if (IsEligible(job, root, cornerId, leanToPresets)) eligible |= FlagFor(cornerId);
            }
            return eligible;
        }

        // Sidewall and endwall lean-tos for every wrapped corner that has both.
        public static List<CornerLeanToPair> GetActiveCornerLeanTos(Job job, JobBuilding root)
        {
            var pairs = new List<CornerLeanToPair>();
            if (root == null || root.Building == null) return pairs;
            foreach (var cornerId in CornerIds)
            {
                // Only corners already flagged on the main building are listed; a flagged corner
                // missing either lean-to is skipped, not reported.
                if ((root.Building.WrappedCorners & FlagFor(cornerId)) == 0) continue;
                var sidewallLeanTo = LeanToAttachedTo(job, root, CornerSidewall(cornerId));
                var endwallLeanTo = LeanToAttachedTo(job, root, CornerEndwall(cornerId));
                if (sidewallLeanTo != null && endwallLeanTo != null) pairs.Add(new CornerLeanToPair(sidewallLeanTo, endwallLeanTo));
            }
            return pairs;
        }

        // Checks on set corners: the main building's eave must sit at least
        // MinEaveClearanceFt above the higher of the two lean-to eaves.
        public static void ValidateBuiltCorners(Job job, JobBuilding root, List<ValidationError> errors)
        {
            if (root == null || root.Building == null || root.Building.WrappedCorners == WrappedCorners.None) return;
            // MinEaveClearanceFt is in feet but eave heights are in meters; 2.0 ft becomes 0.6096
            // m here.
            var minEaveClearance = MinEaveClearanceFt * UnitConverter.FeetToMeter;
            foreach (var cornerId in CornerIds)
            {
                if ((root.Building.WrappedCorners & FlagFor(cornerId)) == 0) continue;
                var sidewallLeanTo = LeanToAttachedTo(job, root, CornerSidewall(cornerId));
                var endwallLeanTo = LeanToAttachedTo(job, root, CornerEndwall(cornerId));
                if (sidewallLeanTo == null || endwallLeanTo == null) continue;
                var parentEave = ParentEaveAt(root.Building, CornerSidewall(cornerId));
                // The higher of the two lean-to eaves governs, so one low lean-to cannot hide a
                // tall partner.
                var leanToEave = Math.Max(sidewallLeanTo.Building.FrontWall.EffectiveEaveHeight,
                                          endwallLeanTo.Building.FrontWall.EffectiveEaveHeight);
                var clearance = parentEave - leanToEave;
                // The 1e-5 slack keeps a clearance exactly at the minimum from failing through
                // rounding; the reported clearance is converted back to feet and rounded to one
                // decimal.
                if (clearance < minEaveClearance - 1e-5)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.WrappedCornerEaveClearanceTooLow,
                        ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Building),
                        cornerId, Math.Round(clearance * 3.280839895013123, 1), MinEaveClearanceFt));
                }
            }
        }

        private static double ParentEaveAt(Building root, Side sidewall)
        {
            return sidewall == Side.Front ? root.FrontWall.EffectiveEaveHeight : root.BackWall.EffectiveEaveHeight;
        }

        // Eligibility rules:
        //  1. Both the sidewall lean-to and the endwall lean-to for this corner exist.
        //  2. The sidewall lean-to spans as far as the corner's endwall.
        //  3. The endwall lean-to sits flush with the corner's sidewall (offset == 0).
        //  4. Both lean-tos have the same preset, depth and pitch.
        //  5. Neither lean-to has a framed opening in the end wall the wrap turns interior.
        public static bool IsEligible(Job job, JobBuilding root, string cornerId)
        {
            return IsEligible(job, root, cornerId, null);
        }

        public static bool IsEligible(Job job, JobBuilding root, string cornerId, Dictionary<JobBuilding, string> leanToPresets)
        {
            return GetEligibility(job, root, cornerId, leanToPresets).IsEligible;
        }

        // Reasoned counterpart to IsEligible.
        public static WrappedCornerEligibility GetEligibility(Job job, JobBuilding root, string cornerId)
        {
            return GetEligibility(job, root, cornerId, null);
        }

        public static WrappedCornerEligibility GetEligibility(Job job, JobBuilding root, string cornerId, Dictionary<JobBuilding, string> leanToPresets)
        {
            // Any missing input blocks every corner with the same reason instead of throwing.
            if (job == null || root == null || root.Building == null) return WrappedCornerEligibility.Blocked("The job has no main building.");

            var sidewall = CornerSidewall(cornerId);
            var endwall = CornerEndwall(cornerId);
            var sidewallLeanTo = LeanToAttachedTo(job, root, sidewall);
            var endwallLeanTo = LeanToAttachedTo(job, root, endwall);
            // Missing lean-tos are reported before any other rule, so the first failing rule in
            // this order is the only reason given.
            if (sidewallLeanTo == null && endwallLeanTo == null) return WrappedCornerEligibility.Blocked($"No lean-to on the {SideName(sidewall)} sidewall or the {SideName(endwall)} endwall.");
            if (sidewallLeanTo == null) return WrappedCornerEligibility.Blocked($"No lean-to on the {SideName(sidewall)} sidewall.");
            if (endwallLeanTo == null) return WrappedCornerEligibility.Blocked($"No lean-to on the {SideName(endwall)} endwall.");
            if (!SidewallReachesCorner(cornerId, sidewallLeanTo, root.Building)) return WrappedCornerEligibility.Blocked($"The {SideName(sidewall)} sidewall lean-to does not span as far as the {SideName(endwall)} endwall.");
            if (!EndwallReachesCorner(cornerId, endwallLeanTo)) return WrappedCornerEligibility.Blocked($"The {SideName(endwall)} endwall lean-to is inset from the {SideName(sidewall)} sidewall.");
            if (!PresetsMatch(sidewallLeanTo, endwallLeanTo, leanToPresets)) return WrappedCornerEligibility.Blocked($"The {SideName(sidewall)} lean-to is {ResolvePreset(sidewallLeanTo, leanToPresets)} but the {SideName(endwall)} lean-to is {ResolvePreset(endwallLeanTo, leanToPresets)}.");
            // Depth and pitch mismatches use BlockedByDimensions, keeping them apart from the
            // structural blocks above and below.
            if (!DepthsMatch(sidewallLeanTo.Building, endwallLeanTo.Building)) return WrappedCornerEligibility.BlockedByDimensions($"The lean-to depths differ: {FeetText(sidewallLeanTo.Building.Width)} on the {SideName(sidewall)}, {FeetText(endwallLeanTo.Building.Width)} on the {SideName(endwall)}.");
            if (!PitchesMatch(sidewallLeanTo.Building, endwallLeanTo.Building)) return WrappedCornerEligibility.BlockedByDimensions($"The roof pitches differ: {PitchText(sidewallLeanTo.Building.EffectiveBackRoofSlope)} on the {SideName(sidewall)}, {PitchText(endwallLeanTo.Building.EffectiveBackRoofSlope)} on the {SideName(endwall)}.");
            // Openings are checked on the lean-to's own local end wall, not on a wall of the main
            // building.
            if (WallHasOpening(sidewallLeanTo.Building, SidewallWrappedEnd(cornerId))) return WrappedCornerEligibility.Blocked($"The {SideName(sidewall)} lean-to has a framed opening in the end wall the wrap turns interior.");
            if (WallHasOpening(endwallLeanTo.Building, EndwallWrappedEnd(cornerId))) return WrappedCornerEligibility.Blocked($"The {SideName(endwall)} lean-to has a framed opening in the end wall the wrap turns interior.");
            return WrappedCornerEligibility.Eligible();
        }

        // The main building is the job building whose relationship type is Main.
        public static JobBuilding GetRootJobBuilding(Job job)
        {
            // Returns null when there is no main building; a null job throws.
            return job.Buildings.FirstOrDefault(b => b.RelationshipType == BuildingRelationshipType.Main);
        }

        public static JobBuilding LeanToAttachedTo(Job job, JobBuilding root, Side parentWall)
        {
            foreach (var b in job.Buildings)
            {
                // The first match wins if several lean-tos share a parent side; the parent is
                // compared by reference.
                if (b.RelationshipType == BuildingRelationshipType.LeanTo && b.ParentBuilding == root && b.AttachmentSide == parentWall) return b;
            }
            return null;
        }

        // The main sidewall and endwall a corner id names.
        public static Side CornerSidewall(string cornerId) { return cornerId.StartsWith("FSW", StringComparison.OrdinalIgnoreCase) ? Side.Front : Side.Back; }
        public static Side CornerEndwall(string cornerId) { return cornerId.EndsWith("LEW", StringComparison.OrdinalIgnoreCase) ? Side.Left : Side.Right; }

        // A lean-to whose back AND both side walls are open is an open lean-to;
        // otherwise it is enclosed.
        public static string DerivePreset(Building leanToBuilding)
        {
            // Open only if all three walls are open; a single closed wall makes it enclosed. The
            // front wall is not consulted.
            return leanToBuilding.IsWallOpen(leanToBuilding.BackWall) && leanToBuilding.IsWallOpen(leanToBuilding.LeftWall) && leanToBuilding.IsWallOpen(leanToBuilding.RightWall)
                       ? "open"
                       : "enclosed";
        }

        // All four corner ids, in a stable order.
        public static System.Collections.Generic.IList<string> GetAllCornerIds()
        {
            // Returns a copy so callers cannot reorder or overwrite the shared corner table.
            return (string[])CornerIds.Clone();
        }

        public static WrappedCorners FlagFor(string cornerId)
        {
            if (cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase)) return WrappedCorners.FswLew;
            if (cornerId.Equals("FSW-REW", StringComparison.OrdinalIgnoreCase)) return WrappedCorners.FswRew;
            if (cornerId.Equals("BSW-LEW", StringComparison.OrdinalIgnoreCase)) return WrappedCorners.BswLew;
            // Any id that is not one of the first three, including misspelt ones, maps to BswRew.
            return WrappedCorners.BswRew;
        }

        private static bool PresetsMatch(JobBuilding sidewallLeanTo, JobBuilding endwallLeanTo, Dictionary<JobBuilding, string> leanToPresets)
        {
            var sidewallPreset = ResolvePreset(sidewallLeanTo, leanToPresets);
            var endwallPreset = ResolvePreset(endwallLeanTo, leanToPresets);
            return string.Equals(sidewallPreset, endwallPreset, StringComparison.OrdinalIgnoreCase);
        }

        // Prefer the supplied preset, falling back to the one derived from the lean-to's
        // walls when none was supplied.
        private static string ResolvePreset(JobBuilding leanTo, Dictionary<JobBuilding, string> leanToPresets)
        {
            var preset = string.Empty;
            // A preset supplied as null or empty counts as not supplied and falls back to the
            // derived one; comparison ignores case.
            if (leanToPresets != null && leanToPresets.TryGetValue(leanTo, out preset) && !string.IsNullOrEmpty(preset)) return preset;
            return DerivePreset(leanTo.Building);
        }

        private static bool DepthsMatch(Building sidewallLeanTo, Building endwallLeanTo)
        {
            // Widths are in meters; 0.00001 absorbs floating-point noise only.
            return Math.Abs(sidewallLeanTo.Width - endwallLeanTo.Width) <= 0.00001;
        }

        private static bool PitchesMatch(Building sidewallLeanTo, Building endwallLeanTo)
        {
            return Math.Abs(sidewallLeanTo.EffectiveBackRoofSlope - endwallLeanTo.EffectiveBackRoofSlope) <= 0.00001;
        }

        private static string SideName(Side side)
        {
            switch (side)
            {
                case Side.Front: return "front";
                case Side.Back: return "back";
                case Side.Left: return "left";
                default: return "right";
            }
        }

        // A dimension in feet and inches, inches rounded to two decimals (lengths are stored in meters).
        public static string FeetText(double meters)
        {
            // Example: 3.048 m is 120 inches, giving 10'0". Rounding inches can yield 12.0, which
            // carries into the feet.
            var totalInches = meters * 3.280839895013123 * 12.0;
            var feet = (int)Math.Floor(totalInches / 12.0);
            var inches = Math.Round(totalInches - feet * 12.0, 2);
            if (inches >= 12.0)
            {
                feet++;
                inches -= 12.0;
            }
            return $"{feet}'{inches}\"";
        }

        public static string PitchText(double slope)
        {
            // Slope is rise over run; 0.25 prints as 3:12.
            return $"{Math.Round(slope * 12.0, 2)}:12";
        }

        // The sidewall lean-to must reach the corner's endwall. Left endwall corners:
        // StartFramelineIndex == 0; right endwall corners: EndFramelineIndex == the main
        // building's roof bay count.
        private static bool SidewallReachesCorner(string cornerId, JobBuilding sidewallLeanTo, Building root)
        {
            // Left-endwall corners only need the lean-to to start at frameline 0; right ones need
            // it to end at the last frameline, whose index equals the roof bay count.
            if (cornerId.EndsWith("LEW", StringComparison.OrdinalIgnoreCase)) return sidewallLeanTo.StartFramelineIndex == 0;
            var lastFramelineIndex = root.RoofBays.Count;
            return sidewallLeanTo.EndFramelineIndex == lastFramelineIndex;
        }

        // The endwall lean-to's flush sidewall wall must sit flush with the specified main
        // building corner. For corners starting with the FRONT sidewall, this means
        // the endwall lean-to's EndOffsetFeet == 0; for BACK sidewall corners, StartOffsetFeet == 0.
        private static bool EndwallReachesCorner(string cornerId, JobBuilding endwallLeanTo)
        {
            // A missing offset counts as zero, so an unset offset is treated as flush.
            var offset = cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase) || cornerId.Equals("FSW-REW", StringComparison.OrdinalIgnoreCase)
                             ? endwallLeanTo.EndOffsetFeet.GetValueOrDefault()
                             : endwallLeanTo.StartOffsetFeet.GetValueOrDefault();
            return Math.Abs(offset) < ReachToleranceFt;
        }

        // The sidewall lean-to wall that the wrap turns interior:
        // its Right end for FSW-LEW/BSW-REW, its Left end otherwise.
        public static Side SidewallWrappedEnd(string cornerId)
        {
            return cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase) || cornerId.Equals("BSW-REW", StringComparison.OrdinalIgnoreCase) ? Side.Right : Side.Left;
        }

        // The endwall lean-to wall that the wrap turns interior:
        // its Left end for FSW-LEW/BSW-REW, its Right end otherwise.
        public static Side EndwallWrappedEnd(string cornerId)
        {
            return cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase) || cornerId.Equals("BSW-REW", StringComparison.OrdinalIgnoreCase) ? Side.Left : Side.Right;
        }

        private static bool WallHasOpening(Building building, Side localSide)
        {
            var wall = building.GetWall(localSide);
            foreach (var bay in wall.Bays)
            {
                if (bay.FramedOpenings.Count > 0) return true;
            }
            return false;
        }
    }
}
