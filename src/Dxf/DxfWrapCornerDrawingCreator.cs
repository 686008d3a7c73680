/*
 * Adds 3D corner pieces to a DXF model where a parent building has wrapped corners, meaning
 * corners where one lean-to on a sidewall and one on an endwall meet. GenerateWrapCorners walks
 * the fixed corner table and finds both lean-tos through FindLeanTo. EmitCorner then converts the
 * building sizes to feet and asks WrapCornerGeometry for a frame. It then calls emitters in turn
 * for the floor, walls, roof triangles, eave trims, hip cap, corner column with hip rafter, and
 * purlin stubs. Every point is built in local feet and mapped to meters by ToLocal or FloorPoint,
 * with the length axis on -Y. Points are then placed by a matrix built from the parent's position
 * and orientation angle, and textured faces also get an entry in drawing.EntityRenderInfoList. The
 * static GetSuppressedEndWalls reuses the same corner table to report which end sides of a lean-to
 * are suppressed by the wrapped corners.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace ALTENOR.Dxf
{
    /// <summary>
    /// Holds the drawing, its model and the parent building for one job, so one instance serves
    /// every corner of that parent.
    /// </summary>
    public class DxfWrapCornerDrawingCreator
    {
        /// <summary>
        /// The part before the hyphen picks the sidewall side (Front or Back) in CornerSidewall,
        /// and the part after it picks the endwall side (Left or Right) in CornerEndwall.
        /// </summary>
        static readonly string[] CornerIds = { "FSW-LEW", "FSW-REW", "BSW-LEW", "BSW-REW" };
        /// <summary>
        /// Indexed in step with CornerIds by both loops, so the two arrays must keep the same
        /// length and order.
        /// </summary>
        static readonly WrappedCorners[] CornerFlags = {
            WrappedCorners.FswLew,
            WrappedCorners.FswRew,
            WrappedCorners.BswLew,
            WrappedCorners.BswRew
        };

        readonly SceneDrawing drawing;
        /// <summary>
        /// Cached from drawing.Model; every emitted entity is added to its Entities collection.
        /// </summary>
        readonly DxfModel model;
        readonly Job job;
        /// <summary>
        /// Compared by reference in FindLeanTo to pick out the lean-tos attached to this parent.
        /// </summary>
        readonly JobBuilding parentJobBuilding;
        /// <summary>
        /// Supplies the dimensions, placement, floor thickness and corner flags that every emitter
        /// reads.
        /// </summary>
        readonly Building parent;

        public DxfWrapCornerDrawingCreator(SceneDrawing drawing, Job job, JobBuilding parentJobBuilding)
        {
            this.drawing = drawing;
            model = drawing.Model;

            this.job = job;
            this.parentJobBuilding = parentJobBuilding;
            // Dereferences parentJobBuilding at once, so a null argument fails here rather than
            // later.
            parent = parentJobBuilding.Building;
        }

        /// <summary>
        ///   Emits a corner assembly for each wrapped corner. A wrapped corner is
        ///   skipped when the lean-to on its sidewall or on its endwall isn't present.
        /// </summary>
        public void GenerateWrapCorners()
        {
            // With no corner flags set, nothing is added to the model.
            if (parent.WrappedCorners == WrappedCorners.None)
                return;

            // Placement of the parent building, built from its position and its rotation about Z
            // by OrientationAngle.
            Matrix4D buildingTransform = Transformation4D.Translation((Vector3D)parent.Position) *
                                         Transformation4D.RotateZ(parent.OrientationAngle);
            // The same placement raised by the floor thickness. Walls, roof, trim and framing use
            // it so they start on top of the floor, while the floor itself uses buildingTransform.
            Matrix4D aboveFloorTransform = buildingTransform *
                                           Transformation4D.Translation(0, 0, parent.FloorThickness);

            for (int i = 0; i < CornerIds.Length; ++i)
            {
                // Skips a corner unless every bit of its flag is set in parent.WrappedCorners.
                if ((parent.WrappedCorners & CornerFlags[i]) != CornerFlags[i])
                    continue;

                string cornerId = CornerIds[i];
                // For example, "FSW-REW" looks up the lean-to on Side.Front here and the one on
                // Side.Right on the next line.
                JobBuilding sidewallBuilding = FindLeanTo(CornerSidewall(cornerId));
                JobBuilding endwallBuilding = FindLeanTo(CornerEndwall(cornerId));
                // A corner needs both lean-tos; if either is missing, that corner is skipped
                // silently.
                if (sidewallBuilding == null || endwallBuilding == null)
                    continue;

                EmitCorner(cornerId, sidewallBuilding.Building, endwallBuilding.Building,
                    buildingTransform, aboveFloorTransform);
            }
        }

        void EmitCorner(string cornerId, Building sidewall, Building endwall, Matrix4D buildingTransform,
            Matrix4D aboveFloorTransform)
        {
            // Building sizes are stored in meters, while WrapCornerGeometry works in feet, so
            // everything passed to it is converted with this factor.
            const double meters2Feet = 1 / UnitConverter.FeetToMeter;

            double bldgWidthFt = parent.Width * meters2Feet;
            double bldgLengthFt = parent.Length * meters2Feet;
            double sideWidthFt = sidewall.Width * meters2Feet;
            // Turns the sidewall lean-to's slope ratio into rise per 12 of run; for example, 0.25
            // becomes 3. Only the sidewall's slope is used for the corner.
            double slopeRisePer12 = sidewall.FrontRoofSlope * 12;
            // The higher of the two lean-tos' high eaves is used, so the corner meets the taller
            // lean-to.
            double highEaveFt = Math.Max(sidewall.FrontWall.EffectiveEaveHeight,
                endwall.FrontWall.EffectiveEaveHeight) * meters2Feet;

            // A sidewall lean-to of practically zero width produces no corner at all, which also
            // keeps degenerate sizes out of ComputeFrame.
            if (sideWidthFt < 1e-6)
                return;

            // The returned frame is in feet. In the code below, (Px, Pz) at HighEave is the high
            // corner, and (Ox, Oz) at LowEave is the low corner shared by both eaves.
            WrapCornerFrame frame = WrapCornerGeometry.ComputeFrame(bldgWidthFt, bldgLengthFt, cornerId,
                sideWidthFt, highEaveFt, slopeRisePer12);

            // Only the floor uses the ground-level transform; its own height comes from
            // FloorThickness inside EmitCornerFloor.
            EmitCornerFloor(frame, buildingTransform, sidewall);
            // Each later emitter works on its own and only appends entities, so this order only
            // sets their order in the model.
            EmitCornerWalls(frame, aboveFloorTransform, sidewall, endwall);
            EmitRoofHalves(frame, aboveFloorTransform, sidewall, endwall);
            EmitEaveTrims(frame, aboveFloorTransform, sidewall, endwall);
            EmitHipCap(frame, aboveFloorTransform, sidewall);
            EmitCornerColumnAndHipRafter(frame, aboveFloorTransform, sidewall);
            EmitPurlinStubs(frame, aboveFloorTransform, sidewall);
        }

        /// <summary>
        /// The sidewall lean-to's wall runs from (Ox, Pz) to the shared corner (Ox, Oz), and the
        /// endwall lean-to's wall runs from (Px, Oz) to that same corner. Each appears only when
        /// its lean-to shows sheeting on its back wall.
        /// </summary>
        void EmitCornerWalls(WrapCornerFrame frame, Matrix4D transform, Building sidewall, Building endwall)
        {
            // LowEave is converted to meters here because EmitCornerWall adds the height straight
            // to the Z of points that ToLocal has already converted.
            if (sidewall.ShowWallSheeting(sidewall.BackWall))
                EmitCornerWall(transform, sidewall, ToLocal(frame.Ox, frame.Pz, 0),
                    ToLocal(frame.Ox, frame.Oz, 0), frame.LowEave * UnitConverter.FeetToMeter);

            if (endwall.ShowWallSheeting(endwall.BackWall))
                EmitCornerWall(transform, endwall, ToLocal(frame.Px, frame.Oz, 0),
                    ToLocal(frame.Ox, frame.Oz, 0), frame.LowEave * UnitConverter.FeetToMeter);
        }

        void EmitCornerWall(Matrix4D transform, Building source, Point3D baseStart, Point3D baseEnd,
            double eaveHeight)
        {
            // The top edge is the base edge raised by eaveHeight in meters, so the face is a
            // vertical rectangle.
            var top1 = new Point3D(baseStart.X, baseStart.Y, baseStart.Z + eaveHeight);
            var top2 = new Point3D(baseEnd.X, baseEnd.Y, baseEnd.Z + eaveHeight);

            // Corner order is base start, base end, top end, top start, which walks the
            // rectangle's outline.
            var face = new Dxf3DFace(
                transform.Transform(baseStart), transform.Transform(baseEnd),
                transform.Transform(top2), transform.Transform(top1));
            // The wall face takes the source lean-to's even-bay color.
            face.Color = source.BayColorEven;
            face.Layer = drawing.LayerWallSurfaces;
            model.Entities.Add(face);

            // A wall color without a texture leaves the face plain, with no render info.
            Texture texture = source.WallColor.Texture;
            if (texture == null)
                return;

            // The in-plan direction of the wall, which becomes the texture's u direction.
            Vector3D alongWall = new Vector3D(baseEnd.X - baseStart.X, baseEnd.Y - baseStart.Y, 0).GetUnit();

            // u runs along the wall and v straight up, each scaled by the texture's size. The
            // texture origin is the transformed local origin, so the pattern lines up with the
            // rest of the building and not with the wall's own start.
            var uVec = transform.Transform(alongWall * texture.Size.X);
            var vVec = transform.Transform(Vector3D.ZAxis * texture.Size.Y);
            Point3D corner = transform.Transform(Point3D.Zero);
            drawing.EntityRenderInfoList.Add(new EntityRenderInfo(face, texture, uVec, vVec, corner));
        }

        void EmitCornerFloor(WrapCornerFrame frame, Matrix4D buildingTransform, Building floorSource)
        {
            // In meters and not converted, which is why FloorPoint, rather than ToLocal, takes the
            // heights below.
            double floorHeight = parent.FloorThickness;

            // Four bottom corners, then the same four at the floor's thickness.
            var frameCorners = new[]
            {
                FloorPoint(frame.Px, frame.Pz, 0),
                FloorPoint(frame.Ox, frame.Pz, 0),
                FloorPoint(frame.Ox, frame.Oz, 0),
                FloorPoint(frame.Px, frame.Oz, 0),
                FloorPoint(frame.Px, frame.Pz, floorHeight),
                FloorPoint(frame.Ox, frame.Pz, floorHeight),
                FloorPoint(frame.Ox, frame.Oz, floorHeight),
                FloorPoint(frame.Px, frame.Oz, floorHeight)
            };

            // The mesh takes the floor color of the sidewall lean-to, which EmitCorner passes in.
            var mesh = new DxfPolyfaceMesh(floorSource.FloorColor);
            mesh.Layer = drawing.LayerFloorSurface;

            for (int i = 0; i < frameCorners.Length; ++i)
            {
                // Vertices go into the mesh in array order, so vertex indices match the
                // frameCorners indices that the faces below rely on.
                Point3D p = buildingTransform.Transform(frameCorners[i]);
                mesh.Vertices.Add(new DxfVertex3D(p));
            }
            var v = mesh.Vertices;
            // Indices 0-3 are the bottom corners, 4-7 the top corners.
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[0], v[1], v[5], v[4])); // side
            // Each side face joins one bottom edge to its copy at the top; for example, 1-2-6-5
            // pairs edge 1→2 with edge 5→6.
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[1], v[2], v[6], v[5])); // side
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[2], v[3], v[7], v[6])); // side
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[3], v[0], v[4], v[7])); // side
            // Five faces are added: four sides and the top. The mesh has no bottom face.
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[4], v[5], v[6], v[7])); // floor top

            model.Entities.Add(mesh);
        }

        /// <summary>
        /// Two triangles share the high corner and the shared low corner, so their common edge
        /// forms the hip line. Side A's third point is (Ox, Pz) and side B's is (Px, Oz).
        /// </summary>
        void EmitRoofHalves(WrapCornerFrame frame, Matrix4D transform, Building sideA, Building sideB)
        {
            // Unlike the walls, heights go through ToLocal here, so HighEave and LowEave stay in
            // feet.
            Point3D highCenter = ToLocal(frame.Px, frame.Pz, frame.HighEave);
            Point3D sideALowStart = ToLocal(frame.Ox, frame.Pz, frame.LowEave);
            Point3D sideALowEnd = ToLocal(frame.Ox, frame.Oz, frame.LowEave);

            // The face is returned so that its texture info can refer to the same entity.
            var sideAFace = EmitRoofTriangle(transform, sideA.RoofColor.Color, highCenter, sideALowStart, sideALowEnd);
            AddRoofTexture(sideAFace, transform, sideA.RoofColor, highCenter, sideALowStart, sideALowEnd);

            Point3D sideBLowStart = ToLocal(frame.Px, frame.Oz, frame.LowEave);
            Point3D sideBLowEnd = ToLocal(frame.Ox, frame.Oz, frame.LowEave);

            // Each half keeps the roof color and texture of its own lean-to.
            var sideBFace = EmitRoofTriangle(transform, sideB.RoofColor.Color, highCenter, sideBLowStart, sideBLowEnd);
            AddRoofTexture(sideBFace, transform, sideB.RoofColor, highCenter, sideBLowStart, sideBLowEnd);
        }

        /// <summary>
        /// Gives the texture a u direction along the low eave and a v direction straight up the
        /// slope in the roof's plane.
        /// </summary>
        void AddRoofTexture(Dxf3DFace face, Matrix4D transform, BuildingColor roofColor,
            Point3D high, Point3D lowStart, Point3D lowEnd)
        {
            Texture texture = roofColor.Texture;
            if (texture == null)
                return;

            // Unit vector from the low start to the low end, used as the texture's u direction.
            Vector3D alongEave = new Vector3D(lowEnd.X - lowStart.X, lowEnd.Y - lowStart.Y, lowEnd.Z - lowStart.Z).GetUnit();

            // Removes the along-eave part of the vector from the low start to the high corner.
            // What remains is the slope direction at right angles to the eave. For example, with
            // the eave along X and the high corner at (2, 3, 1) from lowStart, the projection 2 is
            // removed, leaving (0, 3, 1) before it is normalized.
            var raw = new Vector3D(high.X - lowStart.X, high.Y - lowStart.Y, high.Z - lowStart.Z);
            double alongProj = Vector3D.DotProduct(raw, alongEave);
            Vector3D uphill = new Vector3D(raw.X - alongEave.X * alongProj,
                raw.Y - alongEave.Y * alongProj, raw.Z - alongEave.Z * alongProj).GetUnit();

            Vector3D uVec = transform.Transform(alongEave * texture.Size.X);
            Vector3D vVec = transform.Transform(uphill * texture.Size.Y);
            // As for walls, the texture origin is the transformed local origin, so the pattern is
            // shared across faces.
            Point3D corner = transform.Transform(Point3D.Zero);
            drawing.EntityRenderInfoList.Add(new EntityRenderInfo(face, texture, uVec, vVec, corner));
        }

        /// <summary>
        /// Uses the same high corner and eave edges as EmitRoofHalves, so each trim sits on the
        /// eave of its roof triangle.
        /// </summary>
        void EmitEaveTrims(WrapCornerFrame frame, Matrix4D transform, Building sideA, Building sideB)
        {
            // The low ends are mitered only when both halves have their trim enabled;
            // otherwise each enabled trim keeps a plain square end.
            bool miterEnd = sideA.TrimEnabled && sideB.TrimEnabled;
            // When the ends are not mitered, this zero vector is passed on but never read, because
            // EmitEaveTrim only uses it when miterEnd is true.
            Vector3D miterNormal = miterEnd ? ComputeEaveMiterNormal(frame) : new Vector3D(0, 0, 0);

            // Both calls pass the shared corner (Ox, Oz) as lowEnd, which is the end that gets
            // mitered.
            if (sideA.TrimEnabled)
                EmitEaveTrim(transform, sideA.RoofTrim, miterEnd, miterNormal,
                    ToLocal(frame.Px, frame.Pz, frame.HighEave),
                    ToLocal(frame.Ox, frame.Pz, frame.LowEave),
                    ToLocal(frame.Ox, frame.Oz, frame.LowEave));
            if (sideB.TrimEnabled)
                EmitEaveTrim(transform, sideB.RoofTrim, miterEnd, miterNormal,
                    ToLocal(frame.Px, frame.Pz, frame.HighEave),
                    ToLocal(frame.Px, frame.Oz, frame.LowEave),
                    ToLocal(frame.Ox, frame.Oz, frame.LowEave));
        }

        Vector3D ComputeEaveMiterNormal(WrapCornerFrame frame)
        {
            // Horizontal miter normal at the corner shared by both low eaves, taken
            // from the plan directions of the two eaves meeting there.
            Point3D miterVertex = ToLocal(frame.Ox, frame.Oz, frame.LowEave);
            // Both vectors come from HorizontalUnit with the miter vertex as its first argument,
            // so each one points along its eave toward the shared corner.
            Vector3D toPz = HorizontalUnit(miterVertex, ToLocal(frame.Ox, frame.Pz, frame.LowEave));
            Vector3D toPx = HorizontalUnit(miterVertex, ToLocal(frame.Px, frame.Oz, frame.LowEave));
            // For example, eaves along +X and -Y meeting at the shared corner give toPz=(0,-1) and
            // toPx=(1,0). The normal is then (-1,-1)/√2.
            return new Vector3D(toPz.X - toPx.X, toPz.Y - toPx.Y, 0).GetUnit();
        }

        /// <summary>
        /// Returns the plan unit vector from the second point to the first; the Z difference is
        /// ignored.
        /// </summary>
        static Vector3D HorizontalUnit(Point3D to, Point3D from)
        {
            return new Vector3D(to.X - from.X, to.Y - from.Y, 0).GetUnit();
        }

        /// <summary>
        /// Builds an L-shaped trim along one low eave out of two quads. One quad lies along the
        /// roof slope and the other hangs below it, square at the start and optionally mitered at
        /// the shared corner.
        /// </summary>
        void EmitEaveTrim(Matrix4D transform, Trim trim, bool miterEnd, Vector3D miterNormal,
            Point3D high, Point3D lowStart, Point3D lowEnd)
        {
            // A trim can be enabled on the building yet not be present, and such a trim adds
            // nothing.
            if (!trim.Present)
                return;

            Color color = trim.Color.Color;
            double width = trim.Width;

            // Same split into eave direction and up-slope direction as in AddRoofTexture.
            Vector3D along = new Vector3D(lowEnd.X - lowStart.X, lowEnd.Y - lowStart.Y,
                lowEnd.Z - lowStart.Z).GetUnit();
            var raw = new Vector3D(high.X - lowStart.X, high.Y - lowStart.Y, high.Z - lowStart.Z);
            double alongProj = Vector3D.DotProduct(raw, along);
            Vector3D uphill = new Vector3D(raw.X - along.X * alongProj, raw.Y - along.Y * alongProj,
                raw.Z - along.Z * alongProj).GetUnit();

            // Roof-surface normal, flipped where needed so it points upward.
            Vector3D cross = Vector3D.CrossProduct(along, uphill).GetUnit();
            // The normal from along × uphill depends on which way the eave runs. Flipping it keeps
            // it pointing up, so trim.Elevation lifts the trim above the roof for either half.
            if (cross.Z < 0)
                cross = new Vector3D(-cross.X, -cross.Y, -cross.Z);

            // The roof normal reversed, pointing down from the roof; the underside face hangs in
            // this direction.
            Vector3D hipInward = new Vector3D(-cross.X, -cross.Y, -cross.Z);
            // Down the slope and out past the eave.
            Vector3D ridgeOutward = new Vector3D(-uphill.X, -uphill.Y, -uphill.Z);

            double uphillHorizSq = uphill.X * uphill.X + uphill.Y * uphill.Y;
            // The trim width times uphill.Z over the squared horizontal length of uphill. For a
            // 3:12 slope, uphill is about (0, 0.970, 0.243), so a 0.1 trim gives 0.1 × 0.243 /
            // 0.941 ≈ 0.026. When uphill has no horizontal part, the shift is 0.
            double widthVertComponent = uphillHorizSq > 1e-9
                ? width * uphill.Z / uphillHorizSq
                : 0;

            // Shifts the eave line down the slope by that amount before the lift.
            Point3D lowStartInward = Offset(lowStart, ridgeOutward, widthVertComponent);
            Point3D lowEndInward = Offset(lowEnd, ridgeOutward, widthVertComponent);

            // Raises the shifted eave line off the roof along the upward normal by trim.Elevation.
            Point3D lowStartLift = Offset(lowStartInward, cross, trim.Elevation);
            Point3D lowEndLift = Offset(lowEndInward, cross, trim.Elevation);

            // The outer face's far edge lies one trim width back up the slope from the lifted
            // line.
            Point3D lowStartOut = Offset(lowStartLift, uphill, width);
            Point3D lowEndOut = Offset(lowEndLift, uphill, width);

            // The underside's far edge lies one trim width below the lifted line, along the
            // reversed normal.
            Point3D lowStartOutUnder = Offset(lowStartLift, hipInward, width);
            Point3D lowEndOutUnder = Offset(lowEndLift, hipInward, width);

            // Only the lowEnd vertices are moved onto the miter line; the start of the trim stays
            // square.
            if (miterEnd)
            {
                lowEndLift = BevelEndToMiter(lowEndLift, lowEnd, along, miterNormal);
                lowEndOut = BevelEndToMiter(lowEndOut, lowEnd, along, miterNormal);
                lowEndOutUnder = BevelEndToMiter(lowEndOutUnder, lowEnd, along, miterNormal);
            }

            // Outer face.
            EmitTrimQuad(transform, color, lowStartOut, lowStartLift, lowEndLift, lowEndOut);
            // Underside.
            EmitTrimQuad(transform, color, lowStartLift, lowStartOutUnder, lowEndOutUnder, lowEndLift);
        }

        static Point3D BevelEndToMiter(Point3D vertex, Point3D corner, Vector3D eaveUnit, Vector3D miterNormal)
        {
            // Signed distance, in plan, from the vertex to the miter line through the corner.
            // miterNormal is a unit vector, so the dot product gives true distance.
            double toMiter = (vertex.X - corner.X) * miterNormal.X + (vertex.Y - corner.Y) * miterNormal.Y;
            // How much that distance changes per unit of movement along the eave.
            double slipPerMeter = eaveUnit.X * miterNormal.X + eaveUnit.Y * miterNormal.Y;

            // When the eave runs parallel to the miter line, no slide along the eave can reach it,
            // so the vertex is kept.
            if (Math.Abs(slipPerMeter) < 1e-9)
                return vertex;

            // Slide the vertex along the eave tangent so its in-plane projection lands
            // exactly on the miter line; the height offsets are left untouched.
            double delta = -toMiter / slipPerMeter;
            // For example, with normal (-1, -1)/√2, eave (1, 0) and a vertex offset (0.1, 0.05)
            // from the corner, toMiter is -0.106 and slip is -0.707. That gives delta = -0.15,
            // which moves the offset to (-0.05, 0.05), a point on the line x + y = 0.
            return new Point3D(
                vertex.X + eaveUnit.X * delta,
                vertex.Y + eaveUnit.Y * delta,
                vertex.Z);
        }

        void EmitTrimQuad(Matrix4D transform, Color color, Point3D a, Point3D b, Point3D c, Point3D d)
        {
            // Trim quads use the color passed to the constructor and go on the roof-surface layer.
            var face = new Dxf3DFace(color, transform.Transform(a), transform.Transform(b), transform.Transform(c),
                transform.Transform(d));
            face.Layer = drawing.LayerRoofSurface;
            model.Entities.Add(face);
        }

        /// <summary>
        /// The direction is not normalized here; callers pass unit vectors when distance is meant
        /// as a length.
        /// </summary>
        static Point3D Offset(Point3D point, Vector3D direction, double distance)
        {
            return new Point3D(
                point.X + direction.X * distance,
                point.Y + direction.Y * distance,
                point.Z + direction.Z * distance);
        }

        /// <summary>
        /// Only the lean-to passed in as capSource is checked; EmitCorner passes the sidewall
        /// lean-to, so the endwall's trim settings have no effect on the cap.
        /// </summary>
        void EmitHipCap(WrapCornerFrame frame, Matrix4D transform, Building capSource)
        {
            // A cap along the hip from the high corner to the shared low corner,
            // raised slightly and spread half the trim width to each side.
            if (!capSource.TrimEnabled || !capSource.RoofTrim.Present) return;

            Color color = capSource.RoofTrim.Color.Color;
            // In meters, because it is added to points that ToLocal has already converted.
            double height = 0.03175;
            double halfWidth = capSource.RoofTrim.Width / 2;

            Point3D high = ToLocal(frame.Px, frame.Pz, frame.HighEave);
            Point3D low = ToLocal(frame.Ox, frame.Oz, frame.LowEave);
            // The hip's direction in plan from the high corner to the low corner. Its Z is
            // dropped, so the sideways offsets stay level.
            Vector3D along = new Vector3D(low.X - high.X, low.Y - high.Y, 0).GetUnit();
            // The plan direction rotated a quarter turn about Z, across the hip.
            Vector3D normal = new Vector3D(-along.Y, along.X, 0);
            Vector3D up = new Vector3D(0, 0, 1);

            // The cap's ridge runs above the hip line at both ends.
            Point3D top = Offset(high, up, height);
            Point3D bottom = Offset(low, up, height);

            // Each quad runs from the raised ridge down to one edge at hip level, half the width
            // to the side, so together they form a shallow tent over the hip.
            EmitTrimQuad(transform, color, top, Offset(high, normal, halfWidth),
                Offset(low, normal, halfWidth), bottom);
            EmitTrimQuad(transform, color, top, Offset(high, normal, -halfWidth),
                Offset(low, normal, -halfWidth), bottom);
        }

        void EmitCornerColumnAndHipRafter(WrapCornerFrame frame, Matrix4D transform, Building frameSource)
        {
            Color color = frameSource.PrimaryFramesColor.Color;
            // Section sizes are given in inches and converted, since EmitIBeam builds its points
            // in meters.
            double webDepth = 10.2 * UnitConverter.InchToMeter;
            double flangeWidth = 5.75 * UnitConverter.InchToMeter;

            // The column's X and Z are feet positions in plan, and BaseY and TopY are heights in
            // feet, all passed to ToLocal.
            WrapCornerColumn column = WrapCornerGeometry.ComputeCornerColumn(frame, 0);
            Point3D columnBase = ToLocal(column.X, column.Z, column.BaseY);
            Point3D columnTop = ToLocal(column.X, column.Z, column.TopY);
            // The plan vector from the column toward the high corner. Its length part is negated
            // to match ToLocal's mapping of length onto -Y, so the web faces the high corner.
            var columnWebUp = new Vector3D(frame.Px - column.X, -(frame.Pz - column.Z), 0);
            EmitIBeam(transform, color, drawing.LayerFrameLines, columnBase, columnTop, webDepth, flangeWidth, columnWebUp);

            // Hip rafter from the high corner down to the corner column.
            Point3D hipTop = ToLocal(frame.Px, frame.Pz,
                WrapCornerGeometry.HipRafterCenterlineY(frame, 0));
            // The rafter's height at the column comes from HipRafterCenterlineY evaluated at
            // column.U, and at the high corner from the same call with 0.
            Point3D hipBottom = ToLocal(column.X, column.Z,
                WrapCornerGeometry.HipRafterCenterlineY(frame, column.U));
            // A +Z hint keeps the rafter's web upright, whatever the slope of the rafter.
            EmitIBeam(transform, color, drawing.LayerFrameLines, hipTop, hipBottom, webDepth, flangeWidth, Vector3D.ZAxis);
        }

        void EmitPurlinStubs(WrapCornerFrame frame, Matrix4D transform, Building frameSource)
        {
            Color color = frameSource.SecondaryFramesColor.Color;
            // A lighter section than the primary frame, in the secondary frame color.
            double webDepth = 8 * UnitConverter.InchToMeter;       // 8 in
            double flangeWidth = 2.5 * UnitConverter.InchToMeter;  // 2.5 in

            // Each stub entry produces two beams, at its own height stub.Y in feet.
            List<WrapCornerPurlinStub> stubs = WrapCornerGeometry.ComputePurlinStubs(frame);
            foreach (WrapCornerPurlinStub stub in stubs)
            {
                // Both stubs lie level at the stub's height, with the web up-hint +Z.
                double d = stub.OffsetFromWall;

                // Edge stub: along the length direction at the offset width position.
                Point3D edgeBase = ToLocal(
                    frame.Px + frame.SigmaX * d,
                    frame.Pz,
                    stub.Y);
                // SigmaX and SigmaZ set which way from (Px, Pz) the offset goes along width and
                // along length.
                Point3D edgeEnd = ToLocal(
                    frame.Px + frame.SigmaX * d,
                    frame.Pz + frame.SigmaZ * d,
                    stub.Y);
                // For example, with Px = 20, Pz = 0, SigmaX = -1, SigmaZ = 1 and d = 5, the edge
                // stub runs from (15, 0) to (15, 5).
                EmitIBeam(transform, color, drawing.LayerRoofPurlins, edgeBase, edgeEnd, webDepth, flangeWidth, Vector3D.ZAxis);

                // Mid stub: along the width direction at the offset length position.
                Point3D midBase = ToLocal(
                    frame.Px,
                    frame.Pz + frame.SigmaZ * d,
                    stub.Y);
                // Ends at the same point as the edge stub, so the pair forms an L. In the example
                // above it runs from (20, 5) to (15, 5).
                Point3D midEnd = ToLocal(
                    frame.Px + frame.SigmaX * d,
                    frame.Pz + frame.SigmaZ * d,
                    stub.Y);
                EmitIBeam(transform, color, drawing.LayerRoofPurlins, midBase, midEnd, webDepth, flangeWidth, Vector3D.ZAxis);
            }
        }

        /// <summary>
        /// Builds an I-section from three flat quads: two flanges and a web. The axis runs from
        /// start to end, the web lies along the up-hint made perpendicular to the axis, and the
        /// flanges lie along their cross product.
        /// </summary>
        void EmitIBeam(Matrix4D transform, Color color, DxfLayer layer, Point3D startLocal, Point3D endLocal,
            double webDepth, double flangeWidth, Vector3D webUpHint)
        {
            var axisVec = new Vector3D(endLocal.X - startLocal.X, endLocal.Y - startLocal.Y, endLocal.Z - startLocal.Z);
            double axisLength = axisVec.GetLength();
            // A beam of zero length adds nothing, and this also avoids normalizing a zero axis.
            if (axisLength < 1e-9)
                return;

            Vector3D axis = axisVec.GetUnit();

            // Project the up-hint into the plane perpendicular to the axis.
            double phiDot = Vector3D.DotProduct(axis, webUpHint);
            // The hint's component along the axis is removed. For a vertical column with hint (1,
            // 0, 0), phi stays (1, 0, 0) and beta becomes (0, 1, 0).
            var phi = new Vector3D(
                webUpHint.X - axis.X * phiDot,
                webUpHint.Y - axis.Y * phiDot,
                webUpHint.Z - axis.Z * phiDot);
            // If the hint is parallel to the axis, any perpendicular will do. X is tried first,
            // and Y is used when the axis itself lies along X.
            if (phi.GetLength() < 1e-9)
            {
                phi = Vector3D.CrossProduct(axis, Vector3D.XAxis);
                if (phi.GetLength() < 1e-9)
                    phi = Vector3D.CrossProduct(axis, Vector3D.YAxis);
            }
            phi = phi.GetUnit();
            // With axis and phi both unit and perpendicular, beta completes the frame. The web
            // lies along phi and the flanges along beta.
            Vector3D beta = Vector3D.CrossProduct(axis, phi).GetUnit();

            double webHalf = webDepth / 2;
            double flangeHalf = flangeWidth / 2;

            var mesh = new DxfPolyfaceMesh(color);
            mesh.Layer = layer;

            // Flange edges at start and end, then the web's centre line at start and end.
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 0, beta, -flangeHalf, phi, -webHalf));
            // axisVec is not normalized, so an axisScale of 1 reaches the end point exactly.
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 0, beta, -flangeHalf, phi, +webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 0, beta, +flangeHalf, phi, -webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 0, beta, +flangeHalf, phi, +webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 1, beta, -flangeHalf, phi, -webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 1, beta, -flangeHalf, phi, +webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 1, beta, +flangeHalf, phi, -webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 1, beta, +flangeHalf, phi, +webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 0, beta, 0, phi, -webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 0, beta, 0, phi, +webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 1, beta, 0, phi, -webHalf));
            mesh.Vertices.Add(Vertex(transform, startLocal, axisVec, 1, beta, 0, phi, +webHalf));

            var v = mesh.Vertices;
            // The first two faces are the flanges at -webHalf and +webHalf along phi, each
            // spanning the flange width along beta.
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[0], v[2], v[6], v[4]));
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[1], v[3], v[7], v[5]));
            // The web lies in the beta = 0 plane and spans the full web depth between the flanges.
            mesh.Faces.Add(new DxfMeshFace(mesh.Color, v[8], v[9], v[11], v[10]));

            model.Entities.Add(mesh);
        }

        static DxfVertex3D Vertex(Matrix4D transform, Point3D basePoint, Vector3D axis, double axisScale,
            Vector3D side, double sideScale, Vector3D up, double upScale)
        {
            // The point is basePoint plus the three scaled direction vectors, and it is
            // transformed only after this sum.
            var p = new Point3D(
                basePoint.X + axis.X * axisScale + side.X * sideScale + up.X * upScale,
                basePoint.Y + axis.Y * axisScale + side.Y * sideScale + up.Y * upScale,
                basePoint.Z + axis.Z * axisScale + side.Z * sideScale + up.Z * upScale);
            return new DxfVertex3D(transform.Transform(p));
        }

        Dxf3DFace EmitRoofTriangle(Matrix4D transform, Color color, Point3D a, Point3D b, Point3D c)
        {
            // A triangle as a 3D face whose last corner is repeated.
            var face = new Dxf3DFace(transform.Transform(a), transform.Transform(b), transform.Transform(c),
                transform.Transform(c));
            // The color is set after construction because this constructor takes no color, unlike
            // the one in EmitTrimQuad.
            face.Color = color;
            face.Layer = drawing.LayerRoofSurface;
            model.Entities.Add(face);
            return face;
        }

        static Point3D ToLocal(double widthFeet, double lengthFeet, double heightFeet)
        {
            const double feet2Meters = UnitConverter.FeetToMeter;
            // Width maps to +X and length to -Y. With a factor of 0.3048, (10, 20, 8) ft becomes
            // (3.048, -6.096, 2.4384) m.
            return new Point3D(widthFeet * feet2Meters, -lengthFeet * feet2Meters, heightFeet * feet2Meters);
        }

        static Point3D FloorPoint(double widthFeet, double lengthFeet, double heightMeters)
        {
            const double feet2Meters = UnitConverter.FeetToMeter;
            // Same plan mapping as ToLocal, but the height is already in meters, as FloorThickness
            // is.
            return new Point3D(widthFeet * feet2Meters, -lengthFeet * feet2Meters, heightMeters);
        }

        /// <summary>
        /// Returns the first lean-to in job.Buildings attached to this parent on the given side, or
        /// null if there is none. If several match, list order decides which one is used.
        /// </summary>
        JobBuilding FindLeanTo(Side attachmentSide)
        {
            foreach (JobBuilding b in job.Buildings)
            {
                if (b.RelationshipType != BuildingRelationshipType.LeanTo)
                    continue;
                // The parent is matched by reference, so an equal but separate JobBuilding does
                // not count.
                if (!ReferenceEquals(b.ParentBuilding, parentJobBuilding))
                    continue;
                if (b.AttachmentSide != attachmentSide)
                    continue;
                return b;
            }
            return null;
        }

        /// <summary>
        ///   The attachment side of the lean-to on a corner's sidewall.
        /// </summary>
        static Side CornerSidewall(string cornerId)
        {
            // Any id not starting with FSW maps to Back, and in CornerEndwall any id not ending
            // with LEW maps to Right. Both rely on the fixed CornerIds.
            return cornerId.StartsWith("FSW", StringComparison.OrdinalIgnoreCase) ? Side.Front : Side.Back;
        }

        static Side CornerEndwall(string cornerId)
        {
            // Uses an ordinal, case-insensitive suffix test; for example, "BSW-LEW" gives Left and
            // "BSW-REW" gives Right.
            return cornerId.EndsWith("LEW", StringComparison.OrdinalIgnoreCase) ? Side.Left : Side.Right;
        }

        /// <summary>
        ///   The end sides suppressed by the wrapped corners for a lean-to attached
        ///   on the given side.
        /// </summary>
        public static IList<Side> GetSuppressedEndWalls(WrappedCorners wrappedCorners,
            Side leanToAttachmentSide)
        {
            // A new list is returned even when empty, in corner-table order and without
            // duplicates.
            var ends = new List<Side>();
            if (wrappedCorners == WrappedCorners.None)
                return ends;

            for (int i = 0; i < CornerIds.Length; ++i)
            {
                // Uses the same all-bits test as GenerateWrapCorners.
                if ((wrappedCorners & CornerFlags[i]) != CornerFlags[i])
                    continue;

                string cornerId = CornerIds[i];
                Side end;
                // This checks the sidewall first. With the current mapping, the sidewall sides
                // (Front, Back) and endwall sides (Left, Right) never overlap, so only one branch
                // can match.
                if (leanToAttachmentSide == CornerSidewall(cornerId))
                    end = SidewallWrappedEndSide(cornerId);
                else if (leanToAttachmentSide == CornerEndwall(cornerId))
                    end = EndwallWrappedEndSide(cornerId);
                else
                    continue;

                // For example, a Front lean-to with both "FSW-LEW" and "FSW-REW" wrapped gets
                // Right and then Left. Two corners that map to the same end add it only once.
                if (!ends.Contains(end))
                    ends.Add(end);
            }

            return ends;
        }

        static Side SidewallWrappedEndSide(string cornerId)
        {
            // "FSW-LEW" and "BSW-REW" give Right, and the other two ids give Left.
            return cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase) || cornerId.Equals("BSW-REW", StringComparison.OrdinalIgnoreCase)
                ? Side.Right : Side.Left;
        }

        static Side EndwallWrappedEndSide(string cornerId)
        {
            // The reverse of SidewallWrappedEndSide. For example, a Left lean-to with "FSW-LEW"
            // wrapped gets Left, and with "BSW-LEW" wrapped gets Right.
            return cornerId.Equals("FSW-LEW", StringComparison.OrdinalIgnoreCase) || cornerId.Equals("BSW-REW", StringComparison.OrdinalIgnoreCase)
                ? Side.Left : Side.Right;
        }
    }
}
