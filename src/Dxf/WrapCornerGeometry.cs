/*
 * Computes the layout of a square wrap-corner filler built outside one corner of a parent
 * building: the frame, purlin positions, the corner column, roof panel strips and the clip planes
 * along the hip. ComputeFrame must run first; it turns the corner id, parent size, depth, eave
 * height and pitch into a WrapCornerFrame, and every other public method takes that frame.
 * Corner-local u and v run outward from the parent corner and are mirrored into world X and Z by
 * the frame's sign fields. Heights all derive from PurlinCenterlineY, which HipRafterCenterlineY,
 * ComputePurlinStubs and ComputeCornerColumn build on. Results come back as new value objects, and
 * nothing is kept between calls.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Dxf {

    /// <summary>
    /// Pure static geometry for wrap-corner fillers. Stateless.
    ///
    /// Side effects: None.
    ///
    /// Validator:
    /// {
    ///     double w = 48; double l = 80; double d = 10; double eave = 10; double pitch = 3;
    ///     WrapCornerFrame fa = WrapCornerGeometry.ComputeFrame(w, l, "FSW-LEW", d, eave, pitch);
    ///     if (fa.Ox != (w / 2.0 + d)) throw new Exception("A: Ox");
    ///     if (fa.Oz != (l / 2.0 + d)) throw new Exception("A: Oz");
    ///     if (fa.SigmaX != 1 || fa.SigmaZ != 1) throw new Exception("A: signs");
    ///     if (Math.Abs(fa.HighEave - eave) > 1e-9) throw new Exception("A: HighEave");
    ///     double drop = d * (pitch / 12.0);
    ///     if (Math.Abs(fa.LowEave - (eave - drop)) > 1e-9) throw new Exception("A: LowEave");
    ///     WrapCornerFrame fd = WrapCornerGeometry.ComputeFrame(w, l, "BSW-REW", d, eave, pitch);
    ///     if (fd.Ox != (-w / 2.0 - d)) throw new Exception("D: Ox");
    ///     if (fd.Oz != (-l / 2.0 - d)) throw new Exception("D: Oz");
    ///     if (fd.SigmaX != -1 || fd.SigmaZ != -1) throw new Exception("D: signs");
    ///     // FSW-REW: sX=+1, sZ=-1, Oz = -L/2 - d
    ///     WrapCornerFrame fc = WrapCornerGeometry.ComputeFrame(w, l, "FSW-REW", d, eave, pitch);
    ///     if (fc.SigmaX != 1 || fc.SigmaZ != -1) throw new Exception("C: signs");
    ///     if (fc.Oz != (-l / 2.0 - d)) throw new Exception("C: Oz");
    ///     // BSW-LEW: sX=-1, sZ=+1, Ox = -W/2 - d
    ///     WrapCornerFrame fb = WrapCornerGeometry.ComputeFrame(w, l, "BSW-LEW", d, eave, pitch);
    ///     if (fb.SigmaX != -1 || fb.SigmaZ != 1) throw new Exception("B: signs");
    ///     if (fb.Ox != (-w / 2.0 - d)) throw new Exception("B: Ox");
    /// }
    /// </summary>
    public static class WrapCornerGeometry {

        // Member and panel dimensions.
        public const double WallThickness     = 2.5 / 24.0;
        public const double BeamDepth         = 0.85;
        public const double BeamFlange        = 5.75 / 12.0;
        public const double PurlinDepth       = 8.0 / 12.0;
        public const double RoofOverhang      = 2.5 / 12.0;
        public const double MajorRibHeight    = 1.25 / 12.0;
        public const double BasePlate         = 0.25 / 12.0;
        public const double PanelWidth        = 1.0;

        public const double MemberInset = WallThickness + BeamDepth / 2.0;  // 0.5292

        const double PurlinFirstOffset      = 1.0;
        const double PurlinSpacing          = 4.0;
        const double PurlinMinEaveClearance = 2.0;

        /// <summary>
        /// Computed once and used for the hip's diagonal length and slope and for the unit
        /// clip-plane normals.
        /// </summary>
        static readonly double Sqrt2 = Math.Sqrt(2.0);

        // ------------------------------------------------------------------

        public static WrapCornerFrame ComputeFrame(
            double parentWidth, double parentLength,
            string cornerId, double depth,
            double highEave, double pitch)
        {
            // Only the FSW prefix and the LEW suffix are tested, ignoring case, so any other id
            // falls to −1 on that axis; for example, "BSW-LEW" gives (−1, +1).
            int sigmaX = cornerId.StartsWith("FSW", StringComparison.OrdinalIgnoreCase) ? +1 : -1;
            int sigmaZ = cornerId.EndsWith("LEW", StringComparison.OrdinalIgnoreCase) ? +1 : -1;

            double px = sigmaX * parentWidth  / 2.0;
            double pz = sigmaZ * parentLength / 2.0;
            double tanRise = pitch / 12.0;
            // Pitch is rise per 12 of run, so the outer edge sits depth × pitch/12 below the high
            // eave; depth 10 at pitch 3 is 2.5 lower.
            double lowEave = highEave - depth * tanRise;
            double roofAngle = Math.Atan(tanRise);

            // The outer corner lies depth further out on both axes, in the direction of the signs,
            // so the filler is square in plan; FSW-LEW on a 48 × 80 parent with depth 10 gives
            // (34, 50).
            double ox = px + sigmaX * depth;
            double oz = pz + sigmaZ * depth;

            var frame = new WrapCornerFrame();
            frame.CornerId             = cornerId;
            frame.Px                   = px;
            frame.Pz                   = pz;
            frame.Ox                   = ox;
            frame.Oz                   = oz;
            frame.SigmaX               = sigmaX;
            frame.SigmaZ               = sigmaZ;
            frame.Depth                = depth;
            frame.HighEave             = highEave;
            frame.LowEave              = lowEave;
            frame.RoofAngle            = roofAngle;
            frame.HipStartX            = px;
            frame.HipStartY            = highEave;
            frame.HipStartZ            = pz;
            frame.HipEndX              = ox;
            frame.HipEndY              = lowEave;
            frame.HipEndZ              = oz;
            // The hip runs diagonally from the parent corner at the high eave to the outer corner
            // at the low eave. The same drop spreads over a √2 longer run, so depth 10 gives about
            // 14.14 in plan and, at pitch 3, a slope of about 10.0° against the roof's 14.0°.
            frame.HipPlanLength        = depth * Sqrt2;
            frame.HipSlopeAngle        = Math.Atan(tanRise / Sqrt2);
            frame.SidewallWrappedEnd   = SidewallWrappedEnd(cornerId);
            frame.EndwallWrappedEnd    = EndwallWrappedEnd(cornerId);
            return frame;
        }

        public static void CornerLocalToWorld(
            WrapCornerFrame frame,
            double u, double v,
            out double worldX, out double worldZ)
        {
            // (0, 0) maps to the parent corner and (depth, depth) to (Ox, Oz); the signs mirror u
            // along X and v along Z.
            worldX = frame.Px + frame.SigmaX * u;
            worldZ = frame.Pz + frame.SigmaZ * v;
        }

        public static double PurlinCenterlineY(WrapCornerFrame frame, double u) {
            // Starting from the high eave, the roof underside is lowered by the wall thickness,
            // the rise across MemberInset and the overhang's vertical drop. The purlin centre sits
            // half a purlin below that and falls by tan(roof angle) per unit of u past
            // MemberInset; at eave 10 and pitch 3 it is about 9.380 there.
            double roofRise     = MemberInset * Math.Tan(frame.RoofAngle);
            double eaveDrop     = RoofOverhang * Math.Sin(frame.RoofAngle);
            double soffitSurface = frame.HighEave - WallThickness - roofRise - eaveDrop;
            return soffitSurface - PurlinDepth / 2.0
                   - (u - MemberInset) * Math.Tan(frame.RoofAngle);
        }

        public static double HipRafterCenterlineY(WrapCornerFrame frame, double u) {
            // Half a purlin plus half a beam below the purlin centre, so the rafter's top face
            // meets the purlin's bottom face at the same u.
            return PurlinCenterlineY(frame, u) - PurlinDepth / 2.0 - BeamDepth / 2.0;
        }

        public static List<WrapCornerPurlinStub> ComputePurlinStubs(WrapCornerFrame frame) {
            // The sloped run stops one overhang plus one beam depth short of the full depth; depth
            // 10 at pitch 3 gives 8.942 in plan and 9.217 along the slope.
            double wrapRunStart  = frame.Depth - RoofOverhang - BeamDepth;
            double roofSlopeLen  = wrapRunStart / Math.Cos(frame.RoofAngle);
            var positions        = CalculatePurlinPositions(roofSlopeLen);
            var stubs            = new List<WrapCornerPurlinStub>();
            for (int i = 0; i < positions.Count; i++) {
                double alongRoof = positions[i];
                // Converts slope distance back to plan and adds MemberInset; positions 1, 5 and
                // 9.217 give offsets 1.499, 5.380 and 9.471, which then set each stub's height.
                double offsetFromWall = MemberInset + alongRoof * Math.Cos(frame.RoofAngle);
                var stub = new WrapCornerPurlinStub();
                stub.T               = alongRoof;
                stub.OffsetFromWall  = offsetFromWall;
                stub.Y               = PurlinCenterlineY(frame, offsetFromWall);
                stub.IsEaveStrut     = (i == positions.Count - 1);
                stubs.Add(stub);
            }
            return stubs;
        }

        public static WrapCornerColumn ComputeCornerColumn(
            WrapCornerFrame frame, double wallBypassOffset)
        {
            // The column stands on the hip diagonal (u equals v), pulled back from the outer
            // corner by MemberInset plus the caller's bypass offset.
            double addAlong      = MemberInset + wallBypassOffset;
            double wrapRunStart  = frame.Depth - addAlong;
            double u             = wrapRunStart;
            double v             = wrapRunStart;
            double wx, wz;
            CornerLocalToWorld(frame, u, v, out wx, out wz);
            var col = new WrapCornerColumn();
            col.U     = u;
            col.V     = v;
            col.X     = wx;
            col.Z     = wz;
            col.BaseY = 0.0;
            // The top is the rafter underside. FSW-LEW with W 48, L 80, depth 10, eave 10, pitch 3
            // and zero bypass gives u = v = 9.471, X = 33.471, Z = 49.471 and TopY about 5.961.
            col.TopY  = HipRafterCenterlineY(frame, u) - BeamDepth / 2.0;
            return col;
        }

        public static List<WrapCornerPanelStrip> ComputePanelStrips(WrapCornerFrame frame) {
            var strips = new List<WrapCornerPanelStrip>();
            double local = 0.0;
            // The tolerance stops a near-zero sliver strip caused by rounding, and a depth of zero
            // or less yields an empty list.
            while (local < frame.Depth - 1e-9) {
                // Only the last strip can be narrower; depth 2.5 gives strips starting at 0, 1 and
                // 2 with widths 1, 1 and 0.5.
                double w = Math.Min(PanelWidth, frame.Depth - local);
                double distFromRidge = frame.Depth - local;
                // The depth remaining from the strip's start is converted along the roof and the
                // overhang is added, so strips shorten as v grows; the first strip for depth 2.5
                // gives 2.5/cos(14.04°) + 0.208 ≈ 2.785.
                double slopeLen = distFromRidge / Math.Cos(frame.RoofAngle) + RoofOverhang;
                var strip = new WrapCornerPanelStrip();
                strip.VStart     = local;
                strip.Width      = w;
                strip.SlopeLength = slopeLen;
                strips.Add(strip);
                local += w;
            }
            return strips;
        }

        public static WrapCornerClipPlane HipClipPlane(WrapCornerFrame frame, bool sideA) {
            int perpSign = sideA ? +1 : -1;
            // The normal is horizontal and of unit length, and is perpendicular to the hip's plan
            // direction (σX, σZ) because their dot product is (1 − 1)/√2 = 0, so the plane is
            // vertical through the hip.
            double nx = perpSign * frame.SigmaX / Sqrt2;
            double nz = -perpSign * frame.SigmaZ / Sqrt2;
            var plane = new WrapCornerClipPlane();
            plane.NormalX  = nx;
            plane.NormalY  = 0.0;
            plane.NormalZ  = nz;
            // This constant puts the parent corner on the plane. For side A, a corner-local point
            // (u, v) evaluates to (u − v)/√2, which is positive where u > v; side B flips the
            // sign.
            plane.Constant = -(nx * frame.Px + nz * frame.Pz);
            return plane;
        }

        // ------------------------------------------------------------------

        private static List<double> CalculatePurlinPositions(double roofSlopeLength) {
            var positions = new List<double>();
            double pos = PurlinFirstOffset;
            // Purlins go every PurlinSpacing from PurlinFirstOffset while each stays at least
            // PurlinMinEaveClearance short of the slope end, so the last one is at least 2 from
            // the eave strut; a slope shorter than 3 yields the strut alone.
            while (pos <= roofSlopeLength - PurlinMinEaveClearance) {
                positions.Add(pos);
                pos += PurlinSpacing;
            }
            // Appended even when the length is zero or negative, so the list is never empty and
            // its last entry is the eave strut.
            positions.Add(roofSlopeLength);
            return positions;
        }

        /// <summary>
        /// Only FSW-LEW and BSW-REW, ignoring case, give REW here and LEW from EndwallWrappedEnd;
        /// every other id gets the opposite pair, so the two results always differ.
        /// </summary>
        private static string SidewallWrappedEnd(string cornerId) {
            return cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase)
                || cornerId.Equals("BSW-REW", StringComparison.OrdinalIgnoreCase)
                ? "REW" : "LEW";
        }

        private static string EndwallWrappedEnd(string cornerId) {
            return cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase)
                || cornerId.Equals("BSW-REW", StringComparison.OrdinalIgnoreCase)
                ? "LEW" : "REW";
        }
    }


    // ==========================================================
    // VALUE OBJECTS
    // ==========================================================

    public class WrapCornerFrame {
        public string CornerId            { get; set; }
        /// <summary>
        /// Px, Pz hold the parent corner and Ox, Oz the outer corner, both in world coordinates.
        /// </summary>
        public double Px                  { get; set; }
        public double Pz                  { get; set; }
        public double Ox                  { get; set; }
        public double Oz                  { get; set; }
        /// <summary>
        /// Each is ±1 and mirrors corner-local axes in CornerLocalToWorld and HipClipPlane.
        /// </summary>
        public int    SigmaX              { get; set; }
        public int    SigmaZ              { get; set; }
        public double Depth               { get; set; }
        public double HighEave            { get; set; }
        public double LowEave             { get; set; }
        public double RoofAngle           { get; set; }
        public double HipStartX           { get; set; }
        public double HipStartY           { get; set; }
        public double HipStartZ           { get; set; }
        public double HipEndX             { get; set; }
        public double HipEndY             { get; set; }
        public double HipEndZ             { get; set; }
        public double HipPlanLength       { get; set; }
        public double HipSlopeAngle       { get; set; }
        public string SidewallWrappedEnd  { get; set; }
        public string EndwallWrappedEnd   { get; set; }
    }

    public class WrapCornerPurlinStub {
        /// <summary>
        /// T is the distance along the roof slope, OffsetFromWall is its plan position in u, and Y
        /// is the purlin centreline height there.
        /// </summary>
        public double T              { get; set; }
        public double OffsetFromWall { get; set; }
        public double Y              { get; set; }
        public bool   IsEaveStrut    { get; set; }
    }

    public class WrapCornerColumn {
        /// <summary>
        /// U and V are equal corner-local coordinates, and X and Z are their world position.
        /// </summary>
        public double U      { get; set; }
        public double V      { get; set; }
        public double X      { get; set; }
        public double Z      { get; set; }
        public double BaseY  { get; set; }
        public double TopY   { get; set; }
    }

    public class WrapCornerPanelStrip {
        /// <summary>
        /// VStart and Width are measured along v from the parent corner, and SlopeLength includes
        /// the overhang.
        /// </summary>
        public double VStart      { get; set; }
        public double Width       { get; set; }
        public double SlopeLength { get; set; }
    }

    public class WrapCornerClipPlane {
        /// <summary>
        /// As built by HipClipPlane, the plane is NormalX·x + NormalZ·z + Constant = 0 with NormalY
        /// set to zero.
        /// </summary>
        public double NormalX  { get; set; }
        public double NormalY  { get; set; }
        public double NormalZ  { get; set; }
        public double Constant { get; set; }
    }
}
