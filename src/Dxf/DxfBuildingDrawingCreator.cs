/*
 * Builds a 3D DXF model of a framed building: floor, corner and roof trims, wall sheeting with
 * openings and wainscot, frames, wind columns, soffits, purlins, girts, bracing, roof sheeting,
 * canopies and inset bay skirts. GenerateBuildingDrawing is the only public entry point. It
 * derives one building transform and passes composed transforms to private Add* helpers, which
 * write entities straight into the shared DxfModel. Most parts are laid out as 2D contours in a
 * local plane, lifted into 3D by Translation * RotateZ * RotateX(PI / 2) chains and filled through
 * AddPolyfaceMesh. Transparent canopy faces and window panes wait in transparentEntities and are
 * added after the opaque geometry. SuppressedEndWalls must be set before GenerateBuildingDrawing
 * runs.
 */
using System;
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using ALTENOR.Data;
using ALTENOR.Drawing;

namespace ALTENOR.Dxf
{
    /// <summary>
    /// An instance is tied to one SceneDrawing and one Building. Every Add* method appends to the
    /// same model and reads layers from the same drawing, so output from different buildings can
    /// only be kept apart by using separate creators.
    /// </summary>
    public class DxfBuildingDrawingCreator
    {
        /// <summary>
        /// Supplies the target layers (wall, roof, frame, soffit and others) and the
        /// EntityRenderInfoList that receives texture mapping data for wall, roof and canopy
        /// surfaces.
        /// </summary>
        private SceneDrawing drawing;
        /// <summary>
        /// The only option read in this class is ShowColumnsAsLines, which switches frames between
        /// stick lines and meshed members.
        /// </summary>
        private RenderingOptions renderingOptions;
        /// <summary>
        /// The building description that drives every dimension, colour and on/off switch used
        /// below.
        /// </summary>
        private Building building;
        /// <summary>
        /// Cached from drawing.Model at construction. Every entity created here is added to this
        /// instance's Entities collection.
        /// </summary>
        private DxfModel model;

        /// <summary>
        /// Model and options are read once here. If drawing.Model is later replaced by another
        /// object, this creator keeps writing to the one captured now.
        /// </summary>
        public DxfBuildingDrawingCreator(SceneDrawing drawing, Building building)
        {
            this.drawing = drawing;
            this.model = drawing.Model;
            this.renderingOptions = drawing.RenderingOptions;
            this.building = building;
        }

        /// <summary>
        /// Gets or sets those end walls (specified as <see cref="Side"/>) that do not close in over the roof contour between the left and right eaves.
        /// </summary>
        public ICollection<Side> SuppressedEndWalls { get; set; }

        /// <summary>
        /// Determines whether the wrapped (roof) part of the end wall should not be drawn due to <see cref="SuppressedEndWalls"/>.
        /// </summary>
        private bool IsWrappedEndSuppressed(EndWall wall)
        {
            // A null collection means no end wall is suppressed. Listing a side more than once has
            // the same effect as listing it once.
            return SuppressedEndWalls != null && SuppressedEndWalls.Contains(wall.Side);
        }

        /// <summary>
        /// Filled by AddCanopy (canopy glazing) and AddWindow (window panes) while the walls and
        /// canopies are built. GenerateBuildingDrawing copies the list into the model near the end,
        /// so these faces come after the opaque ones in the entity list. Nothing in this class
        /// clears it.
        /// </summary>
        private List<DxfEntity> transparentEntities = new List<DxfEntity>();

        /// <summary>
        /// Emits the whole building in a fixed order: floor, end and side wall corner trims, end
        /// wall sheeting and parapet corner columns, side wall sheeting, frames, roof trims and
        /// soffits, purlins, roof bracing, girts, roof sheeting, canopies, transparent entities and
        /// finally inset bay skirts. The roof trim and soffit block and the roof sheeting block are
        /// skipped when RemoveRoofSheeting is set.
        /// </summary>
        public void GenerateBuildingDrawing()
        {
            // Applied to a point, the rightmost factor acts first: the building-local point is
            // rotated about Z by OrientationAngle, then moved to Position. Every later transform
            // is composed on the left with this one.
            Matrix4D buildingTransform = Transformation4D.Translation((Vector3D)building.Position) * Transformation4D.RotateZ(building.OrientationAngle);
            double halfWidth = building.Width / 2;
            double halfLength = building.Length / 2;

            // The floor is built before the transform is lifted, so its slab spans local Z 0 to
            // FloorThickness, and everything after it starts on top of the slab.
            AddFloor(buildingTransform);

            // From here on, local Z 0 is the top of the floor. A FloorThickness of 0.15, for
            // example, raises every wall, frame and roof entity by 0.15.
            buildingTransform *= Transformation4D.Translation(0, 0, building.FloorThickness);

            // Despite its name this holds the index of the last roof bay (Count - 1). It is used
            // below to pick the last inset and trimmed contours.
            int nrOfBays = building.RoofBays.Count - 1;

            // Three parallel lists with one entry per roof bay: the contour from
            // GetRoofContour(i), that contour offset by -0.01, and the trimmed contour from
            // GetTrimmedRoofContour. Later code indexes all three by the same roof bay index.
            List<Polyline2D> outsetRoofBayRoofContours = new List<Polyline2D>();
            List<Polyline2D> insetRoofBayRoofContours = new List<Polyline2D>();
            List<Polyline2D> trimmedRoofBayRoofContours = new List<Polyline2D>();
            for (int i = 0; i < building.RoofBays.Count; i++)
            {
                Polyline2D roofContour = building.GetRoofContour(i);
                outsetRoofBayRoofContours.Add(roofContour);
                // The -0.01 offset gives a contour just off the roof surface. It is the one handed
                // to the end wall roof trim and to AddFrontBackRoofTrims.
                insetRoofBayRoofContours.Add(GeoUtil.OffsetPolyline(roofContour, -0.01));
                trimmedRoofBayRoofContours.Add(building.GetTrimmedRoofContour(roofContour));
            }

            // The first and last bay contours are the ones the left and right end wall bays are
            // built against.
            Polyline2D leftOuterRoofContour = outsetRoofBayRoofContours[0];
            Polyline2D rightOuterRoofContour = outsetRoofBayRoofContours[building.RoofBays.Count - 1];
            // Corner1 and Corner2 of these bounds give the extents used for parapet corner columns
            // and for the front and back Y limits of roof sheeting, purlins and eave struts.
            Bounds2D roofXYBounds = building.GetRoofXYBounds();

            EndWall leftWall = building.LeftWall;
            // The left end wall plane sits at the front edge plus the width of the left inset
            // bays. For example, Length 30 with 6 of left inset width gives -15 + 6 = -9.
            double leftWallY = -halfLength + building.GetLeftInsetWidth();

            EndWall rightWall = building.RightWall;
            // Mirror of leftWallY: the right end wall plane is pulled in from +halfLength by the
            // right inset width.
            double rightWallY = halfLength - building.GetRightInsetWidth();

            // End wall corner trims are skipped for suppressed sides. Side wall trims below are
            // always drawn.
            if (!IsWrappedEndSuppressed(leftWall))
            {
                AddEndWallTrim(buildingTransform * Transformation4D.Translation(-halfWidth, leftWallY, 0) * Transformation4D.RotateX(Math.PI / 2), leftWall);
            }
            if (!IsWrappedEndSuppressed(rightWall))
            {
                // The extra RotateZ(PI) turns the right end wall so its local X runs from
                // +halfWidth back towards -halfWidth and its local +Z points out of the far end.
                AddEndWallTrim(buildingTransform * Transformation4D.Translation(halfWidth, rightWallY, 0) * Transformation4D.RotateZ(Math.PI) * Transformation4D.RotateX(Math.PI / 2), rightWall);
            }
            // For the front wall, local X runs along the building's Y from -halfLength, and local
            // +Z, after RotateX then RotateZ(PI / 2), points along building +X, out of the wall at
            // x = halfWidth.
            AddSideWallTrim(buildingTransform * Transformation4D.Translation(halfWidth, -halfLength, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2), building.FrontWall);
            AddSideWallTrim(buildingTransform * Transformation4D.Translation(-halfWidth, halfLength, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2), building.BackWall);

            if (building.ShowWallSheeting(leftWall) && !IsWrappedEndSuppressed(leftWall))
            {
                double bayAbsX = -halfWidth; // The X position of the (outer) face of the end wall in absolute building coords.
                // Each iteration builds the bay at the current X and advances X by the width the
                // helper returns, so bay i starts where bay i - 1 ended. Example: widths 4, 4 and
                // 4 from -6 give bay starts -6, -2 and 2.
                for (int i = 0; i < leftWall.EndWallBays.Count; i++)
                {
                    // bayTransform maps bay-local coordinates into building coordinates before the
                    // building transform is applied. It is passed separately as
                    // bayToBuildingCsTransform so that door and window columns can find their X
                    // positions against the frame contour.
                    Matrix4D bayTransform = Transformation4D.Translation(bayAbsX, leftWallY, 0) * Transformation4D.RotateZ(0) * Transformation4D.RotateX(Math.PI / 2);
                    // xDirection 1 tells the helper that bay X grows in building +X on this side.
                    // The right wall passes -1.
                    bayAbsX += AddEndWallBayMesh(drawing, leftWall, leftOuterRoofContour, i, bayAbsX, 1, buildingTransform * bayTransform, Transformation4D.Translation(-bayAbsX, 0, 0), bayTransform);
                }
            }
            // Parapet end walls get C-columns at the roof corners when the adjacent side wall has
            // an eave extension. The back side uses the first non-inset end wall bay and the front
            // side uses the last.
            if (leftWall.IsParapet)
            {
                if (building.BackWall.GetMaxEaveExtension() > 0)
                {
                    // Only the corner bay's parapet height matters here. If that bay is not a
                    // parapet, no corner column is drawn even though the wall is.
                    Bay bay = leftWall.FirstNonInsetBay;
                    if (bay.IsParapet)
                    {
                        // The column is placed at the roof bounds' minimum X (the back eave
                        // overhang) on the end wall plane, with no rotation.
                        Matrix4D parapetCornerTransform =
                            buildingTransform *
                            Transformation4D.Translation(roofXYBounds.Corner1.X, leftWallY, 0)
                            ;
                        AddEndWallCornerCeeColumn(parapetCornerTransform, bay.ParapetHeight);
                    }
                }
                if (building.FrontWall.GetMaxEaveExtension() > 0)
                {
                    Bay bay = leftWall.LastNonInsetBay;
                    if (bay.IsParapet)
                    {
                        // Scaling(-1, 1, 1) mirrors the column about its own origin, so at the
                        // front corner (maximum roof X) its body extends back towards the building
                        // rather than past the overhang.
                        Matrix4D parapetCornerTransform =
                            buildingTransform *
                            Transformation4D.Translation(roofXYBounds.Corner2.X, leftWallY, 0) *
                            Transformation4D.Scaling(-1, 1, 1)
                            ;
                        AddEndWallCornerCeeColumn(parapetCornerTransform, bay.ParapetHeight);
                    }
                }
            }
            // Same flow as the left wall, but X starts at +halfWidth and decreases by each
            // returned bay width.
            if (building.ShowWallSheeting(rightWall) && !IsWrappedEndSuppressed(rightWall))
            {
                double bayAbsX = halfWidth; // The X position of the (inner) face of the end wall in absolute building coords.
                for (int i = 0; i < rightWall.EndWallBays.Count; i++)
                {
                    Matrix4D bayTransform = Transformation4D.Translation(bayAbsX, rightWallY, 0) * Transformation4D.RotateZ(Math.PI) * Transformation4D.RotateX(Math.PI / 2);
                    // The helper returns a positive width, which is subtracted here because the
                    // right end wall's local X runs in building -X.
                    bayAbsX -= AddEndWallBayMesh(drawing, rightWall, rightOuterRoofContour, i, bayAbsX, -1, buildingTransform * bayTransform, Transformation4D.Translation(bayAbsX, 0, 0) * Transformation4D.RotateY(Math.PI), bayTransform);
                }
            }
            // Mirror of the left wall parapet columns: on this wall the back corner uses the last
            // non-inset bay and the front corner the first, because the bay order is reversed
            // relative to building X.
            if (rightWall.IsParapet)
            {
                if (building.BackWall.GetMaxEaveExtension() > 0)
                {
                    Bay bay = rightWall.LastNonInsetBay;
                    if (bay.IsParapet)
                    {
                        // Mirror, then a half turn about Z, so the column sits at the back roof
                        // corner of the right end wall and faces the same way relative to the wall
                        // as its left-wall counterpart.
                        Matrix4D parapetCornerTransform =
                            buildingTransform *
                            Transformation4D.Translation(roofXYBounds.Corner1.X, rightWallY, 0) *
                            Transformation4D.Scaling(-1, 1, 1) *
                            Transformation4D.RotateZ(Math.PI);
                        AddEndWallCornerCeeColumn(parapetCornerTransform, bay.ParapetHeight);
                    }
                }
                if (building.FrontWall.GetMaxEaveExtension() > 0)
                {
                    Bay bay = rightWall.FirstNonInsetBay;
                    if (bay.IsParapet)
                    {
                        // Only the half turn is needed at the front corner of the right wall. The
                        // half turn alone already makes the body extend inwards from the maximum X
                        // corner.
                        Matrix4D parapetCornerTransform =
                            buildingTransform *
                            Transformation4D.Translation(roofXYBounds.Corner2.X, rightWallY, 0) *
                            Transformation4D.RotateZ(Math.PI)
                            ;
                        AddEndWallCornerCeeColumn(parapetCornerTransform, bay.ParapetHeight);
                    }
                }
            }

            #region Add the mesh for the side walls.

            // The front wall runs along x = +halfWidth. Its bays are laid out from the front end
            // (-halfLength) towards the back.
            SideWall frontWall = building.FrontWall;
            double frontWallY = -halfLength;
            // Height where the first roof bay's contour crosses x = halfWidth, which is the front
            // eave line of that contour.
            double frontWallIntersectionHeight = Building.GetIntersectionHeight(halfWidth, leftOuterRoofContour);
            if (building.ShowWallSheeting(frontWall))
            {
                // Side wall bays include inset bays. For those the helper draws nothing but still
                // returns the width, so later bays keep their true positions.
                for (int bayIndex = 0; bayIndex < frontWall.SideWallBays.Length; bayIndex++)
                {
                    Matrix4D bayTransform = Transformation4D.Translation(halfWidth, frontWallY, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2);
                    // Inset counts are passed as left, then right, relative to the wall's own
                    // direction. The front wall runs front to back, so building left insets are
                    // its left.
                    frontWallY += AddSideWallBayMesh(drawing, frontWallIntersectionHeight, frontWall, bayIndex, building.NrOfLeftInsetBays, building.NrOfRightInsetBays, buildingTransform * bayTransform, bayTransform);
                }
            }

            SideWall backWall = building.BackWall;
            double backWallY = halfLength;
            // The back wall runs at x = -halfWidth with its height taken from the last roof bay's
            // contour.
            double backWallIntersectionHeight = Building.GetIntersectionHeight(-halfWidth, rightOuterRoofContour);
            if (building.ShowWallSheeting(backWall))
            {
                for (int bayIndex = 0; bayIndex < backWall.SideWallBays.Length; bayIndex++)
                {
                    // RotateZ(-PI / 2) makes the back wall's local X run from +halfLength towards
                    // -halfLength, with local +Z pointing along building -X, out of the wall.
                    Matrix4D bayTransform = Transformation4D.Translation(-halfWidth, backWallY, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2);
                    // Because the back wall runs in reverse, the left and right inset counts are
                    // swapped when passed to the helper.
                    backWallY -= AddSideWallBayMesh(drawing, backWallIntersectionHeight, backWall, bayIndex, building.NrOfRightInsetBays, building.NrOfLeftInsetBays, buildingTransform * bayTransform, bayTransform);
                }
            }

            #endregion Add the mesh for the side walls.

            // Frames are drawn after all wall sheeting and before roof trims, in every case.
            AddFrameMembers(buildingTransform);

            // The roof bounds' Y extents include any end overhang. The first and last roof bays
            // are stretched to them for trims and sheeting.
            double frontCornerY = roofXYBounds.Corner1.Y;
            double backCornerY = roofXYBounds.Corner2.Y;

            // With RemoveRoofSheeting set, end and side roof trims and all soffits are skipped
            // along with the sheeting.
            if (!building.RemoveRoofSheeting)
            {
                // Despite the name, this is the whole first inset roof contour (offset -0.01), not
                // a point.
                Polyline2D leftOuterRoofContourPoint = insetRoofBayRoofContours[0];
                Polyline2D leftTrimmedRoofContour = trimmedRoofBayRoofContours[0];
                // RotateX(PI / 2) maps a contour point (x, h) to building (x, y, h). The trailing
                // Z translation becomes a Y shift, so the left trim moves by -RoofTrim.Elevation,
                // out past the front roof edge. An Elevation of 0.02 puts it at frontCornerY -
                // 0.02.
                Matrix4D leftRoofTrimTransform = buildingTransform * Transformation4D.Translation(0, frontCornerY, 0) * Transformation4D.RotateX(Math.PI / 2) * Transformation4D.Translation(0, 0, building.RoofTrim.Elevation);
                if (building.TrimEnabled && leftWall.RoofTrimEnabled && !leftWall.IsParapet && !IsWrappedEndSuppressed(leftWall))
                {
                    // -ZAxis under the same RotateX maps to building +Y, so the trim's depth runs
                    // from the front edge back into the roof by RoofTrim.Width.
                    AddEndWallRoofTrim(leftRoofTrimTransform, leftOuterRoofContourPoint, leftTrimmedRoofContour, -Vector3D.ZAxis);
                }

                int lastRoofBayIndex = nrOfBays;
                // The last inset and trimmed contours belong to the last roof bay, at the back end
                // of the building.
                Polyline2D rightOuterRoofContourPoint = insetRoofBayRoofContours[lastRoofBayIndex];
                Polyline2D rightTrimmedRoofContour = trimmedRoofBayRoofContours[lastRoofBayIndex];
                // The negated elevation shifts this trim by +RoofTrim.Elevation in Y, out past the
                // back roof edge.
                Matrix4D rightRoofTrimTransform = buildingTransform * Transformation4D.Translation(0, backCornerY, 0) * Transformation4D.RotateX(Math.PI / 2) * Transformation4D.Translation(0, 0, -building.RoofTrim.Elevation);
                if (building.TrimEnabled && rightWall.RoofTrimEnabled && !rightWall.IsParapet && !IsWrappedEndSuppressed(rightWall))
                {
                    // +ZAxis maps to building -Y, so this trim's depth runs from the back edge
                    // forward into the roof.
                    AddEndWallRoofTrim(rightRoofTrimTransform, rightOuterRoofContourPoint, rightTrimmedRoofContour, Vector3D.ZAxis);
                }

                // AddFrontBackRoofTrims returns the matrix it was given, so buildingTransform
                // keeps its value after this assignment.
                buildingTransform = AddFrontBackRoofTrims(buildingTransform, insetRoofBayRoofContours, trimmedRoofBayRoofContours, frontCornerY, backCornerY);

                // Soffits fill the underside of roof overhangs. End wall soffits are described by
                // their own condition and side wall soffits are drawn per roof bay.
                if (building.HasSoffit)
                {
                    // Left and right end wall soffits.
                    if (building.NrOfLeftInsetBays != 0 || !leftWall.IsParapet)
                    {
                        // The end soffit runs between the trim plane at the front roof corner and
                        // the left end wall plane. It is skipped only when the wall is a parapet
                        // with no left inset bays.
                        Matrix4D roofTransform = buildingTransform * Transformation4D.Translation(0, leftWallY, 0) * Transformation4D.RotateX(Math.PI / 2);
                        AddEndWallRoofSoffit(leftTrimmedRoofContour, leftRoofTrimTransform, roofTransform);
                    }
                    // Same rule on the right: a parapet right wall with no right inset bays gets
                    // no end soffit.
                    if (building.NrOfRightInsetBays != 0 || !rightWall.IsParapet)
                    {
                        Matrix4D roofTransform = buildingTransform * Transformation4D.Translation(0, rightWallY, 0) * Transformation4D.RotateX(Math.PI / 2);
                        AddEndWallRoofSoffit(rightTrimmedRoofContour, rightRoofTrimTransform, roofTransform);
                    }

                    // Bay Y positions here start at the raw front edge, not at the roof bounds, so
                    // each side soffit strip covers exactly its roof bay's width.
                    double previousBayY = -0.5 * building.Length;
                    for (int i = 0; i < building.RoofBays.Count; i++)
                    {
                        RoofBay roofBay = building.RoofBays[i];

                        double bayLeftY = previousBayY;
                        double bayRightY = bayLeftY + roofBay.Width;

                        Polyline2D roofContour = outsetRoofBayRoofContours[i];
                        // The last contour point is the front (x = +halfWidth side) eave end.
                        // Index 0 is the back eave end.
                        int roofPoint2Index = roofContour.Count - 1;

                        Matrix4D bayLeftTransform = buildingTransform * Transformation4D.Translation(0, bayLeftY, 0) * Transformation4D.RotateX(Math.PI / 2);
                        Matrix4D bayRightTransform = buildingTransform * Transformation4D.Translation(0, bayRightY, 0) * Transformation4D.RotateX(Math.PI / 2);
                        Polyline2D trimmedRoofContour = building.GetTrimmedRoofContour(roofContour);
                        // The front soffit uses the last contour segment (from Count - 1 towards
                        // Count - 2), cut at the front wall line x = +halfWidth.
                        AddSideWallRoofSoffit(halfWidth, trimmedRoofContour, roofPoint2Index, roofPoint2Index - 1, bayLeftTransform, bayRightTransform);
                        // The back soffit uses the first contour segment (points 0 to 1), cut at x
                        // = -halfWidth.
                        AddSideWallRoofSoffit(-halfWidth, trimmedRoofContour, 0, 1, bayLeftTransform, bayRightTransform);

                        previousBayY = bayRightY;
                    }
                }
            }

            AddRoofPurlins(buildingTransform);

            AddRoofCrossBracing(buildingTransform);

            AddWallGirts(buildingTransform);

            // Roof sheeting: one 3D face per contour segment per roof bay, coloured and textured
            // with the roof colour and placed on the roof surface layer.
            if (!building.RemoveRoofSheeting)
            {
                // Running Y of each bay's front edge, starting at the raw front wall line and
                // advanced by each bay width.
                double bayY1 = -0.5 * building.Length;
                for (int i = 0; i < building.RoofBays.Count; i++)
                {
                    Polyline2D roofContour = building.GetRoofContour(i);

                    double renderBayY1;
                    // The first and last bays are widened to the roof bounds so the sheeting
                    // covers the end overhangs. Example: bounds -15.5 to 15.5 with three 10-wide
                    // bays gives -15.5 to -5, -5 to 5 and 5 to 15.5.
                    if (i == 0) renderBayY1 = frontCornerY;
                    else renderBayY1 = bayY1;

                    // This width is added after both render ends are chosen, so renderBayY2 for a
                    // middle bay is the next bay's start.
                    double bayWidth = building.RoofBays[i].Width;

                    double renderBayY2;
                    if (i == building.RoofBays.Count - 1) renderBayY2 = backCornerY;
                    else renderBayY2 = bayY1 + bayWidth;

                    bayY1 += bayWidth;

                    // A contour with N points gives N - 1 faces per bay. Each face's corners go
                    // around point c-1 and point c at the two render Y values.
                    for (int c = 1; c < roofContour.Count; c++)
                    {
                        Point2D contourPoint1 = roofContour[c - 1];
                        Point2D contourPoint2 = roofContour[c];
                        Dxf3DFace roofFace = new Dxf3DFace(
                            buildingTransform.Transform(new Point3D(contourPoint1.X, renderBayY1, contourPoint1.Y)),
                            buildingTransform.Transform(new Point3D(contourPoint1.X, renderBayY2, contourPoint1.Y)),
                            buildingTransform.Transform(new Point3D(contourPoint2.X, renderBayY2, contourPoint2.Y)),
                            buildingTransform.Transform(new Point3D(contourPoint2.X, renderBayY1, contourPoint2.Y))
                            );
                        roofFace.Color = building.RoofColor.Color;
                        roofFace.Layer = drawing.LayerRoofSurface;
                        this.model.Entities.Add(roofFace);

                        // Unit direction of the contour segment in (x, height). It sets the
                        // texture's V axis along the slope.
                        Vector2D roofTangent = (contourPoint2 - contourPoint1).GetUnit();
                        Texture roofTexture = building.RoofColor.Texture;
                        // Texture U runs along building Y and V up the slope, each scaled by the
                        // texture size. The texture origin is the transformed building origin, so
                        // sheeting patterns line up across bays.
                        drawing.EntityRenderInfoList.Add(
                            new EntityRenderInfo(
                                roofFace,
                                roofTexture,
                                buildingTransform.Transform(Vector3D.YAxis * roofTexture.Size.X),
                                buildingTransform.Transform(new Vector3D(roofTangent.X, 0, roofTangent.Y) * roofTexture.Size.Y),
                                buildingTransform.Transform(Point3D.Zero)
                                ));
                    }

                }
            }

            // Canopies are attached per wall in a frame whose X runs along the wall and whose Y
            // points away from it. The transforms have no RotateX, unlike the wall meshes.
            AddCanopiesForWall(drawing, building.FrontWall, buildingTransform * Transformation4D.Translation(halfWidth, -halfLength, 0) * Transformation4D.RotateZ(Math.PI / 2));
            AddCanopiesForWall(drawing, building.BackWall, buildingTransform * Transformation4D.Translation(-halfWidth, halfLength, 0) * Transformation4D.RotateZ(-Math.PI / 2));
            // The left wall's canopy frame starts at -halfLength offset by FrontWall.Left along Y,
            // and X runs along building +X.
            AddCanopiesForWall(drawing, building.LeftWall, buildingTransform * Transformation4D.Translation(-halfWidth, -halfLength + building.FrontWall.Left, 0) * Transformation4D.RotateZ(0));
            // The right wall's canopy frame is turned by PI, so its X runs along building -X from
            // +halfWidth.
            AddCanopiesForWall(drawing, building.RightWall, buildingTransform * Transformation4D.Translation(halfWidth, -halfLength + building.FrontWall.Right, 0) * Transformation4D.RotateZ(Math.PI));

            // Adds the canopy glazing and window panes after every opaque entity created so far.
            foreach (DxfEntity entity in transparentEntities)
            {
                this.model.Entities.Add(entity);
            }

            // Inset bay skirts are the last entities added, after the transparent ones.
            AddInsetBaySkirts(drawing, buildingTransform);
        }

        /// <summary>
        /// Draws skirt panels on bays of inset end regions when HasSkirt is set. For each inset
        /// roof bay it builds the front and back side wall bays, then every bay of the
        /// corresponding end wall along the building's outer end line.
        /// </summary>
        private void AddInsetBaySkirts(SceneDrawing drawing, Matrix4D buildingTransform)
        {
            if (building.HasSkirt)
            {
                // Left inset bays are the first NrOfLeftInsetBays roof bays, counted from the
                // front end at -Length / 2.
                if (building.NrOfLeftInsetBays > 0)
                {
                    double bayY1 = -0.5 * building.Length;
                    // Each roof bay spans bayY1 to nextBayY1. Front bays are placed from their
                    // front edge and back bays from their far edge, because the back wall's local
                    // X runs backwards.
                    for (int i = 0; i < building.NrOfLeftInsetBays; i++)
                    {
                        RoofBay roofBay = building.RoofBays[i];
                        double nextBayY1 = bayY1 + roofBay.Width;
                        // Same orientation as the front wall sheeting: origin at x = +Width / 2,
                        // local X along building +Y.
                        AddInsetBaySkirt(drawing, roofBay.FrontBay, buildingTransform * Transformation4D.Translation(building.Width * 0.5, bayY1, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2));
                        // Same orientation as the back wall sheeting: origin at x = -Width / 2 and
                        // at the bay's far Y, local X along building -Y.
                        AddInsetBaySkirt(drawing, roofBay.BackBay, buildingTransform * Transformation4D.Translation(-building.Width * 0.5, nextBayY1, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2));
                        bayY1 = nextBayY1;
                    }
                    // The left end wall's bays are drawn on the outer end line y = -Length / 2,
                    // not on the inset end wall plane, stepping X from -Width / 2.
                    IList<Bay> leftBays = building.LeftWall.Bays;
                    double x = 0;
                    for (int i = 0; i < leftBays.Count; i++)
                    {
                        Bay leftBay = leftBays[i];
                        double nextX = x + leftBay.Width;
                        AddInsetBaySkirt(drawing, leftBay, buildingTransform * Transformation4D.Translation(-0.5 * building.Width + x, -0.5 * building.Length, 0) * Transformation4D.RotateX(Math.PI / 2));
                        x = nextX;
                    }
                }
                // Right insets are the last NrOfRightInsetBays roof bays, walked back from the
                // back end at +Length / 2.
                if (building.NrOfRightInsetBays > 0)
                {
                    double bayY2 = 0.5 * building.Length;
                    // Counts down from the last roof bay. Example: 5 roof bays with 2 right insets
                    // visit i = 4, then 3.
                    for (int i = building.RoofBays.Count - 1; i >= building.RoofBays.Count - building.NrOfRightInsetBays; i--)
                    {
                        RoofBay roofBay = building.RoofBays[i];
                        double nextBayY2 = bayY2 - roofBay.Width;
                        AddInsetBaySkirt(drawing, roofBay.FrontBay, buildingTransform * Transformation4D.Translation(building.Width * 0.5, nextBayY2, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2));
                        AddInsetBaySkirt(drawing, roofBay.BackBay, buildingTransform * Transformation4D.Translation(-building.Width * 0.5, bayY2, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2));
                        bayY2 = nextBayY2;
                    }
                    // The right end wall's bays go on the line y = +Length / 2.
                    IList<Bay> rightBays = building.RightWall.Bays;
                    double x = 0;
                    for (int i = 0; i < rightBays.Count; i++)
                    {
                        Bay rightBay = rightBays[i];
                        double nextX = x + rightBay.Width;
                        // X is subtracted because the right end wall is turned by PI, so its bays
                        // run from +Width / 2 towards -Width / 2.
                        AddInsetBaySkirt(drawing, rightBay, buildingTransform * Transformation4D.Translation(0.5 * building.Width - x, 0.5 * building.Length, 0) * Transformation4D.RotateZ(Math.PI) * Transformation4D.RotateX(Math.PI / 2));
                        x = nextX;
                    }
                }
            }
        }

        /// <summary>
        /// The contour comes from GetContour with both flags true and the building's
        /// SkirtElevation. It is drawn through the plain AddBayMesh overload, so it gets
        /// BayColorEven and the wall texture, with no openings cut.
        /// </summary>
        private void AddInsetBaySkirt(SceneDrawing drawing, Bay bay, Matrix4D transform)
        {
            Polygon2D bayBoundary = bay.GetContour(true, true, building.SkirtElevation);
            AddBayMesh(drawing, transform, bayBoundary);
        }

        /// <summary>
        /// Draws the eave trims along the front and back roof edges, one pair of faces per roof bay
        /// per side. Where neighbouring bays have different eave extensions, it shortens or extends
        /// bay ends by 0.01 and adds joint faces to close the step. The matrix is returned
        /// unchanged.
        /// </summary>
        private Matrix4D AddFrontBackRoofTrims(Matrix4D buildingTransform, List<Polyline2D> outsetRoofBayRoofContours, List<Polyline2D> trimmedRoofBayRoofContours, double roofY1, double roofY2)
        {
            // Carried between iterations so each bay can compare its eave extensions with its
            // neighbours' and join its trim to the previous bay's.
            RoofBay previousRoofBay = null;
            double prevBayY = -0.5 * building.Length;
            // End corners of the previous bay's front and back trims. They stay null until a trim
            // has been drawn on that side, which also suppresses joints for the first bay.
            Point3D? prevFrontEdgeTrimStart3D = null;
            Point3D? prevFrontFaceTrimEnd3D = null;
            Point3D? prevBackEdgeTrimStart3D = null;
            Point3D? prevBackFaceTrimEnd3D = null;

            // The roof bays are walked from the front end of the building to the back.
            for (int roofBayIndex = 0; roofBayIndex < building.RoofBays.Count; roofBayIndex++)
            {
                RoofBay roofBay = building.RoofBays[roofBayIndex];
                RoofBay nextRoofBay = null;
                if (roofBayIndex + 1 < building.RoofBays.Count) nextRoofBay = building.RoofBays[roofBayIndex + 1];
                double nextBayY = prevBayY + roofBay.Width;

                // As with the roof sheeting, the first and last bays are stretched to the roof
                // bounds (roofY1 and roofY2) and the others use their own edges.
                double bayY1;
                if (roofBayIndex == 0) bayY1 = roofY1;
                else bayY1 = prevBayY;

                double bayY2;
                if (roofBayIndex == building.RoofBays.Count - 1) bayY2 = roofY2;
                else bayY2 = nextBayY;

                // Edge Y limits start equal to the bay limits and are nudged by 0.01 below where
                // eave extensions differ from a neighbour.
                double frontEdgeY1 = bayY1;
                double frontEdgeY2 = bayY2;
                double backEdgeY1 = bayY1;
                double backEdgeY2 = bayY2;

                // A joint offset is set only when this bay's extension differs from the previous
                // bay's. It is the trim width along -Y or +Y, depending on which bay reaches
                // further out.
                Vector3D? frontEdgeJoint = null;
                Vector3D? backFaceJoint = null;

                // Differences within 1e-5 count as equal, so no nudge or joint is made for nearly
                // matching extensions.
                if (previousRoofBay != null)
                {
                    // The previous bay reaches further out, so this bay's trim starts 0.01 later.
                    // Example: previous 0.6, current 0.3 gives frontEdgeY1 + 0.01 and a joint of
                    // (0, -RoofTrim.Width, 0).
                    if (previousRoofBay.FrontBay.EffectiveEaveExtension > roofBay.FrontBay.EffectiveEaveExtension + 1e-5)
                    {
                        frontEdgeY1 += 0.01;
                        frontEdgeJoint = new Vector3D(0, -building.RoofTrim.Width, 0);
                    }
                    else if (previousRoofBay.FrontBay.EffectiveEaveExtension + 1e-5 < roofBay.FrontBay.EffectiveEaveExtension)
                    {
                        frontEdgeY1 -= 0.01;
                        frontEdgeJoint = new Vector3D(0, building.RoofTrim.Width, 0);
                    }
                    // Same comparison for the back eave, using BackBay extensions and the back
                    // joint offset.
                    if (previousRoofBay.BackBay.EffectiveEaveExtension > roofBay.BackBay.EffectiveEaveExtension + 1e-5)
                    {
                        backEdgeY1 += 0.01;
                        backFaceJoint = new Vector3D(0, -building.RoofTrim.Width, 0);
                    }
                    else if (previousRoofBay.BackBay.EffectiveEaveExtension + 1e-5 < roofBay.BackBay.EffectiveEaveExtension)
                    {
                        backEdgeY1 -= 0.01;
                        backFaceJoint = new Vector3D(0, building.RoofTrim.Width, 0);
                    }
                }
                // The end of the bay is treated the same way against the next bay. Only the Y
                // limit moves, because joints are always drawn from the later bay.
                if (nextRoofBay != null)
                {
                    // If the next bay reaches further out, this bay's front trim ends 0.01 early.
                    // If it reaches less far, the trim runs 0.01 past the bay boundary.
                    if (nextRoofBay.FrontBay.EffectiveEaveExtension > roofBay.FrontBay.EffectiveEaveExtension + 1e-5)
                    {
                        frontEdgeY2 -= 0.01;
                    }
                    else if (nextRoofBay.FrontBay.EffectiveEaveExtension + 1e-5 < roofBay.FrontBay.EffectiveEaveExtension)
                    {
                        frontEdgeY2 += 0.01;
                    }
                    if (nextRoofBay.BackBay.EffectiveEaveExtension > roofBay.BackBay.EffectiveEaveExtension + 1e-5)
                    {
                        backEdgeY2 -= 0.01;
                    }
                    else if (nextRoofBay.BackBay.EffectiveEaveExtension + 1e-5 < roofBay.BackBay.EffectiveEaveExtension)
                    {
                        backEdgeY2 += 0.01;
                    }
                }

                // The trimmed contour gives the inner line of the trim and the -0.01 contour gives
                // its outer line, both at the same contour indices.
                Polyline2D trimmedRoofContour = trimmedRoofBayRoofContours[roofBayIndex];
                Polyline2D outsetRoofContour = outsetRoofBayRoofContours[roofBayIndex];
                // The last contour point is the front eave end (x = +halfWidth side). Index 0 is
                // the back eave end.
                int roofPoint2Index = outsetRoofContour.Count - 1;
                // A parapet front wall hides the eave, so the front trim is drawn only for inset
                // bays in that case.
                if (roofBay.IsInset || !building.FrontWall.IsParapet)
                {
                    // Trim-width vector pointing from the front eave point along the trimmed
                    // contour towards the previous point. Example: a width of 0.15 along a unit
                    // direction (-0.995, 0.0995) gives (-0.149, 0.015).
                    Vector2D frontEdgeTrimDelta = building.RoofTrim.Width * (trimmedRoofContour[roofPoint2Index - 1] - trimmedRoofContour[roofPoint2Index]).GetUnit();

                    // Two planes at the bay's trim start and end Y. Under RotateX(PI / 2), contour
                    // points map to building (x, y, height).
                    Matrix4D frontEdgeBayTransform = buildingTransform * Transformation4D.Translation(0, frontEdgeY1, 0) * Transformation4D.RotateX(Math.PI / 2);
                    Matrix4D frontFaceBayTransform = buildingTransform * Transformation4D.Translation(0, frontEdgeY2, 0) * Transformation4D.RotateX(Math.PI / 2);
                    // Naming is by trim direction: the four corners pair the outset and trimmed
                    // eave points at frontEdgeY1 and at frontEdgeY2.
                    Point3D frontEdgeTrimEnd3D = frontEdgeBayTransform.Transform(GetPoint3D(outsetRoofContour[roofPoint2Index]));
                    Point3D frontFaceTrimStart3D = frontEdgeBayTransform.Transform(GetPoint3D(trimmedRoofContour[roofPoint2Index]));
                    Point3D frontEdgeTrimStart3D = frontFaceBayTransform.Transform(GetPoint3D(outsetRoofContour[roofPoint2Index]));
                    Point3D frontFaceTrimEnd3D = frontFaceBayTransform.Transform(GetPoint3D(trimmedRoofContour[roofPoint2Index]));
                    // Edge face between the trimmed contour point and the outset contour point,
                    // spanning the bay from Y1 to Y2.
                    Dxf3DFace frontEdgeRoofTrim = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        frontFaceTrimStart3D,
                        frontEdgeTrimEnd3D,
                        frontEdgeTrimStart3D,
                        frontFaceTrimEnd3D
                        );
                    frontEdgeRoofTrim.Layer = drawing.LayerRoofSurface;
                    this.model.Entities.Add(frontEdgeRoofTrim);

                    // Second face from the outset eave point back along the slope by the trim
                    // width, spanning the same Y range.
                    Dxf3DFace frontFaceRoofTrim = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        frontEdgeBayTransform.Transform(GetPoint3D(outsetRoofContour[roofPoint2Index] + frontEdgeTrimDelta)),
                        frontEdgeTrimEnd3D,
                        frontEdgeTrimStart3D,
                        frontFaceBayTransform.Transform(GetPoint3D(outsetRoofContour[roofPoint2Index] + frontEdgeTrimDelta))
                        );
                    frontFaceRoofTrim.Layer = drawing.LayerRoofSurface;
                    this.model.Entities.Add(frontFaceRoofTrim);

                    // A joint is needed when this bay's starting outer corner does not meet the
                    // previous bay's end corner, which happens after the 0.01 nudges above.
                    if (prevFrontEdgeTrimStart3D.HasValue && !Point3D.AreApproxEqual(frontEdgeTrimEnd3D, prevFrontEdgeTrimStart3D.Value))
                    {
                        Dxf3DFace frontEdgeTrimJointOne = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            frontEdgeTrimEnd3D,
                            frontFaceTrimStart3D,
                            prevFrontFaceTrimEnd3D.Value,
                            prevFrontEdgeTrimStart3D.Value
                            );
                        frontEdgeTrimJointOne.Layer = drawing.LayerRoofSurface;
                        this.model.Entities.Add(frontEdgeTrimJointOne);

                        // The trim-width step is transformed as a vector, so only the rotation
                        // applies and the joint follows the slope.
                        Vector3D v = frontEdgeBayTransform.Transform((Vector3D)frontEdgeTrimDelta);
                        Point3D a = frontEdgeTrimEnd3D + v;
                        Point3D b = prevFrontEdgeTrimStart3D.Value + v;
                        // Joint face two closes the gap at the far side of the face strip by
                        // stepping across by the joint offset (the trim width along Y).
                        Dxf3DFace frontEdgeTrimJointTwo = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            a,
                            b,
                            b + frontEdgeJoint.Value,
                            a + frontEdgeJoint.Value
                            );
                        frontEdgeTrimJointTwo.Layer = drawing.LayerRoofSurface;
                        this.model.Entities.Add(frontEdgeTrimJointTwo);
                    }
                    // This bay's outer and trimmed corners at Y2 become the reference for the next
                    // bay's front joint.
                    prevFrontEdgeTrimStart3D = frontEdgeTrimStart3D;
                    prevFrontFaceTrimEnd3D = frontFaceTrimEnd3D;
                }
                // Same structure for the back eave, skipped for non-inset bays when the back wall
                // is a parapet.
                if (roofBay.IsInset || !building.BackWall.IsParapet)
                {
                    // Trim-width vector from the back eave point at index 0 towards index 1, along
                    // the slope.
                    Vector2D backEdgeTrimDelta = building.RoofTrim.Width * (trimmedRoofContour[1] - trimmedRoofContour[0]).GetUnit();

                    // As on the front, these planes are at the bay's Y1 and Y2 limits for the back
                    // eave.
                    Matrix4D backEdgeBayTransform = buildingTransform * Transformation4D.Translation(0, backEdgeY1, 0) * Transformation4D.RotateX(Math.PI / 2);
                    Matrix4D backFaceBayTransform = buildingTransform * Transformation4D.Translation(0, backEdgeY2, 0) * Transformation4D.RotateX(Math.PI / 2);
                    // Here the "start" corner is at Y1 and the "end" corner at Y2, the reverse of
                    // the front naming.
                    Point3D backEdgeTrimStart3D = backEdgeBayTransform.Transform(GetPoint3D(outsetRoofContour[0]));
                    Point3D backFaceTrimEnd3D = backEdgeBayTransform.Transform(GetPoint3D(trimmedRoofContour[0]));
                    Point3D backEdgeTrimEnd3D = backFaceBayTransform.Transform(GetPoint3D(outsetRoofContour[0]));
                    Point3D backFaceTrimStart3D = backFaceBayTransform.Transform(GetPoint3D(trimmedRoofContour[0]));
                    // Edge face joining the trimmed and outset back eave points across the bay.
                    Dxf3DFace backEdgeRoofTrim = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        backFaceTrimEnd3D,
                        backEdgeTrimStart3D,
                        backEdgeTrimEnd3D,
                        backFaceTrimStart3D
                        );
                    backEdgeRoofTrim.Layer = drawing.LayerRoofSurface;
                    this.model.Entities.Add(backEdgeRoofTrim);

                    Dxf3DFace backFaceRoofTrim = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        backEdgeBayTransform.Transform(GetPoint3D(outsetRoofContour[0] + backEdgeTrimDelta)),
                        backEdgeTrimStart3D,
                        backEdgeTrimEnd3D,
                        backFaceBayTransform.Transform(GetPoint3D(outsetRoofContour[0] + backEdgeTrimDelta))
                        );
                    backFaceRoofTrim.Layer = drawing.LayerRoofSurface;
                    this.model.Entities.Add(backFaceRoofTrim);

                    // Compares this bay's Y1 outer corner with the previous bay's Y2 outer corner,
                    // which was saved under the name prevBackEdgeTrimStart3D.
                    if (prevBackEdgeTrimStart3D.HasValue && !Point3D.AreApproxEqual(backEdgeTrimStart3D, prevBackEdgeTrimStart3D.Value))
                    {
                        Dxf3DFace backEdgeTrimJointOne = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            backEdgeTrimStart3D,
                            backFaceTrimEnd3D,
                            prevBackFaceTrimEnd3D.Value,
                            prevBackEdgeTrimStart3D.Value
                            );
                        backEdgeTrimJointOne.Layer = drawing.LayerRoofSurface;
                        this.model.Entities.Add(backEdgeTrimJointOne);

                        // The back trim step is transformed as a vector, as for the front joint.
                        Vector3D v = backEdgeBayTransform.Transform((Vector3D)backEdgeTrimDelta);
                        Point3D a = backEdgeTrimStart3D + v;
                        Point3D b = prevBackEdgeTrimStart3D.Value + v;
                        Dxf3DFace backEdgeTrimJointTwo = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            a,
                            b,
                            b + backFaceJoint.Value,
                            a + backFaceJoint.Value
                            );
                        backEdgeTrimJointTwo.Layer = drawing.LayerRoofSurface;
                        this.model.Entities.Add(backEdgeTrimJointTwo);
                    }
                    // Saves the Y2 corners, so the next bay's back joint connects to the true end
                    // of this one.
                    prevBackEdgeTrimStart3D = backEdgeTrimEnd3D;
                    prevBackFaceTrimEnd3D = backFaceTrimStart3D;
                }

                // Advances the raw bay boundary, which is independent of the roof bounds
                // stretching applied to the first and last bays.
                prevBayY = nextBayY;
                previousRoofBay = roofBay;
            }
            return buildingTransform;
        }

        /// <summary>
        /// Draws the corner trims of one end wall as solids. A front plane sits
        /// RoofTrim-independent at +CornerTrim.Elevation and a back plane at -(CornerTrim.Width +
        /// Elevation). Outer and inner outlines are made by offsetting the wall contour out and in,
        /// then split into left, roof and right pieces.
        /// </summary>
        private void AddEndWallTrim(Matrix4D transform, EndWall wall)
        {
            // Example: Width 0.1 and Elevation 0.02 put the front plane at local Z 0.02 and the
            // back plane at -0.12, so the trim is 0.14 deep.
            Matrix4D frontFaceTransform = transform * Transformation4D.Translation(0, 0, building.CornerTrim.Elevation);
            Matrix4D backFaceTransform = transform * Transformation4D.Translation(0, 0, -building.CornerTrim.Width - building.CornerTrim.Elevation);

            // The wall outline in the wall's own 2D plane. The outer and inner corner trim
            // outlines are offsets of it.
            Polygon2D wallContour = wall.GetWallContour();

            // Filled with the line where the roof meets this end wall, using GetRoofIntersection's
            // second argument set to true.
            Polyline2D innerRoofTrimContour = new Polyline2D();
            wall.GetRoofIntersection(innerRoofTrimContour, true);
            // A copy of the roof line, offset by -RoofTrim.Width, giving the other side of the
            // roof trim band.
            Polyline2D outerRoofTrimContour = new Polyline2D(innerRoofTrimContour);
            Polyline2D.Offset(outerRoofTrimContour, -building.RoofTrim.Width);

            // Create the poly line contour for the 'hole' that is the shape of the roof in the end wall.
            Polygon2D roofSideContour = new Polygon2D(innerRoofTrimContour.Count * 2);
            for (int i = 0; i < innerRoofTrimContour.Count; i++)
            {
                roofSideContour.Add(innerRoofTrimContour[i]);
            }
            // The offset line is appended in reverse, so the points walk out along one side and
            // back along the other, closing a band polygon. It is later subtracted from trim back
            // faces.
            for (int i = outerRoofTrimContour.Count - 1; i >= 0; i--)
            {
                roofSideContour.Add(outerRoofTrimContour[i]);
            }

            // The wall contour offset outward by CornerTrim.Elevation is split into the two
            // vertical ends and the roof run between them.
            Polyline2D outerCornerTrimContour = new Polyline2D(wallContour);
            Polyline2D.Offset(outerCornerTrimContour, building.CornerTrim.Elevation);
            Polyline2D leftOuterTrimContour = outerCornerTrimContour.GetSubPolyline(outerCornerTrimContour.Count - 2, 2);
            Polyline2D roofOuterTrimContour = outerCornerTrimContour.GetSubPolyline(1, outerCornerTrimContour.Count - 2);
            Polyline2D rightOuterTrimContour = outerCornerTrimContour.GetSubPolyline(0, 2);

            // The inner outline is the wall contour offset inward by CornerTrim.Width, split the
            // same way, so each outer piece has an inner partner.
            Polyline2D innerCornerTrimContour = new Polyline2D(wallContour);
            Polyline2D.Offset(innerCornerTrimContour, -building.CornerTrim.Width);
            Polyline2D leftInnerTrimContour = innerCornerTrimContour.GetSubPolyline(innerCornerTrimContour.Count - 2, 2);
            Polyline2D roofInnerTrimContour = innerCornerTrimContour.GetSubPolyline(1, innerCornerTrimContour.Count - 2);
            Polyline2D rightInnerTrimContour = innerCornerTrimContour.GetSubPolyline(0, 2);

            // Must run before the trims are built: it changes the outer pieces' ends and removes
            // the inner roof piece's end points, so the roof trim meets the vertical trims along
            // vertical cuts.
            MakeRoofTrimEdgesVertical(leftOuterTrimContour, roofOuterTrimContour, rightOuterTrimContour, roofInnerTrimContour);

            // The two vertical corner trims always use the corner trim colour.
            AddEndWallTrim(building.CornerTrim.Color.Color, frontFaceTransform, backFaceTransform, leftOuterTrimContour, leftInnerTrimContour, roofSideContour);
            AddEndWallTrim(building.CornerTrim.Color.Color, frontFaceTransform, backFaceTransform, rightOuterTrimContour, rightInnerTrimContour, roofSideContour);
            // Only a parapet end wall gets a trim along its top in the roof trim colour. A gable
            // end's roof edge is handled by AddEndWallRoofTrim.
            if (wall.IsParapet)
            {
                AddEndWallTrim(building.RoofTrim.Color.Color, frontFaceTransform, backFaceTransform, roofOuterTrimContour, roofInnerTrimContour, roofSideContour);
            }
            // These helpers add trim pieces where the end wall meets parapet side walls or eave
            // extensions. They reuse the same front and back planes.
            AddEndWallTrimSideWallParapet(wall, frontFaceTransform, backFaceTransform);
            AddEndWallExtensionsTrim(wall, frontFaceTransform, backFaceTransform);
        }

        /// <summary>
        /// For a parapet end wall whose first or last non-inset bay is not a parapet, draws the
        /// sloping trim that follows the adjacent side wall's eave extension. Each piece is a front
        /// face plus a top face and uses the roof trim colour.
        /// </summary>
        private void AddEndWallExtensionsTrim(EndWall wall, Matrix4D frontFaceTransform, Matrix4D backFaceTransform)
        {
            // Non-parapet end walls get nothing from this method.
            if (wall.IsParapet)
            {
                // The end wall's first non-inset bay meets the relative left side wall, so that
                // side wall's extension decides this piece.
                if (!wall.FirstNonInsetBay.IsParapet)
                {
                    SideWall leftSideWall = (SideWall)wall.RelativeLeftWall;
                    IList<Bay> leftSideWallBays = leftSideWall.Bays;
                    // Index of the relative left wall's last non-inset bay. Example: 6 bays with 1
                    // right inset gives index 4.
                    SideWallBay lastBayOfLeftSideWall = (SideWallBay)leftSideWallBays[leftSideWallBays.Count - 1 - leftSideWall.NrOfRightInsetBays];
                    if (lastBayOfLeftSideWall.EffectiveEaveExtension > 0)
                    {
                        // Slope of the roof at the left side of this end wall, as a rise over run.
                        double roofSlope = wall.RoofSlopeLeft;
                        double height = leftSideWall.EffectiveEaveHeight;

                        // Tangent heads out and down from the wall at x = 0. The normal (slope,
                        // -1), made unit length, points below the roof line.
                        Vector2D roofTangent = new Vector2D(-1, -roofSlope);
                        // Example: slope 0.1 gives a normal of about (0.0995, -0.995).
                        Vector2D roofNormal = new Vector2D(roofSlope, -1).GetUnit();
                        // Both points sit on the wall line x = 0. The outer one is pushed by the
                        // trim width along the normal and the inner one by the elevation against
                        // it, so they straddle the eave height.
                        Point2D outerDiagPoint = new Point2D(0, height + roofNormal.Y * building.RoofTrim.Width);
                        Point2D innerDiagPoint = new Point2D(0, height - roofNormal.Y * building.RoofTrim.Elevation);
                        // The inner point is carried out along the roof by the bay's
                        // EaveExtension. The tangent is not unit length, so the run is the
                        // extension and the drop is slope times the extension.
                        Point2D rightOuterDiagPoint = innerDiagPoint + roofTangent * lastBayOfLeftSideWall.EaveExtension;
                        // Steps back across the trim thickness (Elevation + Width) along the
                        // normal to close the front face.
                        Point2D leftInnerDiagPoint = rightOuterDiagPoint + roofNormal * (building.RoofTrim.Elevation + building.RoofTrim.Width);

                        // Front face of the diagonal trim in the front plane, in the roof trim
                        // colour.
                        Dxf3DFace leftDiag = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            frontFaceTransform.TransformTo3D(outerDiagPoint),
                            frontFaceTransform.TransformTo3D(innerDiagPoint),
                            frontFaceTransform.TransformTo3D(rightOuterDiagPoint),
                            frontFaceTransform.TransformTo3D(leftInnerDiagPoint)
                            );
                        this.model.Entities.Add(leftDiag);

                        // Top face: the inner edge from the wall to the extension end, extruded
                        // from the front plane to the back plane.
                        Dxf3DFace topDiag = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            frontFaceTransform.TransformTo3D(innerDiagPoint),
                            frontFaceTransform.TransformTo3D(rightOuterDiagPoint),
                            backFaceTransform.TransformTo3D(rightOuterDiagPoint),
                            backFaceTransform.TransformTo3D(innerDiagPoint)
                            );
                        this.model.Entities.Add(topDiag);
                    }
                }
                // Mirror for the last non-inset bay, which meets the relative right side wall.
                if (!wall.LastNonInsetBay.IsParapet)
                {
                    SideWall rightSideWall = (SideWall)wall.RelativeRightWall;
                    IList<Bay> rightSideInsetLess = rightSideWall.Bays;
                    // Index of the relative right wall's first non-inset bay, which is
                    // NrOfLeftInsetBays.
                    SideWallBay bay = (SideWallBay)rightSideInsetLess[rightSideWall.NrOfLeftInsetBays];
                    if (bay.EffectiveEaveExtension > 0)
                    {
                        double roofSlope = wall.RoofSlopeRight;
                        double height = rightSideWall.EffectiveEaveHeight;

                        // Mirrored geometry at x = wall.Width: the tangent heads in +X and down,
                        // and the normal's X sign is flipped.
                        Vector2D roofTangent = new Vector2D(1, -roofSlope);
                        Vector2D roofNormal = new Vector2D(-roofSlope, -1).GetUnit();
                        Point2D outerDiagPoint = new Point2D(wall.Width, height + roofNormal.Y * building.RoofTrim.Width);
                        Point2D innerDiagPoint = new Point2D(wall.Width, height - roofNormal.Y * building.RoofTrim.Elevation);
                        Point2D rightOuterDiagPoint = innerDiagPoint + roofTangent * bay.EaveExtension;
                        Point2D leftInnerDiagPoint = rightOuterDiagPoint + roofNormal * (building.RoofTrim.Elevation + building.RoofTrim.Width);

                        Dxf3DFace leftDiag = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            frontFaceTransform.TransformTo3D(outerDiagPoint),
                            frontFaceTransform.TransformTo3D(innerDiagPoint),
                            frontFaceTransform.TransformTo3D(rightOuterDiagPoint),
                            frontFaceTransform.TransformTo3D(leftInnerDiagPoint)
                            );
                        this.model.Entities.Add(leftDiag);

                        Dxf3DFace topDiag = new Dxf3DFace(
                            building.RoofTrim.Color.Color,
                            frontFaceTransform.TransformTo3D(innerDiagPoint),
                            frontFaceTransform.TransformTo3D(rightOuterDiagPoint),
                            backFaceTransform.TransformTo3D(rightOuterDiagPoint),
                            backFaceTransform.TransformTo3D(innerDiagPoint)
                            );
                        this.model.Entities.Add(topDiag);
                    }
                }
            }
        }

        // Where a trim piece at the end wall of the building overlaps a parapet end wall trim piece, draw the bits where they overlap.
        private void AddEndWallTrimSideWallParapet(EndWall wall, Matrix4D frontFaceTransform, Matrix4D backFaceTransform)
        {
            // Where an adjacent side wall's end bay is a parapet, fills the corner trim strip
            // between the end wall's roof line (or its own parapet top) and the underside of the
            // side wall parapet's roof trim. It draws a front face and an inner side face for each
            // such corner.
            Polyline2D innerRoofTrimContour = new Polyline2D();
            wall.GetRoofIntersection(innerRoofTrimContour, false);
            // The roof intersection is taken with the flag false and then reversed, so
            // GetIntersectionHeight can read heights along it in the direction it needs.
            innerRoofTrimContour.Reverse();

            IList<Bay> bays = wall.Bays;
            SideWall leftSideWall = (SideWall)wall.RelativeLeftWall;
            IList<Bay> leftSideWallBays = leftSideWall.Bays;
            // Last non-inset bay of the relative left side wall, which stands at this end wall's
            // left corner.
            Bay lastLeftWallBay = leftSideWallBays[leftSideWallBays.Count - 1 - leftSideWall.NrOfRightInsetBays];
            // No parapet at that corner means no overlap strip on the left.
            if (lastLeftWallBay.IsParapet)
            {
                Point2D trimBottomOuter;
                Point2D trimBottomInner;
                // The end wall's first bay is at its left corner. Its parapet height, when it has
                // one, is where the strip starts.
                Bay cornerEndWallBay = bays[0];
                if (cornerEndWallBay.IsParapet)
                {
                    trimBottomOuter = new Point2D(-building.CornerTrim.Elevation, cornerEndWallBay.ParapetHeight);
                    trimBottomInner = new Point2D(building.CornerTrim.Width, cornerEndWallBay.ParapetHeight);
                }
                else
                {
                    // Without an end wall parapet, the strip starts on the roof line, measured at
                    // the outer (-Elevation) and inner (+Width) edges of the corner trim.
                    trimBottomOuter = new Point2D(-building.CornerTrim.Elevation, Building.GetIntersectionHeight(-building.CornerTrim.Elevation, innerRoofTrimContour));
                    trimBottomInner = new Point2D(building.CornerTrim.Width, Building.GetIntersectionHeight(building.CornerTrim.Width, innerRoofTrimContour));
                }
                // The strip stops one roof trim width below the side wall parapet top, where that
                // parapet's own roof trim begins.
                double trimTopY = lastLeftWallBay.ParapetHeight - building.RoofTrim.Width;
                // Nothing is drawn if the parapet top is not above the strip's outer bottom.
                // Example: bottom 4.0 and parapet 4.5 with trim 0.15 gives a strip from 4.0 to
                // 4.35.
                if (trimTopY > trimBottomOuter.Y)
                {
                    Point2D trimTopInner = new Point2D(building.CornerTrim.Width, trimTopY);
                    Point2D trimTopOuter = new Point2D(-building.CornerTrim.Elevation, trimTopY);
                    Dxf3DFace leftParapetTrimFace = new Dxf3DFace(
                        building.CornerTrim.Color.Color,
                        frontFaceTransform.TransformTo3D(trimBottomOuter),
                        frontFaceTransform.TransformTo3D(trimBottomInner),
                        frontFaceTransform.TransformTo3D(trimTopInner),
                        frontFaceTransform.TransformTo3D(trimTopOuter)
                        );
                    this.model.Entities.Add(leftParapetTrimFace);

                    // Side face along the inner edge x = CornerTrim.Width, running between the
                    // front and back planes.
                    Dxf3DFace backFace = new Dxf3DFace(
                        building.CornerTrim.Color.Color,
                        frontFaceTransform.TransformTo3D(trimBottomInner),
                        frontFaceTransform.TransformTo3D(trimTopInner),
                        backFaceTransform.TransformTo3D(trimTopInner),
                        backFaceTransform.TransformTo3D(trimBottomInner)
                        );
                    this.model.Entities.Add(backFace);
                }
            }

            // Right corner: the relative right side wall's first non-inset bay.
            SideWall rightSideWall = (SideWall)wall.RelativeRightWall;
            IList<Bay> rightSideWallBays = rightSideWall.Bays;
            // Index NrOfLeftInsetBays skips the right side wall's leading inset bays.
            Bay firstRightWallBay = rightSideWallBays[rightSideWall.NrOfLeftInsetBays];
            if (firstRightWallBay.IsParapet)
            {
                Point2D trimBottomOuter;
                Point2D trimBottomInner;
                // The last end wall bay, at the right corner.
                Bay cornerEndWallBay = bays[bays.Count - 1];
                // Right corner coordinates are measured from wall.Width. The outer edge is at
                // Width + Elevation and the inner edge at Width - CornerTrim.Width.
                if (cornerEndWallBay.IsParapet)
                {
                    trimBottomOuter = new Point2D(wall.Width + building.CornerTrim.Elevation, cornerEndWallBay.ParapetHeight);
                    trimBottomInner = new Point2D(wall.Width - building.CornerTrim.Width, cornerEndWallBay.ParapetHeight);
                }
                else
                {
                    trimBottomOuter = new Point2D(wall.Width + building.CornerTrim.Elevation, Building.GetIntersectionHeight(wall.Width + building.CornerTrim.Elevation, innerRoofTrimContour));
                    trimBottomInner = new Point2D(wall.Width - building.CornerTrim.Width, Building.GetIntersectionHeight(wall.Width - building.CornerTrim.Width, innerRoofTrimContour));
                }
                // Same limit as on the left: one roof trim width below the side wall parapet top.
                double trimTopY = firstRightWallBay.ParapetHeight - building.RoofTrim.Width;
                if (trimTopY > trimBottomOuter.Y)
                {
                    Point2D trimTopInner = new Point2D(wall.Width - building.CornerTrim.Width, trimTopY);
                    Point2D trimTopOuter = new Point2D(wall.Width + building.CornerTrim.Elevation, trimTopY);

                    Dxf3DFace rightParapetTrimFace = new Dxf3DFace(
                        building.CornerTrim.Color.Color,
                        frontFaceTransform.TransformTo3D(trimBottomOuter),
                        frontFaceTransform.TransformTo3D(trimBottomInner),
                        frontFaceTransform.TransformTo3D(trimTopInner),
                        frontFaceTransform.TransformTo3D(trimTopOuter)
                        );
                    this.model.Entities.Add(rightParapetTrimFace);

                    Dxf3DFace backFace = new Dxf3DFace(
                        building.CornerTrim.Color.Color,
                        frontFaceTransform.TransformTo3D(trimBottomInner),
                        frontFaceTransform.TransformTo3D(trimTopInner),
                        backFaceTransform.TransformTo3D(trimTopInner),
                        backFaceTransform.TransformTo3D(trimBottomInner)
                        );
                    this.model.Entities.Add(backFace);
                }
            }
        }

        /// <summary>
        /// Builds one trim piece between an outer and an inner outline. It draws a front face in
        /// the front plane, a back face in the back plane with the roof trim band cut out, and side
        /// faces along the outer outline joining the two planes. The inner outline gets no side
        /// faces here.
        /// </summary>
        private void AddEndWallTrim(System.Drawing.Color color, Matrix4D frontFaceTransform, Matrix4D backFaceTransform, Polyline2D outerTrimContour, Polyline2D innerTrimContour, Polygon2D roofSideContour)
        {
            // Compose the region we're going to create a quad mesh for here as one polygon with the outer part then the inner part.
            Polygon2D loop = new Polygon2D(outerTrimContour.Count * 2);
            // Outer outline forward, then inner outline backward, making one closed loop without a
            // self-crossing seam.
            for (int c = 0; c < outerTrimContour.Count; c++)
            {
                loop.Add(outerTrimContour[c]);
            }
            for (int c = innerTrimContour.Count - 1; c >= 0; c--)
            {
                loop.Add(innerTrimContour[c]);
            }
            // AddPolyfaceMesh returns null when cleaning leaves no usable contour. In that case
            // nothing is added.
            DxfPolyfaceMesh polyfaceMesh = AddPolyfaceMesh(color, frontFaceTransform, new Polygon2D[] { loop });
            if (polyfaceMesh != null)
            {
                this.model.Entities.Add(polyfaceMesh);
            }

            // The back face leaves out the area covered by the roof trim band. The difference may
            // split the loop into several pieces, and each is meshed separately.
            List<Polygon2D> backFaceLoopPieces = Polygon2D.GetDifference(new Polygon2D[] { loop }, new Polygon2D[] { roofSideContour });
            foreach (Polygon2D backFaceLoop in backFaceLoopPieces)
            {
                polyfaceMesh = AddPolyfaceMesh(color, backFaceTransform, new Polygon2D[] { backFaceLoop });
                if (polyfaceMesh != null)
                {
                    this.model.Entities.Add(polyfaceMesh);
                }
            }

            // Side faces follow the outer outline only. Each quad joins consecutive points in the
            // front plane with the same points in the back plane.
            Point2D outerTrimPoint = outerTrimContour[0];
            Point3D outerTrimPoint3DForwards = frontFaceTransform.TransformTo3D(outerTrimPoint);
            Point3D outerTrimPoint3DBackwards = backFaceTransform.TransformTo3D(outerTrimPoint);

            // For N outer points, N - 1 side quads are added. No face closes the last point back
            // to the first.
            for (int i = 1; i < outerTrimContour.Count; i++)
            {
                Point2D outerTrimPoint2 = outerTrimContour[i];
                Point3D outerTrimPoint2Forwards = frontFaceTransform.TransformTo3D(outerTrimPoint2);
                Point3D outerTrimPoint2Backwards = backFaceTransform.TransformTo3D(outerTrimPoint2);

                // Corner order: front point, back point, next back point, next front point.
                Dxf3DFace outerTrimSide = new Dxf3DFace(
                    color,
                    outerTrimPoint3DForwards,
                    outerTrimPoint3DBackwards,
                    outerTrimPoint2Backwards,
                    outerTrimPoint2Forwards
                    );
                this.model.Entities.Add(outerTrimSide);

                outerTrimPoint3DForwards = outerTrimPoint2Forwards;
                outerTrimPoint3DBackwards = outerTrimPoint2Backwards;
            }
        }

        /// <summary>
        /// Side wall corner trims use the same front and back planes as end walls:
        /// +CornerTrim.Elevation and -(CornerTrim.Width + Elevation) in local Z.
        /// </summary>
        private void AddSideWallTrim(Matrix4D transform, SideWall wall)
        {
            // The front face gets the outline pieces and the back plane is used only for parapet
            // tops and their end caps.
            Matrix4D frontFaceTransform = transform * Transformation4D.Translation(0, 0, building.CornerTrim.Elevation);
            Matrix4D backFaceTransform = transform * Transformation4D.Translation(0, 0, -building.CornerTrim.Width - building.CornerTrim.Elevation);

            // The front faces come first. The order has no effect on geometry, since each call
            // adds its own entities.
            AddSideWallTrimFront(wall, frontFaceTransform);
            AddSideWallTrimSidesAndBack(wall, frontFaceTransform, backFaceTransform);
        }

        /// <summary>
        /// Front faces of a side wall's corner trims. The outline is split and squared off exactly
        /// as for end walls, but no back faces or roof band cutout are made.
        /// </summary>
        private void AddSideWallTrimFront(SideWall wall, Matrix4D frontFaceTransform)
        {
            // Wall outline in the side wall's 2D plane, from which both offset outlines are made.
            Polygon2D wallContour = wall.GetWallContour();

            Polyline2D outerCornerTrimContour = new Polyline2D(wallContour);
            Polyline2D.Offset(outerCornerTrimContour, building.CornerTrim.Elevation);
            Polyline2D leftOuterTrimContour = outerCornerTrimContour.GetSubPolyline(outerCornerTrimContour.Count - 2, 2);
            Polyline2D roofOuterTrimContour = outerCornerTrimContour.GetSubPolyline(1, outerCornerTrimContour.Count - 2);
            Polyline2D rightOuterTrimContour = outerCornerTrimContour.GetSubPolyline(0, 2);

            Polyline2D innerCornerTrimContour = new Polyline2D(wallContour);
            Polyline2D.Offset(innerCornerTrimContour, -building.CornerTrim.Width);
            Polyline2D leftInnerTrimContour = innerCornerTrimContour.GetSubPolyline(innerCornerTrimContour.Count - 2, 2);
            Polyline2D roofInnerTrimContour = innerCornerTrimContour.GetSubPolyline(1, innerCornerTrimContour.Count - 2);
            Polyline2D rightInnerTrimContour = innerCornerTrimContour.GetSubPolyline(0, 2);

            // Squares off the roof piece's ends against the vertical pieces. It modifies the
            // contours in place before they are meshed.
            MakeRoofTrimEdgesVertical(leftOuterTrimContour, roofOuterTrimContour, rightOuterTrimContour, roofInnerTrimContour);

            // Left and right vertical trims always use the corner trim colour.
            AddSideWallTrimFront(building.CornerTrim.Color.Color, frontFaceTransform, leftOuterTrimContour, leftInnerTrimContour);
            AddSideWallTrimFront(building.CornerTrim.Color.Color, frontFaceTransform, rightOuterTrimContour, rightInnerTrimContour);
            // Only parapet side walls get a front trim along their top, in the roof trim colour.
            if (wall.IsParapet)
            {
                AddSideWallTrimFront(building.RoofTrim.Color.Color, frontFaceTransform, roofOuterTrimContour, roofInnerTrimContour);
            }
        }

        /// <summary>
        /// For side walls with a parapet top, draws side faces along the parapet's outer outline
        /// and a back face band between the outer and inner outlines. It then adds vertical end
        /// caps at the first and last non-inset bays where the adjoining end wall does not cover
        /// them.
        /// </summary>
        private void AddSideWallTrimSidesAndBack(SideWall wall, Matrix4D frontFaceTransform, Matrix4D backFaceTransform)
        {
            // The parapet top without its vertical sides. An empty result means no parapet top to
            // trim.
            Polyline2D parapetContour = wall.GetParapetContourWithoutSides();
            if (parapetContour.Count > 0)
            {
                // Outer outline is offset by +CornerTrim.Elevation and inner by -CornerTrim.Width,
                // matching the corner trim profile.
                Polyline2D outerContour = new Polyline2D(parapetContour);
                Polyline2D.Offset(outerContour, building.CornerTrim.Elevation);

                Polyline2D innerContour = new Polyline2D(parapetContour);
                Polyline2D.Offset(innerContour, -building.CornerTrim.Width);

                // One side quad per outer segment, joining the front and back planes, in the roof
                // trim colour.
                Point2D previousOuterPoint = outerContour[0];
                Point3D previousOuterPoint3DFront = frontFaceTransform.TransformTo3D(previousOuterPoint);
                Point3D previousOuterPoint3DBack = backFaceTransform.TransformTo3D(previousOuterPoint);
                for (int i = 1; i < outerContour.Count; i++)
                {
                    Point2D outerPoint = outerContour[i];
                    Point3D outerPoint3DFront = frontFaceTransform.TransformTo3D(outerPoint);
                    Point3D outerPoint3DBack = backFaceTransform.TransformTo3D(outerPoint);

                    // Corner order: previous front, previous back, current back, current front.
                    Dxf3DFace cornerTrimSide = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        previousOuterPoint3DFront,
                        previousOuterPoint3DBack,
                        outerPoint3DBack,
                        outerPoint3DFront
                        );
                    this.model.Entities.Add(cornerTrimSide);

                    previousOuterPoint3DFront = outerPoint3DFront;
                    previousOuterPoint3DBack = outerPoint3DBack;
                }

                // Outer points forward, then inner points backward, form one closed band for the
                // back face.
                Polygon2D parapetPoly = new Polygon2D(outerContour.Count);
                parapetPoly.AddRange(outerContour);
                for (int i = innerContour.Count - 1; i >= 0; i--)
                {
                    parapetPoly.Add(innerContour[i]);
                }

                // Back face of the parapet trim in the back plane. It is skipped if the band
                // cleans away.
                DxfPolyfaceMesh parapetTrimBack = AddPolyfaceMesh(building.RoofTrim.Color.Color, backFaceTransform, new Polygon2D[] { parapetPoly });
                if (parapetTrimBack != null)
                {
                    this.model.Entities.Add(parapetTrimBack);
                }
            }

            // End caps are checked at the first and last non-inset bays, found by skipping the
            // inset counts at each end.
            IList<Bay> bays = wall.Bays;
            // First non-inset bay, at index NrOfLeftInsetBays.
            Bay leftBay = bays[wall.NrOfLeftInsetBays];
            if (leftBay.IsParapet)
            {
                Wall leftWall = wall.RelativeLeftWall;
                IList<Bay> leftWallBays = leftWall.Bays;
                // The adjoining end wall's last bay is the one that meets this wall's left end.
                Bay topLeftBay = leftWallBays[leftWallBays.Count - 1];
                // A cap is drawn if that end wall bay is no parapet, or is a parapet taller than
                // this bay's parapet minus the trim width (plus 1e-5). Example: height 1.0 and
                // trim 0.15 need a neighbour above 0.85.
                if (!topLeftBay.IsParapet || topLeftBay.ParapetHeight > leftBay.ParapetHeight - building.RoofTrim.Width + 1e-5)
                {
                    // The cap is a vertical strip at the bay's left X, from RoofTrim.Elevation
                    // above the parapet top down to RoofTrim.Width below it.
                    Point2D leftTrimStart2D = new Point2D(wall.GetBayLeft(leftBay), leftBay.ParapetHeight + building.RoofTrim.Elevation);
                    Point2D leftTrimEnd2D = new Point2D(leftTrimStart2D.X, leftBay.ParapetHeight - building.RoofTrim.Width);
                    Dxf3DFace parapetLeftTrim = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        frontFaceTransform.TransformTo3D(leftTrimStart2D),
                        frontFaceTransform.TransformTo3D(leftTrimEnd2D),
                        backFaceTransform.TransformTo3D(leftTrimEnd2D),
                        backFaceTransform.TransformTo3D(leftTrimStart2D)
                        );
                    this.model.Entities.Add(parapetLeftTrim);
                }
            }

            // Last non-inset bay: Count - 1 - NrOfRightInsetBays.
            Bay rightBay = bays[bays.Count - 1 - wall.NrOfRightInsetBays];
            if (rightBay.IsParapet)
            {
                Wall rightWall = wall.RelativeRightWall;
                IList<Bay> rightWallBays = rightWall.Bays;
                // The adjoining end wall's first bay meets this wall's right end.
                Bay bottomRightBay = rightWallBays[0];
                // Same rule as the left cap, measured against the first bay of the relative right
                // wall.
                if (!bottomRightBay.IsParapet || bottomRightBay.ParapetHeight > rightBay.ParapetHeight - building.RoofTrim.Width + 1e-5)
                {
                    Point2D rightTrimStart2D = new Point2D(wall.GetBayRight(rightBay), rightBay.ParapetHeight + building.RoofTrim.Elevation);
                    Point2D rightTrimEnd2D = new Point2D(rightTrimStart2D.X, rightBay.ParapetHeight - building.RoofTrim.Width);
                    Dxf3DFace parapetRightTrim = new Dxf3DFace(
                        building.RoofTrim.Color.Color,
                        frontFaceTransform.TransformTo3D(rightTrimStart2D),
                        frontFaceTransform.TransformTo3D(rightTrimEnd2D),
                        backFaceTransform.TransformTo3D(rightTrimEnd2D),
                        backFaceTransform.TransformTo3D(rightTrimStart2D)
                        );
                    this.model.Entities.Add(parapetRightTrim);
                }
            }
        }

        /// <summary>
        /// Cuts both ends of the roof trim along vertical lines. The vertical line at each end of
        /// the outer roof piece is crossed with the extension of the inner roof line's end segment.
        /// The crossing point is appended to the outer roof piece and also replaces the touching
        /// end point of the matching vertical piece.
        /// </summary>
        private static void MakeRoofTrimEdgesVertical(Polyline2D leftOuterTrimContour, Polyline2D roofOuterTrimContour, Polyline2D rightOuterTrimContour, Polyline2D roofInnerTrimContour)
        {
            // Cut the corners of the roof trim...
            bool removedRightRoofEndPoints = false;
            bool removedLeftRoofEndPoints = false;

            // A vertical line through the X of the outer roof piece's last point. Line2D here is
            // built from a point (x, 0) and direction (0, 1).
            Line2D rightRoofTrimBoundaryLine = new Line2D(roofOuterTrimContour[roofOuterTrimContour.Count - 1].X, 0, 0, 1);
            // The inner roof line's last segment, extended as an infinite line from its end point.
            Line2D rightEndWallRoofEdgeLine = new Line2D(roofInnerTrimContour[roofInnerTrimContour.Count - 1],
                roofInnerTrimContour[roofInnerTrimContour.Count - 1] - roofInnerTrimContour[roofInnerTrimContour.Count - 2]);
            // No crossing (parallel lines) leaves this end unchanged and keeps the inner end
            // point.
            Point2D? rightTrimIntersection = Line2D.GetIntersection(rightRoofTrimBoundaryLine, rightEndWallRoofEdgeLine);
            if (rightTrimIntersection.HasValue)
            {
                // The appended crossing becomes the roof piece's new end, level with the inner
                // roof line's continuation.
                roofOuterTrimContour.Add(rightTrimIntersection.Value);
                removedRightRoofEndPoints = true;
                // The contour's last points form the piece labelled left, so the right end of the
                // roof run meets that piece's first point.
                leftOuterTrimContour[0] = rightTrimIntersection.Value;
            }

            // Read after the Add above. Add appends at the end, so index 0 is still the original
            // first point.
            Line2D leftRoofTrimBoundaryLine = new Line2D(roofOuterTrimContour[0].X, 0, 0, 1);
            Line2D leftEndWallRoofEdgeLine = new Line2D(roofInnerTrimContour[0], roofInnerTrimContour[0] - roofInnerTrimContour[1]);
            Point2D? leftTrimIntersection = Line2D.GetIntersection(leftRoofTrimBoundaryLine, leftEndWallRoofEdgeLine);
            if (leftTrimIntersection.HasValue)
            {
                // Inserted at the front so the outer roof piece keeps its point order.
                roofOuterTrimContour.Insert(0, leftTrimIntersection.Value);
                removedLeftRoofEndPoints = true;
                // The piece built from the contour's first two points is labelled right. Its
                // second point is where it meets the roof run's start.
                rightOuterTrimContour[1] = leftTrimIntersection.Value;
            }

            // Inner end points are removed only after both crossings have been computed, because
            // both lines were built from those points. The left removal shifts indices, but the
            // right removal uses Count - 1 and is unaffected.
            if (removedLeftRoofEndPoints)
            {
                roofInnerTrimContour.RemoveAt(0);
            }
            if (removedRightRoofEndPoints)
            {
                roofInnerTrimContour.RemoveAt(roofInnerTrimContour.Count - 1);
            }
        }

        /// <summary>
        /// Front-plane face for one side wall trim piece: outer outline forward and inner outline
        /// backward form one loop that is triangulated.
        /// </summary>
        private void AddSideWallTrimFront(System.Drawing.Color color, Matrix4D frontFaceTransform, Polyline2D outerTrimContour, Polyline2D innerTrimContour)
        {
            // Compose the region we're going to create a quad mesh for here as one polygon with the outer part then the inner part.
            Polygon2D loop = new Polygon2D(outerTrimContour.Count * 2);
            for (int c = 0; c < outerTrimContour.Count; c++)
            {
                loop.Add(outerTrimContour[c]);
            }
            for (int c = innerTrimContour.Count - 1; c >= 0; c--)
            {
                loop.Add(innerTrimContour[c]);
            }
            // A null result means the loop collapsed during cleaning, so nothing is added.
            DxfPolyfaceMesh polyfaceMesh = AddPolyfaceMesh(color, frontFaceTransform, new Polygon2D[] { loop });
            if (polyfaceMesh != null)
            {
                this.model.Entities.Add(polyfaceMesh);
            }
        }

        /// <summary>
        /// C-column at a parapet end wall's roof corner. It uses ParapetEndWallCeeColumnWidth for
        /// its face width, ParapetColumnThickess for its depth and the bay's parapet height for its
        /// height.
        /// </summary>
        private void AddEndWallCornerCeeColumn(Matrix4D columnTransform, double height)
        {
            AddCeeColumn(building.PrimaryFramesColor.Color, columnTransform, building.ParapetEndWallCeeColumnWidth, building.ParapetColumnThickess, height);
        }

        /// <summary>
        /// Builds a vertical C-column of height dz with a web at local X 0, flanges dx wide along
        /// X, and depth dy along Y inset 0.01 at each face. A negative dx makes the flanges extend
        /// towards -X.
        /// </summary>
        private void AddCeeColumn(System.Drawing.Color color, Matrix4D columnTransform, double dx, double dy, double dz)
        {
            double x0 = 0;
            double x1 = dx;
            // The 0.01 inset at both Y faces keeps the column's flanges just inside the dy depth.
            double y0 = 0.01;
            double y1 = dy - 0.01;
            double z0 = dz;

            // The rotation and Z flip map AddCee's X axis to column height and its Z axis to
            // column width. A box point (a, b, c) lands at (c, b, a) in columnTransform's frame.
            AddCee(drawing.LayerFrameLines, color, columnTransform * Transformation4D.RotateY(-Math.PI / 2) * Transformation4D.Scaling(1, 1, -1), 0, z0, y0, y1, x0, x1);
        }

        /// <summary>
        /// Builds a C-header in columnTransform's own axes: length dx along X, depth dy along Y
        /// inset 0.01 on both sides, and height along Z from 0.01 to dz.
        /// </summary>
        private void AddCeeHeader(System.Drawing.Color color, Matrix4D columnTransform, double dx, double dy, double dz)
        {
            double x0 = 0;
            double x1 = dx;
            double y0 = 0.01;
            double y1 = dy - 0.01;
            double z0 = 0.01;
            double z1 = dz;

            // No axis remapping here, unlike AddCeeColumn, because callers already rotate the
            // transform so Z points up the wall.
            AddCee(drawing.LayerFrameLines, color, columnTransform, x0, x1, y0, y1, z0, z1);
        }

        /// <summary>
        /// Creates a C-section box from the eight corners of x1..x2, y1..y2, z1..z2. Only three
        /// faces are added: flanges at y1 and y2 and the web at z1, so the section is open at z2
        /// and at both X ends.
        /// </summary>
        private void AddCee(DxfLayer layer, System.Drawing.Color color, Matrix4D transform, double x1, double x2, double y1, double y2, double z1, double z2)
        {
            DxfPolyfaceMesh cee = new DxfPolyfaceMesh(color);
            cee.Layer = layer;
            // Vertex order is X major, then Y, then Z. Vertex k has x2 when bit 2 is set, y2 when
            // bit 1 is set and z2 when bit 0 is set.
            cee.Vertices.AddRange(new DxfVertex3D[] {
                new DxfVertex3D(transform.Transform(new Point3D(x1, y1, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y1, z2))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y2, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y2, z2))),
                new DxfVertex3D(transform.Transform(new Point3D(x2, y1, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x2, y1, z2))),
                new DxfVertex3D(transform.Transform(new Point3D(x2, y2, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x2, y2, z2)))
            });
            List<DxfVertex3D> vertices = cee.Vertices;
            // Face 0 lies in y = y1, face 1 in z = z1 (the web) and face 2 in y = y2.
            cee.Faces.Add(new DxfMeshFace(color, vertices[0], vertices[1], vertices[5], vertices[4]));
            cee.Faces.Add(new DxfMeshFace(color, vertices[0], vertices[2], vertices[6], vertices[4]));
            cee.Faces.Add(new DxfMeshFace(color, vertices[2], vertices[3], vertices[7], vertices[6]));
            this.model.Entities.Add(cee);
        }

        /// <summary>
        /// Draws the floor slab as a box from local Z 0 to FloorThickness, with four side faces and
        /// a top face and no bottom face.
        /// </summary>
        private void AddFloor(Matrix4D buildingTransform)
        {
            double halfWidth = building.Width / 2;
            double halfLength = building.Length / 2;
            Bounds2D roofXYBounds = building.GetRoofXYBounds();

            double x1 = -halfWidth;
            double x2 = halfWidth;
            double y1 = -halfLength;
            double y2 = halfLength;

            // If either end wall is a parapet, the slab's X extent is widened to the roof bounds
            // so it runs under the parapet overhang. Y always stays at ±Length / 2.
            if (building.LeftWall.IsParapet || building.RightWall.IsParapet)
            {
                x1 = roofXYBounds.Corner1.X;
                x2 = roofXYBounds.Corner2.X;
            }

            // First four corners are at Z 0 and the next four at FloorThickness, in the same
            // order, so vertex i + 4 is above vertex i.
            Point3D[] corners = new Point3D[]
            {
                new Point3D(x1, y1, 0),
                new Point3D(x1, y2, 0),
                new Point3D(x2, y2, 0),
                new Point3D(x2, y1, 0),

                new Point3D(x1, y1, building.FloorThickness),
                new Point3D(x1, y2, building.FloorThickness),
                new Point3D(x2, y2, building.FloorThickness),
                new Point3D(x2, y1, building.FloorThickness)
            };

            // The slab uses the floor colour and floor surface layer and gets no EntityRenderInfo.
            DxfPolyfaceMesh polyfaceMesh = new DxfPolyfaceMesh(building.FloorColor);
            polyfaceMesh.Layer = drawing.LayerFloorSurface;
            foreach (Point3D p in corners)
            {
                polyfaceMesh.Vertices.Add(new DxfVertex3D(buildingTransform.Transform(p)));
            }
            List<DxfVertex3D> vertices = polyfaceMesh.Vertices;

            // Faces go around the sides: x1 side, y2 side, x2 side and y1 side, each joining a
            // bottom edge to the top edge above it.
            polyfaceMesh.Faces.Add(new DxfMeshFace(polyfaceMesh.Color, vertices[0], vertices[1], vertices[5], vertices[4]));
            polyfaceMesh.Faces.Add(new DxfMeshFace(polyfaceMesh.Color, vertices[1], vertices[2], vertices[6], vertices[5]));
            polyfaceMesh.Faces.Add(new DxfMeshFace(polyfaceMesh.Color, vertices[2], vertices[3], vertices[7], vertices[6]));
            polyfaceMesh.Faces.Add(new DxfMeshFace(polyfaceMesh.Color, vertices[3], vertices[0], vertices[4], vertices[7]));
            // The top face, with no matching bottom face.
            polyfaceMesh.Faces.Add(new DxfMeshFace(polyfaceMesh.Color, vertices[4], vertices[5], vertices[6], vertices[7]));

            this.model.Entities.Add(polyfaceMesh);
        }

        /// <summary>
        /// Adds girts to every closed, non-inset wall bay of each sheeted wall. Side wall bays use
        /// a rectangle from bay elevation to wall height. End wall bays use their own contour, so
        /// girts stop at the roof line.
        /// </summary>
        private void AddWallGirts(Matrix4D buildingTransform)
        {
            double halfWidth = building.Width / 2;
            double halfLength = building.Length / 2;
            // Girts on end walls are placed on the inset end wall planes, the same Y used by the
            // end wall sheeting.
            double leftInsetY = -halfLength + building.GetLeftInsetWidth();
            double rightInsetY = halfLength - building.GetRightInsetWidth();
            double absYDistanceBetweenEndWalls = rightInsetY - leftInsetY;

            // Lean-to buildings get no front wall girts.
            if (!building.IsLeanTo && building.ShowWallSheeting(building.FrontWall))
            {
                double height = building.FrontWall.EffectiveHeight;
                double bayAbsY = 0;
                foreach (SideWallBay bay in building.FrontWall.SideWallBays)
                {
                    // Inset bays and open bays get no girts, but their widths still advance the
                    // running position.
                    if (!bay.IsInset && !building.FrontWall.IsBayOpen(bay))
                    {
                        // Orientation matches the front wall sheeting: origin at x = +halfWidth,
                        // local X along building +Y, local +Z outward.
                        AddBayGirts(bay,
                            buildingTransform * Transformation4D.Translation(halfWidth, -halfLength + bayAbsY, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2),
                            new Polygon2D(new Point2D[] { new Point2D(0, height), new Point2D(0, bay.Elevation), new Point2D(bay.Width, bay.Elevation), new Point2D(bay.Width, height) })
                            );
                    }
                    bayAbsY += bay.Width;
                }
            }
            // The back wall has no lean-to check.
            if (building.ShowWallSheeting(building.BackWall))
            {
                double height = building.BackWall.EffectiveHeight;
                double bayAbsY = 0;
                foreach (SideWallBay bay in building.BackWall.SideWallBays)
                {
                    if (!bay.IsInset && !building.BackWall.IsBayOpen(bay))
                    {
                        // Back wall bays start at +halfLength and run towards the front.
                        AddBayGirts(bay,
                            buildingTransform * Transformation4D.Translation(-halfWidth, halfLength - bayAbsY, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2),
                            new Polygon2D(new Point2D[] { new Point2D(0, height), new Point2D(0, bay.Elevation), new Point2D(bay.Width, bay.Elevation), new Point2D(bay.Width, height) })
                            );
                    }
                    bayAbsY += bay.Width;
                }
            }
            // Suppressed left end walls get no girts, matching their lack of sheeting.
            if (building.ShowWallSheeting(building.LeftWall) && !IsWrappedEndSuppressed(building.LeftWall))
            {
                double y = 0;
                foreach (EndWallBay bay in building.LeftWall.EndWallBays)
                {
                    if (!building.LeftWall.IsBayOpen(bay))
                    {
                        // The left end wall bay's origin moves along building X by the running
                        // total named y.
                        AddBayGirts(bay,
                            buildingTransform * Transformation4D.Translation(-halfWidth + y, leftInsetY, 0) * Transformation4D.RotateZ(0) * Transformation4D.RotateX(Math.PI / 2),
                            bay.GetContour(true)
                            );
                    }
                    y += bay.Width;
                }
            }
            // Right end wall girts run from +halfWidth towards -halfWidth, so the running total is
            // subtracted.
            if (building.ShowWallSheeting(building.RightWall) && !IsWrappedEndSuppressed(building.RightWall))
            {
                double x = 0;
                foreach (EndWallBay bay in building.RightWall.EndWallBays)
                {
                    if (!building.RightWall.IsBayOpen(bay))
                    {
                        // RotateZ(PI) makes the bay's local X run in building -X, matching the
                        // right end wall sheeting.
                        AddBayGirts(bay,
                            buildingTransform * Transformation4D.Translation(halfWidth - x, rightInsetY, 0) * Transformation4D.RotateZ(Math.PI) * Transformation4D.RotateX(Math.PI / 2),
                            bay.GetContour(true)
                            );
                    }
                    x += bay.Width;
                }
            }
        }

        /// <summary>
        /// For each girt height on the bay's wall, splits the horizontal line across the bay where
        /// it crosses the bay contour and keeps pieces whose midpoint lies inside the contour. It
        /// then removes overlaps with wide openings and framed openings and draws each remaining
        /// piece as a girt.
        /// </summary>
        private void AddBayGirts(Bay bay, Matrix4D bayTransform, Polygon2D bayContour)
        {
            double x0 = 0;
            // Girts span the bay's effective width, starting at bay X 0.
            double x1 = bay.EffectiveWidth;
            double girtHeight = building.PurlinHeight;
            double halfGirtHeight = girtHeight / 2;

            // GirtLocations are heights in the bay's local Y.
            foreach (double girthLocation in bay.Wall.GirtLocations)
            {
                double z0 = girthLocation;
                double z1 = z0 + halfGirtHeight;

                // Cut away all areas in which we wouldn't normally see the girt face because the wall is not there.
                Segment2D girtFrontFace = new Segment2D(x0, z0 + halfGirtHeight, x1, z1);

                // Parameters 0 and 1 are seeded so the girt's own ends are always among the cut
                // points.
                List<double> contourSegmentIntersectionParams = new List<double>();
                contourSegmentIntersectionParams.Add(0);
                contourSegmentIntersectionParams.Add(1);
                Point2D previousContourPoint = bayContour[bayContour.Count - 1];
                // Walks every contour edge, including the closing edge from the last point back to
                // the first.
                for (int i = 0; i < bayContour.Count; i++)
                {
                    Point2D contourPoint = bayContour[i];
                    Segment2D contourSegment = new Segment2D(previousContourPoint, contourPoint);
                    double[] s0;
                    double[] s1;
                    // Only the parameters along the girt are kept. They are fractions of the
                    // girt's length from 0 to 1.
                    if (Segment2D.GetIntersectionParameters(girtFrontFace, contourSegment, out s0, out s1))
                    {
                        contourSegmentIntersectionParams.AddRange(s0);
                    }
                    previousContourPoint = contourPoint;
                }

                // After sorting, consecutive parameters bound the candidate pieces. Example: width
                // 6 with a crossing at X 4 gives 0, 0.667 and 1, so the pieces are 0..4 and 4..6.
                contourSegmentIntersectionParams.Sort();

                // Candidate pieces are stored at height z0, the girt height.
                List<Segment2D> girtLineSegments = new List<Segment2D>();
                double p1 = contourSegmentIntersectionParams[0];
                Vector2D pp = girtFrontFace.GetDelta();
                // Each parameter closes the piece opened by the one before it. The first pass
                // pairs the leading 0 with itself.
                foreach (double p2 in contourSegmentIntersectionParams)
                {
                    Segment2D intersectedGirtSegment = new Segment2D(new Point2D(girtFrontFace.Start.X + p1 * pp.X, z0), new Point2D(girtFrontFace.Start.X + p2 * pp.X, z0));
                    // The inside test uses the piece's midpoint at z1, half a girt height above
                    // z0.
                    if (bayContour.IsInside(new Point2D(intersectedGirtSegment.GetCenter().X, z1)))
                    {
                        girtLineSegments.Add(intersectedGirtSegment);
                    }
                    p1 = p2;
                }

                // Nothing is drawn for this height if no piece lies inside the bay contour.
                if (girtLineSegments.Count > 0)
                {
                    // Base X for opening positions. Openings are measured from bay X 0.
                    double elevation = 0;

                    {
                        // Remove sections of girts that would end up inside walls, doors or windows.
                        SideWallBay sideWallBay = bay as SideWallBay;
                        // Inset side wall bays skip opening cutouts. Any other bay, including end
                        // wall bays, is checked.
                        if (sideWallBay == null || !sideWallBay.IsInset)
                        {
                            EndWallBay endWallBay = bay as EndWallBay;
                            // A wide opening removes girts across the whole bay width from the
                            // floor up to the opening's WedgeTop.
                            if (endWallBay != null && endWallBay.WideOpening != null)
                            {
                                double framedOpeningLeft = elevation + 0;
                                double framedOpeningRight = framedOpeningLeft + bay.Width;
                                double framedOpeningLow = 0;
                                double framedOpeningHigh = endWallBay.WideOpening.WedgeTop;
                                girtLineSegments = CutoutOpeningFromGirt(girtLineSegments, z0, framedOpeningLeft, framedOpeningRight, framedOpeningLow, framedOpeningHigh);
                            }

                            // Each framed opening removes girts over its own width and from its
                            // sill to its top, where that range meets the girt's height band.
                            foreach (FramedOpening framedOpening in bay.FramedOpenings)
                            {
                                double framedOpeningLeft = elevation + framedOpening.Offset;
                                double framedOpeningRight = framedOpeningLeft + framedOpening.Width;
                                double framedOpeningLow = framedOpening.SillHeight;
                                double framedOpeningHigh = framedOpening.Top;
                                girtLineSegments = CutoutOpeningFromGirt(girtLineSegments, z0, framedOpeningLeft, framedOpeningRight, framedOpeningLow, framedOpeningHigh);
                            }
                        }
                    }

                    // Each remaining piece becomes one girt mesh.
                    foreach (Segment2D girtLineSegment in girtLineSegments)
                    {
                        // AddBayGirt's length axis maps to bay X negated, so these values place
                        // each girt from Start.X + 0.01 to End.X - 0.01, keeping 0.01 clear of its
                        // cut ends.
                        AddBayGirt(
                            -girtLineSegment.Start.X - 0.01,
                            -girtLineSegment.End.X + 0.01,
                            bayTransform * Transformation4D.Translation(0, z0, 0) * Transformation4D.RotateY(-Math.PI / 2) * Transformation4D.RotateZ(-Math.PI / 2));
                    }
                }
            }
        }

        /// <summary>
        /// Removes one rectangular opening from a list of horizontal girt pieces, if the opening's
        /// height range overlaps the girt's band of ± half a purlin height around girtHeight.
        /// Otherwise the list is returned as it was.
        /// </summary>
        private List<Segment2D> CutoutOpeningFromGirt(List<Segment2D> girtSegments, double girtHeight, double cutoutLeft, double cutoutRight, double cutoutLow, double cutoutHigh)
        {
            // Example: girt at 2.0 with PurlinHeight 0.2 gives a band from 1.9 to 2.1. An opening
            // from 0 to 2.05 overlaps it and one from 0 to 1.85 does not.
            if (cutoutLow < girtHeight + building.PurlinHeight / 2 && cutoutHigh > girtHeight - building.PurlinHeight / 2)
            {
                List<Segment2D> newGirtSegments = new List<Segment2D>();
                foreach (Segment2D girtSegment in girtSegments)
                {
                    bool added = false;
                    // A girt that spans the whole opening is split in two. A piece that lies
                    // entirely inside the opening matches neither test and is dropped.
                    if (cutoutLeft > girtSegment.Start.X && cutoutLeft < girtSegment.End.X)
                    {
                        newGirtSegments.Add(new Segment2D(girtSegment.Start, new Point2D(cutoutLeft, girtHeight)));
                        added = true;
                    }
                    if (cutoutRight > girtSegment.Start.X && cutoutRight < girtSegment.End.X)
                    {
                        newGirtSegments.Add(new Segment2D(new Point2D(cutoutRight, girtHeight), girtSegment.End));
                        added = true;
                    }
                    // Pieces lying entirely left or right of the opening are kept unchanged.
                    // Example: cutout 1..3 on a piece 0..6 gives 0..1 and 3..6.
                    if (!added && (girtSegment.End.X <= cutoutLeft || girtSegment.Start.X >= cutoutRight))
                    {
                        newGirtSegments.Add(girtSegment);
                    }
                }
                girtSegments = newGirtSegments;
            }
            return girtSegments;
        }

        /// <summary>
        /// Builds one girt as a Z-shaped section from z0 to z1 along its length. The web is
        /// horizontal at the girt height, running from 0.01 to PurlinHeight - 0.01 behind the wall
        /// face. The back flange rises by PurlinWidth / 2 and the front flange drops by the same
        /// amount.
        /// </summary>
        private void AddBayGirt(double z0, double z1, Matrix4D girtTransform)
        {
            Point2D original = new Point2D(0, 0);
            double width = building.PurlinWidth;
            double height = building.PurlinHeight;
            DxfPolyfaceMesh polyface = new DxfPolyfaceMesh(building.SecondaryFramesColor.Color);
            polyface.Layer = drawing.LayerWallGirts;

            // Profile points are in (vertical offset, depth). The transform maps profile X to
            // height below the girt line and profile Y to wall-local Z, which is negative behind
            // the wall.
            Point2D bottomLeft = original - (height - 0.01) * Vector2D.YAxis;
            Point2D left = bottomLeft - width / 2 * Vector2D.XAxis;
            Point2D topLeft = original - 0.01 * Vector2D.YAxis;
            Point2D topRight = topLeft + width / 2 * Vector2D.XAxis;

            // The first four vertices are the profile at z0 and the next four the same profile at
            // z1, so vertex i + 4 follows vertex i along the girt.
            polyface.Vertices.AddRange(new DxfVertex3D[] {
                new DxfVertex3D(girtTransform.Transform(new Point3D(left.X, left.Y, z0))),
                new DxfVertex3D(girtTransform.Transform(new Point3D(bottomLeft.X, bottomLeft.Y, z0))),
                new DxfVertex3D(girtTransform.Transform(new Point3D(topLeft.X, topLeft.Y, z0))),
                new DxfVertex3D(girtTransform.Transform(new Point3D(topRight.X, topRight.Y, z0))),

                new DxfVertex3D(girtTransform.Transform(new Point3D(left.X, left.Y, z1))),
                new DxfVertex3D(girtTransform.Transform(new Point3D(bottomLeft.X, bottomLeft.Y, z1))),
                new DxfVertex3D(girtTransform.Transform(new Point3D(topLeft.X, topLeft.Y, z1))),
                new DxfVertex3D(girtTransform.Transform(new Point3D(topRight.X, topRight.Y, z1)))
            });

            List<DxfVertex3D> vertices = polyface.Vertices;
            // Three faces: back flange (left to bottomLeft), web (bottomLeft to topLeft) and front
            // flange (topLeft to topRight).
            polyface.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[0], vertices[1], vertices[5], vertices[4]));
            polyface.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[1], vertices[2], vertices[6], vertices[5]));
            polyface.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[2], vertices[3], vertices[7], vertices[6]));

            this.model.Entities.Add(polyface);
        }

        /// <summary>
        /// Places purlins along each segment of the roof contour, from its lower end upward. It
        /// then adds an eave strut at each end of the contour. Every purlin and strut runs the full
        /// roof Y extent.
        /// </summary>
        private void AddRoofPurlins(Matrix4D buildingTransform)
        {
            const double normalOffset = 0;
            // A zero purlin height disables both purlins and eave struts.
            if (building.PurlinHeight > 0)
            {
                // The contour is taken at a normal offset of 0, so purlins hang from the roof
                // surface itself.
                Polyline2D roofContour = building.GetRoofContour(false, normalOffset);

                double purlinSpacing = building.PurlinSpacing;
                // A spacing of 0 falls back to 1200.0 / 1000.0 = 1.2.
                if (purlinSpacing == 0)
                    purlinSpacing = 1200.0 / 1000.0;

                // Segments are taken in contour order, from the back eave (index 0) over the ridge
                // to the front eave.
                Point2D lastRoofPoint = roofContour[0];
                for (int c = 1; c < roofContour.Count; c++)
                {
                    Point2D roofPoint = roofContour[c];
                    Vector2D roofTangent = (roofPoint - lastRoofPoint).GetUnit();
                    Vector2D roofNormal = new Vector2D(-roofTangent.Y, roofTangent.X);
                    Point2D roofPointBottom, roofPointTop;
                    // Each segment is oriented from its lower point to its higher point, so the
                    // first purlin is always near the low end.
                    if (lastRoofPoint.Y <= roofPoint.Y)
                    {
                        roofPointBottom = lastRoofPoint;
                        roofPointTop = roofPoint;
                    }
                    else
                    {
                        roofPointBottom = roofPoint;
                        roofPointTop = lastRoofPoint;
                    }
                    Segment2D segment = new Segment2D(roofPointBottom, roofPointTop);
                    Vector2D delta = segment.GetDelta().GetUnit();
                    // Running length of the segment that is not yet covered by purlins.
                    double remainingDist = segment.GetLength();

                    // A segment no longer than PurlinStartSpace gets no purlins.
                    if (remainingDist > building.PurlinStartSpace)
                    {
                        double startSpace = building.PurlinStartSpace;
                        // The first purlin moves up the slope when (PurlinHeight + eps) * normal.Y
                        // / normal.X + PurlinWidth / 2 exceeds the start space. The ratio's sign
                        // depends on which way the segment runs in the contour.
                        startSpace = Math.Max(startSpace, (building.PurlinHeight + Building.eps) * roofNormal.Y / roofNormal.X + 0.5 * building.PurlinWidth);
                        AddRoofPurlin(roofPointBottom + startSpace * delta, delta, roofNormal, buildingTransform);
                        // The configured start space is subtracted even when the first purlin was
                        // moved further up, so later purlins keep their positions.
                        remainingDist -= building.PurlinStartSpace;
                        // Later purlins are measured back from the top. Example: length 10, start
                        // 0.5 and spacing 1.2 put purlins at 0.5, 1.7, 2.9, 4.1, 5.3, 6.5, 7.7 and
                        // 8.9 from the bottom.
                        while (remainingDist > purlinSpacing)
                        {
                            remainingDist -= purlinSpacing;
                            AddRoofPurlin(roofPointTop - remainingDist * delta, delta, roofNormal, buildingTransform);
                        }
                    }

                    lastRoofPoint = roofPoint;
                }

                // Now add the eave struts.
                {
                    // The back eave strut sits at the first contour point and points along the
                    // first segment.
                    Point2D dormerEaveIntersectionOne = roofContour[0];
                    Point2D dormerEaveIntersectionTwo = roofContour[1];
                    // Unit direction up the first segment. The strut's top face lies along it.
                    Vector2D eaveStrutDirection = (dormerEaveIntersectionTwo - dormerEaveIntersectionOne).GetUnit();
                    // The normal is the direction turned by -90 degrees.
                    Vector2D eaveStrutNormal = new Vector2D(eaveStrutDirection.Y, -eaveStrutDirection.X);
                    AddEaveStrut(dormerEaveIntersectionOne, eaveStrutDirection, eaveStrutNormal, buildingTransform);
                }
                {
                    // The front eave strut uses the last point and points back along the last
                    // segment.
                    int lastRoofPointIndex = roofContour.Count;
                    Point2D dormerEaveIntersectionOne = roofContour[lastRoofPointIndex - 1];
                    Point2D dormerEaveIntersectionTwo = roofContour[lastRoofPointIndex - 2];
                    Vector2D eaveStrutDirection = (dormerEaveIntersectionTwo - dormerEaveIntersectionOne).GetUnit();
                    // Turned +90 degrees here, opposite to the back strut, because the direction
                    // runs the other way.
                    Vector2D eaveStrutNormal = new Vector2D(-eaveStrutDirection.Y, eaveStrutDirection.X);
                    AddEaveStrut(dormerEaveIntersectionOne, eaveStrutDirection, eaveStrutNormal, buildingTransform);
                }
            }
        }

        /// <summary>
        /// Builds one eave strut as a four-point profile extruded over the roof's Y extent: along
        /// the roof by EaveStrutWidth, straight down at the eave, and down the roof normal by the
        /// purlin height. It is shrunk by 0.01 and gets three faces.
        /// </summary>
        private void AddEaveStrut(Point2D p, Vector2D roofDirection, Vector2D normal, Matrix4D buildingTransform)
        {
            // A zero EaveStrutWidth turns eave struts off.
            if (building.EaveStrutWidth == 0)
            {
                return;
            }
            Bounds2D roofXYBounds = building.GetRoofXYBounds();
            double frontCornerY = roofXYBounds.Corner1.Y;
            double backCornerY = roofXYBounds.Corner2.Y;
            double strutWidth = building.EaveStrutWidth;
            double strutHeight = building.PurlinHeight;

            DxfPolyfaceMesh cee = new DxfPolyfaceMesh(building.SecondaryFramesColor.Color);
            cee.Layer = drawing.LayerRoofPurlins;
            // cornerOne lies up the roof by the strut width and cornerTwo is the eave point
            // itself.
            Point2D cornerOne = p + strutWidth * roofDirection;
            Point2D cornerTwo = p;
            // The vertical drop equals the strut height divided by the roof direction's |X|
            // component. Example: a direction of (0.995, 0.0995) and a height of 0.2 give a drop
            // of about 0.201.
            Point2D cornerThree = p - Math.Abs(strutHeight * roofDirection.GetLength() / roofDirection.X) * Vector2D.YAxis;
            Point2D cornerFour = cornerOne + strutHeight * normal;
            Polyline2D contour = new Polyline2D(new Point2D[] { cornerOne, cornerTwo, cornerThree, cornerFour });
            // The offset sign follows the direction's X, so both the front and back struts shrink
            // inward by 0.01.
            contour = GeoUtil.OffsetPolyline(contour, Math.Sign(roofDirection.X) * -0.01);
            cornerOne = contour[0];
            cornerTwo = contour[1];
            cornerThree = contour[2];
            cornerFour = contour[3];
            // The profile is placed at the front roof corner Y and again at the back, so vertex i
            // + 4 is the back copy of vertex i.
            cee.Vertices.AddRange(new DxfVertex3D[] {
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerOne.X, frontCornerY, cornerOne.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerTwo.X, frontCornerY, cornerTwo.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerThree.X, frontCornerY, cornerThree.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerFour.X, frontCornerY, cornerFour.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerOne.X, backCornerY, cornerOne.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerTwo.X, backCornerY, cornerTwo.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerThree.X, backCornerY, cornerThree.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerFour.X, backCornerY, cornerFour.Y)))
            });
            List<DxfVertex3D> vertices = cee.Vertices;
            // Three faces: top (one to two), vertical web (two to three) and sloped side (three to
            // four). The side from four back to one is left open.
            cee.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[0], vertices[1], vertices[5], vertices[4]));
            cee.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[1], vertices[2], vertices[6], vertices[5]));
            cee.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[2], vertices[3], vertices[7], vertices[6]));
            model.Entities.Add(cee);
        }

        /// <summary>
        /// Builds one roof purlin as a Z-shaped section hanging below the roof surface at point p,
        /// running the full roof Y extent.
        /// </summary>
        private void AddRoofPurlin(Point2D p, Vector2D roofDirection, Vector2D normal, Matrix4D buildingTransform)
        {
            Bounds2D roofXYBounds = building.GetRoofXYBounds();
            double frontCornerY = roofXYBounds.Corner1.Y;
            double backCornerY = roofXYBounds.Corner2.Y;
            double width = building.PurlinWidth;
            double height = building.PurlinHeight;

            DxfPolyfaceMesh cee = new DxfPolyfaceMesh(building.SecondaryFramesColor.Color);
            cee.Layer = drawing.LayerRoofPurlins;
            // The top flange runs half a purlin width down the slope, 0.01 below the roof.
            Point2D cornerOne = p - width / 2 * roofDirection - 0.01 * normal;
            Point2D cornerTwo = p - 0.01 * normal;
            Point2D cornerThree = p - (height - 0.01) * normal;
            Point2D cornerFour = cornerThree + width / 2 * roofDirection;

            // The profile is placed at the front roof corner Y and again at the back, with vertex
            // i + 4 the back copy of vertex i.
            cee.Vertices.AddRange(new DxfVertex3D[] {
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerOne.X, frontCornerY, cornerOne.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerTwo.X, frontCornerY, cornerTwo.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerThree.X, frontCornerY, cornerThree.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerFour.X, frontCornerY, cornerFour.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerOne.X, backCornerY, cornerOne.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerTwo.X, backCornerY, cornerTwo.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerThree.X, backCornerY, cornerThree.Y))),
                new DxfVertex3D(buildingTransform.Transform(new Point3D(cornerFour.X, backCornerY, cornerFour.Y)))
            });
            List<DxfVertex3D> vertices = cee.Vertices;
            // Faces: top flange, web along the normal, and bottom flange pointing half a width up
            // the slope from the web's lower end.
            cee.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[0], vertices[1], vertices[5], vertices[4]));
            cee.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[1], vertices[2], vertices[6], vertices[5]));
            cee.Faces.Add(new DxfMeshFace(building.SecondaryFramesColor.Color, vertices[2], vertices[3], vertices[7], vertices[6]));
            model.Entities.Add(cee);
        }

        /// <summary>
        /// Draws roof cross bracing as crossed lines in every roof bay with bracing enabled. The
        /// roof contour is first cut at vertical lines whose X positions come from the left wall
        /// bays, the right wall bays, or explicit widths. Each cut piece then gets two diagonals
        /// across the bay.
        /// </summary>
        private void AddRoofCrossBracing(Matrix4D buildingTransform)
        {
            double halfLength = building.Length / 2;
            double halfWidth = building.Width / 2;
            List<double> roofWallSepDists = new List<double>();
            // Left wall bays give cumulative X positions from -halfWidth, leaving out the far end.
            // Example: bays 4, 4, 4 with halfWidth 6 give -2 and 2.
            if (building.RoofBracingDistanceSource == RoofBracingDistanceSource.LeftWallBays)
            {
                IList<Bay> bays = building.LeftWall.Bays;
                double x = -halfWidth;
                for (int i = 0; i < bays.Count - 1; i++)
                {
                    Bay bay = bays[i];
                    x += bay.Width;
                    roofWallSepDists.Add(x);
                }
            }
            else if (building.RoofBracingDistanceSource == RoofBracingDistanceSource.RightWallBays)
            {
                // Right wall bays are accumulated from +halfWidth downward.
                IList<Bay> bays = building.RightWall.Bays;
                double x = halfWidth;
                for (int i = 0; i < bays.Count - 1; i++)
                {
                    Bay bay = bays[i];
                    x -= bay.Width;
                    // Inserting at the front keeps the positions ascending. With bays 4, 4, 4 the
                    // list becomes [2] and then [-2, 2].
                    roofWallSepDists.Insert(0, x);
                }
            }
            else
            {
                // Explicit widths are accumulated from -halfWidth. Unlike the wall sources, every
                // width, including the last, produces a position.
                IList<double> bayWidths = building.RoofBracingBayWidths;
                double dist = -halfWidth;
                for (int i = 0; i < bayWidths.Count; i++)
                {
                    dist += bayWidths[i];
                    roofWallSepDists.Add(dist);
                }
            }

            // The contour is offset by CrossBracingSeparationDistance, so the bracing lies off the
            // roof surface.
            Polyline2D roofContour = building.GetRoofContour(false, building.CrossBracingSeparationDistance);
            Point2D lastPoint = roofContour[0];

            // Collects the contour pieces between consecutive cut points along each segment.
            List<Segment2D> roofContourSegments = new List<Segment2D>();
            for (int c = 1; c < roofContour.Count; c++)
            {
                Point2D roofPoint = roofContour[c];
                Segment2D roofContourSegment = new Segment2D(lastPoint, roofPoint);
                Point2D lastRoofPointToUse = lastPoint;
                // Cut points are applied in list order. Each one that meets the segment closes the
                // piece opened by the previous cut.
                foreach (double d in roofWallSepDists)
                {
                    Line2D roofWallSepLine = new Line2D(d, 0, 0, 1);
                    Point2D? intersect = Line2D.GetIntersection(roofWallSepLine, roofContourSegment);
                    if (intersect.HasValue)
                    {
                        // No piece is added when a cut point coincides with the current piece
                        // start, so zero-length pieces are avoided.
                        if (lastRoofPointToUse != intersect.Value)
                        {
                            roofContourSegments.Add(new Segment2D(lastRoofPointToUse, intersect.Value));
                        }
                        lastRoofPointToUse = intersect.Value;
                    }
                }
                // The remainder from the last cut to the segment's end is added unless it is
                // empty.
                if (lastRoofPointToUse != roofPoint)
                {
                    roofContourSegments.Add(new Segment2D(lastRoofPointToUse, roofPoint));
                }
                lastPoint = roofPoint;
            }

            // Bay Y positions start at the raw front wall line and advance by each roof bay's
            // width.
            double prevDist = -halfLength;
            foreach (RoofBay b in building.RoofBays)
            {
                double dist = prevDist + b.Width;
                // Each contour piece gets an X across the bay: start at the bay's front to end at
                // its back, and end at its front to start at its back.
                if (b.RoofCrossBracingEnabled)
                {
                    foreach (Segment2D roofSeg in roofContourSegments)
                    {
                        // Both lines use the wind bracing layer and the building's cross bracing
                        // colour.
                        DxfLine line = new DxfLine(
                            buildingTransform.Transform(new Point3D(roofSeg.Start.X, prevDist, roofSeg.Start.Y)),
                            buildingTransform.Transform(new Point3D(roofSeg.End.X, dist, roofSeg.End.Y)),
                            building.CrossBracingColor);
                        line.Layer = drawing.LayerWindBracing;
                        this.model.Entities.Add(line);
                        line = new DxfLine(
                            buildingTransform.Transform(new Point3D(roofSeg.End.X, prevDist, roofSeg.End.Y)),
                            buildingTransform.Transform(new Point3D(roofSeg.Start.X, dist, roofSeg.Start.Y)),
                            building.CrossBracingColor);
                        line.Layer = drawing.LayerWindBracing;
                        this.model.Entities.Add(line);
                    }
                }
                prevDist = dist;
            }
        }

        /// <summary>
        /// Draws every frame line. With N roof bays there are N + 1 frame lines, indices 0 to N.
        /// </summary>
        private void AddFrameMembers(Matrix4D buildingTransform)
        {
            // The loop keeps the roof bay count in i and runs ii from 0 to i inclusive. Example: 4
            // roof bays give frames 0 to 4.
            for (int i = building.RoofBays.Count, ii = 0; ii <= i; ii++)
            {
                // ShowColumnsAsLines selects a stick drawing for every frame. Otherwise each frame
                // is built as meshed members.
                if (renderingOptions.ShowColumnsAsLines)
                {
                    AddStickFrame(buildingTransform, ii);
                }
                else
                {
                    AddFrame(buildingTransform, ii);
                }
            }
        }

        /// <summary>
        /// Stick frame: draws the frame outline as one 3D polyline in the frame plane. When the
        /// frame's columns are enabled, it adds a line for each column from the floor up to the
        /// roof.
        /// </summary>
        private void AddStickFrame(Matrix4D buildingTransform, int frameLineIndex)
        {
            double halfWidth = building.Width / 2;
            IList<RoofBay> roofBays = building.RoofBays;
            FrameShape primaryFrameShape = building.GetFrameType(false);

            double framePlaneOffset = 0;
            double frameY = building.GetFrameY(frameLineIndex);

            Polyline2D innerFrameContour, outerFrameContour;
            // Contours are taken with the inset flag false for every stick frame.
            building.GetFrameContour(out innerFrameContour, out outerFrameContour, false);

            // The frame plane sits at the frame's Y. RotateX(PI / 2) maps contour points (x, h) to
            // building (x, frameY, h).
            Matrix4D frameTransform = buildingTransform * Transformation4D.Translation(0, frameY + framePlaneOffset, 0) * Transformation4D.RotateX(Math.PI / 2);

            // The polyline's vertex count follows innerFrameContour, and its points are read from
            // outerFrameContour.
            DxfPolyline3D innerFrameLine = new DxfPolyline3D(building.PrimaryFramesColor.Color);
            innerFrameLine.Layer = drawing.LayerFrameLines;
            for (int c = 0; c < innerFrameContour.Count; c++)
            {
                innerFrameLine.Vertices.Add(new DxfVertex3D(frameTransform.Transform((Point3D)outerFrameContour[c])));
            }
            this.model.Entities.Add(innerFrameLine);

            // FrameLines is indexed by the same frame line index as GetFrameY.
            Frame primaryFrame = building.FrameLines[frameLineIndex];
            if (primaryFrame.ColumnsEnabled)
            {
                double x = -building.Width / 2;
                double columnBottom = frameY + framePlaneOffset;
                // ColumnSpacings are read as gaps, accumulated from -Width / 2.
                for (int i = 0; i < primaryFrame.ColumnSpacings.Count; i++)
                {
                    x += primaryFrame.ColumnSpacings[i];
                    // The loop stops at the first position outside the building width, so later
                    // spacings are ignored. Example: 4, 4, 8 with width 12 gives -2, 2, then stops
                    // at 10.
                    if (x < -halfWidth || x > halfWidth) break;
                    // Each column line runs from height 0 to where the roof meets that X.
                    double intersectionHeight = building.GetRoofIntersectionHeight(x);
                    DxfLine columnLine = new DxfLine(frameTransform.Transform(new Point3D(x, 0, 0)), frameTransform.Transform(new Point3D(x, intersectionHeight, 0)), building.PrimaryFramesColor.Color);
                    columnLine.Layer = drawing.LayerFrameLines;
                    this.model.Entities.Add(columnLine);
                }

            }
        }

        /// <summary>
        /// Meshed frame: draws the rafter and column outline as a web with two flanges when the
        /// frame shape has thickness. It then adds interior and parapet columns, parapet side wall
        /// columns, portal frame headers and wind columns at both eaves.
        /// </summary>
        private void AddFrame(Matrix4D buildingTransform, int frameLineIndex)
        {
            double halfWidth = 0.5 * building.Width;
            IList<RoofBay> roofBays = building.RoofBays;

            double framePlaneOffset = 0;
            double purlinPlaneOffset = 0;
            bool isInsetFrame;
            // The inset flag written here is overwritten by GetFrameY below. That later value is
            // the one used for the contour.
            FrameShape primaryFrameShape = building.GetFrameType(frameLineIndex, out isInsetFrame);
            FrameShape windColumnFrameShape = building.GetFrameType(false);

            EndWall endWallToDrawParapet;
            // GetFrameY also reports which end wall's parapet this frame carries (if any) and the
            // frame and purlin plane offsets along Y.
            double frameY = building.GetFrameY(frameLineIndex, out endWallToDrawParapet, out isInsetFrame, out framePlaneOffset, out purlinPlaneOffset);
            Polyline2D innerFrameContour, outerFrameContour;
            building.GetFrameContour(out innerFrameContour, out outerFrameContour, isInsetFrame);

            // frameTransform keeps contour Z along building Z. innerFrameTransform adds RotateX(PI
            // / 2) so contour points (x, h) map to (x, Y, h).
            Matrix4D frameTransform = buildingTransform * Transformation4D.Translation(0, frameY + framePlaneOffset, 0);
            Matrix4D innerFrameTransform = frameTransform * Transformation4D.RotateX(Math.PI / 2);

            // Flange planes are half the frame thickness either side of the frame plane. Example:
            // frame Y 10 with thickness 0.2 gives 9.9 and 10.1.
            double innerFrameCornerY = frameY - 0.5 * primaryFrameShape.Thickness + framePlaneOffset;
            // On a left parapet end frame with a positive purlin plane offset, the near flange
            // moves 0.01 inward.
            if (endWallToDrawParapet != null && endWallToDrawParapet.Side == Side.Left && purlinPlaneOffset > 0)
            {
                innerFrameCornerY += 0.01;
            }
            Matrix4D innerFrameTransformCorner = buildingTransform * Transformation4D.Translation(0, innerFrameCornerY, 0) * Transformation4D.RotateX(Math.PI / 2);

            // Mirror rule: on a right parapet end frame with a negative purlin plane offset, the
            // far flange moves 0.01 inward.
            double outerFrameCornerY = frameY + 0.5 * primaryFrameShape.Thickness + framePlaneOffset;
            if (endWallToDrawParapet != null && endWallToDrawParapet.Side == Side.Right && purlinPlaneOffset < 0)
            {
                outerFrameCornerY -= 0.01;
            }
            Matrix4D outerFrameTransformCorner = buildingTransform * Transformation4D.Translation(0, outerFrameCornerY, 0) * Transformation4D.RotateX(Math.PI / 2);

            // One polyface holds the whole frame outline for this frame line.
            DxfPolyfaceMesh framePolyface = new DxfPolyfaceMesh(building.PrimaryFramesColor.Color);
            framePolyface.Layer = drawing.LayerFrameLines;
            // Six vertices per contour point: inner and outer on the mid plane, then the same pair
            // on the near flange plane, then on the far flange plane. Point c's vertices start at
            // index 6c.
            for (int c = 0; c < innerFrameContour.Count; c++)
            {
                framePolyface.Vertices.Add(new DxfVertex3D(innerFrameTransform.Transform((Point3D)innerFrameContour[c])));
                framePolyface.Vertices.Add(new DxfVertex3D(innerFrameTransform.Transform((Point3D)outerFrameContour[c])));
                framePolyface.Vertices.Add(new DxfVertex3D(innerFrameTransformCorner.Transform((Point3D)innerFrameContour[c])));
                framePolyface.Vertices.Add(new DxfVertex3D(innerFrameTransformCorner.Transform((Point3D)outerFrameContour[c])));
                framePolyface.Vertices.Add(new DxfVertex3D(outerFrameTransformCorner.Transform((Point3D)innerFrameContour[c])));
                framePolyface.Vertices.Add(new DxfVertex3D(outerFrameTransformCorner.Transform((Point3D)outerFrameContour[c])));
            }
            List<DxfVertex3D> vertices = framePolyface.Vertices;
            // Each contour segment joins the vertex groups of points c - 1 and c.
            for (int c = 1; c < innerFrameContour.Count; c++)
            {
                int i = c * 6;
                // Web face on the mid plane, between the inner and outer contours.
                framePolyface.Faces.Add(new DxfMeshFace(framePolyface.Color, vertices[i - 6], vertices[i - 5], vertices[i + 1], vertices[i]));
                // Zero thickness would make both flanges zero-width, so they are left out.
                if (primaryFrameShape.Thickness != 0)
                {
                    // Outer flange: the outer contour points on the near and far flange planes.
                    framePolyface.Faces.Add(new DxfMeshFace(framePolyface.Color, vertices[i - 3], vertices[i - 1], vertices[i + 5], vertices[i + 3]));
                    // Inner flange: the inner contour points on the two flange planes.
                    framePolyface.Faces.Add(new DxfMeshFace(framePolyface.Color, vertices[i - 4], vertices[i - 2], vertices[i + 4], vertices[i + 2]));
                }
            }
            this.model.Entities.Add(framePolyface);

            Frame primaryFrame = building.FrameLines[frameLineIndex];

            // Frames at a parapet end wall get a parapet contour in building X, used for the wind
            // columns in the parapet plane.
            Polyline2D parapetContour = null;
            // This stays null unless the frame carries a parapet end wall.
            if (endWallToDrawParapet != null && endWallToDrawParapet.IsParapet)
            {
                Polyline2D endWallContour = endWallToDrawParapet.GetParapetContour();
                parapetContour = new Polyline2D(endWallContour.Count);
                // The left end wall's contour is reversed and shifted by -halfWidth. Example:
                // halfWidth 6 and a point at X 1 give -5.
                if (endWallToDrawParapet.Side == Side.Left)
                {
                    for (int i = endWallContour.Count - 1; i >= 0; i--)
                    {
                        Point2D ep = endWallContour[i];
                        parapetContour.Add(new Point2D(ep.X - halfWidth, ep.Y));
                    }
                }
                else
                {
                    Vector2D displacement = new Vector2D(halfWidth, 0);
                    // The right end wall runs the other way, so X is mirrored as halfWidth - x. A
                    // point at 1 gives 5. The displacement vector is not applied.
                    for (int i = 0; i < endWallContour.Count; i++)
                    {
                        Point2D ep = endWallContour[i];
                        parapetContour.Add(new Point2D(halfWidth - ep.X, ep.Y));
                    }
                }
            }

            // Columns need the frame's ColumnsEnabled flag, and either an end wall frame or
            // InteriorColumnsEnabled on the building.
            if (primaryFrame.ColumnsEnabled && (endWallToDrawParapet != null || building.InteriorColumnsEnabled))
            {
                double columnBottom = frameY + framePlaneOffset;
                Matrix4D innerColumnLineTransform = buildingTransform * Transformation4D.Translation(0, columnBottom, 0) * Transformation4D.RotateX(Math.PI / 2);

                // Parapet wind columns are drawn in the purlin plane rather than the frame plane.
                double outerColumnBottom = frameY + purlinPlaneOffset;
                Matrix4D outerColumnLineTransform = buildingTransform * Transformation4D.Translation(0, outerColumnBottom, 0) * Transformation4D.RotateX(Math.PI / 2);

                List<double> columnCenterXs = new List<double>();
                // Spacings are gaps between columns, turned into X positions below.
                columnCenterXs.AddRange(primaryFrame.GetEffectiveColumnSpacings(building));

                // If only one column space is provided then compose a list of them that covers the whole building.
                if (columnCenterXs.Count == 1)
                {
                    // A single negative value means that gap repeated across the width. Example:
                    // width 12 and -5 give Ceiling(12 / 5) - 1 = 2, so three gaps of 5.
                    double columnSpace = columnCenterXs[0];
                    if (columnSpace < 0)
                    {
                        columnSpace = -columnSpace;
                        // With three gaps of 5 from -6, the positions become -1, 4 and 9. The 9 is
                        // skipped later as outside the width.
                        int nrOfColumns = (int)Math.Ceiling(building.Width / columnSpace) - 1;
                        columnCenterXs.Clear();
                        for (int i = 0; i <= nrOfColumns; i++)
                        {
                            columnCenterXs.Add(columnSpace);
                        }
                    }
                }

                // Turn the spaces into positions.
                double curX = -halfWidth;
                // Running sum from -halfWidth turns each gap into an absolute X position.
                for (int i = 0; i < columnCenterXs.Count; i++)
                {
                    curX += columnCenterXs[i];
                    columnCenterXs[i] = curX;
                }

                // End wall frames also get a column at every internal end wall bay boundary, when
                // that wall is sheeted.
                if (endWallToDrawParapet != null)
                {
                    if (building.ShowWallSheeting(endWallToDrawParapet))
                    {
                        IList<Bay> bays = endWallToDrawParapet.Bays;
                        // Left wall boundaries are accumulated from -halfWidth with each bay's
                        // EffectiveWidth, skipping the last bay's far edge.
                        if (endWallToDrawParapet.Side == Side.Left)
                        {
                            double bayAbsX = -halfWidth;
                            for (int bayIndex = 0; bayIndex < bays.Count - 1; bayIndex++)
                            {
                                Bay bay = bays[bayIndex];
                                bayAbsX += bay.EffectiveWidth;
                                columnCenterXs.Add(bayAbsX);
                            }
                        }
                        else
                        {
                            // The right wall's bays are visited from last to second, so the
                            // boundaries still climb from -halfWidth in building X.
                            double bayAbsX = -halfWidth;
                            for (int bayIndex = bays.Count - 1; bayIndex > 0; bayIndex--)
                            {
                                Bay bay = bays[bayIndex];
                                bayAbsX += bay.EffectiveWidth;
                                columnCenterXs.Add(bayAbsX);
                            }
                        }
                    }
                }

                // Positions outside ±halfWidth are skipped. The list is not sorted and need not
                // be.
                for (int i = 0; i < columnCenterXs.Count; i++)
                {
                    double columnX = columnCenterXs[i];
                    // This drops positions like the 9 above that fall outside the building width.
                    if (columnX < -halfWidth || columnX > halfWidth)
                        continue;
                    AddColumn(primaryFrameShape, innerFrameContour, columnX, 0, innerColumnLineTransform);
                    // A parapet end wall gets a second column at the same X, shaped like the wind
                    // columns and reaching the parapet contour.
                    if (endWallToDrawParapet != null && endWallToDrawParapet.IsParapet)
                    {
                        AddColumn(windColumnFrameShape, parapetContour, columnX, 0, outerColumnLineTransform);
                    }
                }

                // Two more parapet columns are placed at the extreme ends, half a column width
                // plus 0.01 inside each side.
                if (endWallToDrawParapet != null && endWallToDrawParapet.IsParapet)
                {
                    double halfColumnWidth = windColumnFrameShape.ColumnWidth / 2;
                    // Example: halfWidth 6 and column width 0.3 put them at X -5.84 and 5.84.
                    AddColumn(windColumnFrameShape, parapetContour, -halfWidth + halfColumnWidth + 0.01, 0, outerColumnLineTransform);
                    AddColumn(windColumnFrameShape, parapetContour, halfWidth - halfColumnWidth - 0.01, 0, outerColumnLineTransform);
                }
            }

            // Parapet side wall columns are drawn on non-inset frames only.
            if (!building.IsInsetFrame(frameLineIndex))
            {
                // At a parapet front wall, an I-beam column is drawn at x = +halfWidth on this
                // frame line.
                if (building.FrontWall.IsParapet)
                {
                    Wall frontWall = building.FrontWall;
                    double? columnBottomDrop;
                    IList<Bay> bays = frontWall.Bays;
                    // Frame i is the left edge of front wall bay i. The last frame (index equal to
                    // the bay count) uses the right edge of the last bay.
                    if (frameLineIndex < bays.Count)
                    {
                        Bay leftBay = bays[frameLineIndex];
                        columnBottomDrop = leftBay.GetParapetLeftColumnHeight();
                    }
                    else
                    {
                        // Only reached for the final frame line, whose index is one past the last
                        // front wall bay.
                        Bay rightBay = bays[frameLineIndex - 1];
                        columnBottomDrop = rightBay.GetParapetRightColumnHeight();
                    }
                    // A null height means that bay edge has no parapet column.
                    if (columnBottomDrop.HasValue)
                    {
                        // The beam's length axis runs from the roof height at the front wall minus
                        // ParapetColumnBottomDrop to the height returned for the bay. Its width
                        // spans the frame thickness and its depth runs 0.01 to GirtWidth - 0.01
                        // behind the wall.
                        AddIBeam(
                            innerFrameTransform * Transformation4D.Translation(halfWidth, 0, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(Math.PI / 2),
                            building.PrimaryFramesColor.Color, drawing.LayerFrameLines,
                            building.GetRoofIntersectionHeight(halfWidth) - frontWall.ParapetColumnBottomDrop, columnBottomDrop.Value,
                            -0.5 * primaryFrameShape.Thickness, 0.5 * primaryFrameShape.Thickness,
                            -0.01, -building.GirtWidth + 0.01);
                    }
                }
                // The back wall's bays run from back to front, so the bay index is mirrored.
                if (building.BackWall.IsParapet)
                {
                    Wall backWall = building.BackWall;
                    double? columnBottomDrop;
                    IList<Bay> bays = backWall.Bays;
                    // Example: 4 roof bays and frame 1 give back wall index 3.
                    int rightBay = building.RoofBays.Count - frameLineIndex;
                    if (rightBay < bays.Count)
                    {
                        Bay leftBay = bays[rightBay];
                        columnBottomDrop = leftBay.GetParapetLeftColumnHeight();
                    }
                    else
                    {
                        Bay rightBay2 = bays[rightBay - 1];
                        columnBottomDrop = rightBay2.GetParapetRightColumnHeight();
                    }
                    if (columnBottomDrop.HasValue)
                    {
                        // Same beam as the front, mirrored to x = -halfWidth with the rotation
                        // reversed so its depth still goes inward.
                        AddIBeam(
                            innerFrameTransform * Transformation4D.Translation(-halfWidth, 0, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.RotateX(-Math.PI / 2),
                            building.PrimaryFramesColor.Color,
                            drawing.LayerFrameLines,
                            building.GetRoofIntersectionHeight(-halfWidth) - backWall.ParapetColumnBottomDrop,
                            columnBottomDrop.Value,
                            -0.5 * primaryFrameShape.Thickness,
                            0.5 * primaryFrameShape.Thickness,
                            -0.01,
                            -building.GirtWidth + 0.01
                            );
                    }
                }
            }

            // Portal frame state for the bays before and after this frame line. It decides wind
            // column heights, whether feet are drawn, and where headers go.
            RoofBay prevBay = null;
            bool prevBayFrontPortalFrame = false;
            bool prevBayBackPortalFrame = false;
            double? prevBayFrontPortalFrameHeaderHeight = null;
            bool? prevBayFrontPortalFrameOverridePresent = null;
            double? prevBayBackPortalFrameHeaderHeight = null;
            bool? prevBayBackPortalFrameOverridePresent = null;
            // The first frame line has no previous bay, so its left wind columns keep their own
            // settings.
            if (frameLineIndex > 0)
            {
                prevBay = roofBays[frameLineIndex - 1];
                prevBayFrontPortalFrame = prevBay.FrontBay.IsPortalFrame;
                if (prevBayFrontPortalFrame)
                {
                    // Next to a portal frame bay, the wind column is cut at the header height plus
                    // the wind column width. Example: header 3.0 and width 0.2 give 3.2.
                    prevBayFrontPortalFrameHeaderHeight = prevBay.FrontBay.PortalFrameHeaderHeight + primaryFrame.FrontLeftWindColumn.Width;
                    prevBayFrontPortalFrameOverridePresent = false;
                }
                prevBayBackPortalFrame = prevBay.BackBay.IsPortalFrame;
                if (prevBayBackPortalFrame)
                {
                    prevBayBackPortalFrameHeaderHeight = prevBay.BackBay.PortalFrameHeaderHeight + primaryFrame.BackLeftWindColumn.Width;
                    prevBayBackPortalFrameOverridePresent = false;
                }
            }

            // Add the portal frame headers for the next bay.
            RoofBay nextBay = null;
            // Headers are drawn only from a frame towards the next bay, so each portal header is
            // created exactly once.
            bool nextBayFrontPortalFrame = false;
            bool nextBayBackPortalFrame = false;
            double? nextBayFrontPortalFrameHeaderHeight = null;
            bool? nextBayFrontPortalFrameOverridePresent = null;
            double? nextBayBackPortalFrameHeaderHeight = null;
            bool? nextBayBackPortalFrameOverridePresent = null;
            // The last outer contour point's X, at the front eave, locates the front wind columns.
            double framePlateCenterX = outerFrameContour[outerFrameContour.Count - 1].X;
            // The first outer contour point's X, at the back eave, locates the back wind columns.
            double innerFrameColumnXDelta = outerFrameContour[0].X;
            // Start width of the first frame segment. Half of it moves the wind columns inward
            // from the contour edge.
            double innerBottomChord = primaryFrameShape.SegmentWidthsList[0].SubSegments[0].StartWidth;
            // The last frame line has no next bay and draws no headers.
            if (frameLineIndex < roofBays.Count)
            {
                nextBay = roofBays[frameLineIndex];
                nextBayFrontPortalFrame = nextBay.FrontBay.IsPortalFrame;
                double nextBayFrameY;
                int nextFrameLineIndex = frameLineIndex + 1;
                double nextBayFramePlaneOffset;
                // The next frame's Y plus its plane offset gives the far end of any header from
                // this frame.
                nextBayFrameY = building.GetFrameY(nextFrameLineIndex, out nextBayFramePlaneOffset);
                nextBayFrameY += nextBayFramePlaneOffset;
                // A front portal header is an I-beam at PortalFrameHeaderHeight, turned to run
                // along building Y from this frame towards the next.
                if (nextBayFrontPortalFrame)
                {
                    // Placed at the front wind column line, raised to the header height and turned
                    // 90 degrees about Z.
                    Matrix4D t = frameTransform * Transformation4D.Translation(framePlateCenterX - innerBottomChord / 2, 0, nextBay.FrontBay.PortalFrameHeaderHeight) * Transformation4D.RotateZ(Math.PI / 2);
                    // Length is the gap between frame planes less the wind column width. Example:
                    // next at 10.0, this at 0 and width 0.2 give 9.8.
                    double r = nextBayFrameY - frameY - framePlaneOffset - primaryFrame.FrontRightWindColumn.Width;
                    AddIBeam(t, building.PrimaryFramesColor.Color, drawing.LayerFrameLines, primaryFrame.FrontRightWindColumn.Width, r, -0.5 * primaryFrame.FrontRightWindColumn.Thickness, 0.5 * primaryFrame.FrontRightWindColumn.Thickness, 0, primaryFrame.FrontRightWindColumn.Width);
                    // The right-side wind column is cut to the header height plus its own width,
                    // and its foot is turned off.
                    nextBayFrontPortalFrameHeaderHeight = nextBay.FrontBay.PortalFrameHeaderHeight + primaryFrame.FrontRightWindColumn.Width;
                    nextBayFrontPortalFrameOverridePresent = false;
                }
                nextBayBackPortalFrame = nextBay.BackBay.IsPortalFrame;
                if (nextBayBackPortalFrame)
                {
                    Matrix4D t = frameTransform * Transformation4D.Translation(innerFrameColumnXDelta + innerBottomChord / 2, 0, nextBay.BackBay.PortalFrameHeaderHeight) * Transformation4D.RotateZ(Math.PI / 2);
                    double r = nextBayFrameY - frameY - framePlaneOffset - primaryFrame.BackRightWindColumn.Width;
                    AddIBeam(t, building.PrimaryFramesColor.Color, drawing.LayerFrameLines, primaryFrame.BackRightWindColumn.Width, r, -0.5 * primaryFrame.BackRightWindColumn.Thickness, 0.5 * primaryFrame.BackRightWindColumn.Thickness, 0, primaryFrame.BackRightWindColumn.Width);
                    nextBayBackPortalFrameHeaderHeight = nextBay.BackBay.PortalFrameHeaderHeight + primaryFrame.BackRightWindColumn.Width;
                    nextBayBackPortalFrameOverridePresent = false;
                }
            }

            // A wind column is drawn if configured present, or if the adjacent bay is a portal
            // frame bay, which needs a column to carry the header.
            if (primaryFrame.FrontLeftWindColumn.Present | prevBayFrontPortalFrame)
            {
                Matrix4D t = frameTransform * Transformation4D.Translation(framePlateCenterX - innerBottomChord / 2, 0, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.Translation(0.01, 0, 0);
                AddWindColumn(primaryFrame.FrontLeftWindColumn, t, prevBayFrontPortalFrameHeaderHeight, prevBayFrontPortalFrameOverridePresent);
            }
            // Right-side columns use RotateZ(+PI / 2), facing the next bay. Left-side ones face
            // the previous bay.
            if (primaryFrame.FrontRightWindColumn.Present | nextBayFrontPortalFrame)
            {
                Matrix4D t = frameTransform * Transformation4D.Translation(framePlateCenterX - innerBottomChord / 2, 0, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.Translation(0.01, 0, 0);
                AddWindColumn(primaryFrame.FrontRightWindColumn, t, nextBayFrontPortalFrameHeaderHeight, nextBayFrontPortalFrameOverridePresent);
            }
            // Back columns are placed from the back eave X, moved inward by half the bottom chord
            // width.
            if (primaryFrame.BackLeftWindColumn.Present | prevBayBackPortalFrame)
            {
                Matrix4D t = frameTransform * Transformation4D.Translation(innerFrameColumnXDelta + innerBottomChord / 2, 0, 0) * Transformation4D.RotateZ(-Math.PI / 2) * Transformation4D.Translation(0.01, 0, 0);
                AddWindColumn(primaryFrame.BackLeftWindColumn, t, prevBayBackPortalFrameHeaderHeight, prevBayBackPortalFrameOverridePresent);
            }
            if (primaryFrame.BackRightWindColumn.Present | nextBayBackPortalFrame)
            {
                Matrix4D t = frameTransform * Transformation4D.Translation(innerFrameColumnXDelta + innerBottomChord / 2, 0, 0) * Transformation4D.RotateZ(Math.PI / 2) * Transformation4D.Translation(0.01, 0, 0);
                AddWindColumn(primaryFrame.BackRightWindColumn, t, nextBayBackPortalFrameHeaderHeight, nextBayBackPortalFrameOverridePresent);
            }
        }

        /// <summary>
        /// Builds an I-section box. Flanges lie in the z0 and z1 planes and span x0..x1 by y0..y1.
        /// The web lies in the mid-Y plane and spans z0..z1. The section is open at the x ends.
        /// </summary>
        private void AddIBeam(Matrix4D transform, System.Drawing.Color color, WW.Cad.Model.Tables.DxfLayer layer, double x0, double x1, double y0, double y1, double z0, double z1)
        {
            DxfPolyfaceMesh i = new DxfPolyfaceMesh(color);
            i.Layer = drawing.LayerFrameLines;
            // Mid-Y of the section, where the web is placed.
            double ym = (y0 + y1) / 2;
            // Vertices 0 to 7 are the box corners (X major, then Y, then Z). Vertices 8 to 11 are
            // the web's corners at mid-Y.
            i.Vertices.AddRange(new DxfVertex3D[] {
                new DxfVertex3D(transform.Transform(new Point3D(x0, y0, z0))),
                new DxfVertex3D(transform.Transform(new Point3D(x0, y0, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x0, y1, z0))),
                new DxfVertex3D(transform.Transform(new Point3D(x0, y1, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y0, z0))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y0, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y1, z0))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, y1, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x0, ym, z0))),
                new DxfVertex3D(transform.Transform(new Point3D(x0, ym, z1))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, ym, z0))),
                new DxfVertex3D(transform.Transform(new Point3D(x1, ym, z1)))
            });
            List<DxfVertex3D> vertices = i.Vertices;
            // Faces: flange at z0 (vertices 0, 2, 6, 4), flange at z1 (1, 3, 7, 5), and the web
            // (8, 9, 11, 10).
            i.Faces.Add(new DxfMeshFace(i.Color, vertices[0], vertices[2], vertices[6], vertices[4]));
            i.Faces.Add(new DxfMeshFace(i.Color, vertices[1], vertices[3], vertices[7], vertices[5]));
            // The web joins both flanges along their centre line.
            i.Faces.Add(new DxfMeshFace(i.Color, vertices[8], vertices[9], vertices[11], vertices[10]));
            this.model.Entities.Add(i);
        }

        /// <summary>
        /// Builds a wind column as an I-section: flanges at local X 0 and X Width, each Thickness
        /// wide across Y, web at Y 0, from the elevation up to the height. An optional sloped foot
        /// gusset and a flat foot plate are added at the base.
        /// </summary>
        private void AddWindColumn(WindColumn windColumn, Matrix4D columnTransform, double? heightOverride, bool? footPresentOverride)
        {
            Matrix4D t = columnTransform;

            DxfPolyfaceMesh windColumnPolyface = new DxfPolyfaceMesh(building.PrimaryFramesColor.Color);
            windColumnPolyface.Layer = drawing.LayerFrameLines;
            double w = windColumn.Width;
            double th = windColumn.Thickness;
            double h = windColumn.Height;
            // A portal frame header height replaces the column's own height, so the column stops
            // under the header.
            if (heightOverride.HasValue)
                h = heightOverride.Value;
            double elevation = windColumn.Elevation;
            // An elevation of exactly 0 is raised to 0.01, so the column's base sits just above
            // the floor top.
            if (elevation == 0)
            {
                elevation += 0.01;
            }

            // Vertices 0 to 3 are at the base, 4 to 7 are the same at the top, and 8 to 11 outline
            // the mid web.
            windColumnPolyface.Vertices.AddRange(new DxfVertex3D[] {
                new DxfVertex3D(t.Transform(new Point3D(   0, -th/2,  elevation))),
                new DxfVertex3D(t.Transform(new Point3D(w, -th/2, elevation))),

                new DxfVertex3D(t.Transform(new Point3D(   0,  th/2,  elevation))),
                new DxfVertex3D(t.Transform(new Point3D(w,  th/2, elevation))),

                new DxfVertex3D(t.Transform(new Point3D(   0, -th/2, h))),
                new DxfVertex3D(t.Transform(new Point3D(w, -th/2, h))),

                new DxfVertex3D(t.Transform(new Point3D(   0,  th/2, h))),
                new DxfVertex3D(t.Transform(new Point3D(w,  th/2, h))),

                // Face down the middle
                new DxfVertex3D(t.Transform(new Point3D(   0, 0, elevation))),
                new DxfVertex3D(t.Transform(new Point3D(w, 0, elevation))),
                new DxfVertex3D(t.Transform(new Point3D(   0, 0, h))),
                new DxfVertex3D(t.Transform(new Point3D(w, 0, h)))
            });

            List<DxfVertex3D> vertices = windColumnPolyface.Vertices;
            // Flange at X 0, flange at X Width, then the web face at Y 0.
            windColumnPolyface.Faces.AddRange(new DxfMeshFace[] {
                new DxfMeshFace(windColumnPolyface.Color, vertices[0], vertices[2], vertices[6], vertices[4]),
                new DxfMeshFace(windColumnPolyface.Color, vertices[1], vertices[3], vertices[7], vertices[5]),
                new DxfMeshFace(windColumnPolyface.Color, vertices[8], vertices[9], vertices[11], vertices[10])
            });
            this.model.Entities.Add(windColumnPolyface);

            // A null override uses FootPresent as is. A false override, set next to portal frames,
            // suppresses the foot.
            if (windColumn.FootPresent && (!footPresentOverride.HasValue || footPresentOverride.Value))
            {
                double footWebWidth = windColumn.FootWebWidth;
                double footFlangeWidth = windColumn.FootFlangeWidth;
                DxfPolyfaceMesh footPolyface = new DxfPolyfaceMesh(building.PrimaryFramesColor.Color);
                // Foot vertices: a web-plane triangle beyond the outer flange, then a sloped
                // rectangle from the floor edge at w + FootWebWidth up to height FootWebWidth on
                // the flange.
                footPolyface.Vertices.AddRange(new DxfVertex3D[] {
                    new DxfVertex3D(t.Transform(new Point3D(w               , 0       , 0.01 ))),
                    new DxfVertex3D(t.Transform(new Point3D(w + footWebWidth  , 0       , 0.01 ))),
                    new DxfVertex3D(t.Transform(new Point3D(w               , 0       , footWebWidth     ))),

                    new DxfVertex3D(t.Transform(new Point3D(w + footWebWidth  , -footFlangeWidth / 2 , 0.01 ))),
                    new DxfVertex3D(t.Transform(new Point3D(w               , -footFlangeWidth / 2 , footWebWidth     ))),

                    new DxfVertex3D(t.Transform(new Point3D(w + footWebWidth  , footFlangeWidth / 2  , 0.01 ))),
                    new DxfVertex3D(t.Transform(new Point3D(w               , footFlangeWidth / 2  , footWebWidth     )))
                });
                // The triangular gusset in the web plane.
                footPolyface.Faces.Add(new DxfMeshFace(footPolyface.Color, footPolyface.Vertices[0], footPolyface.Vertices[1], footPolyface.Vertices[2]));
                // The sloped plate across the flange width.
                footPolyface.Faces.Add(new DxfMeshFace(footPolyface.Color, footPolyface.Vertices[3], footPolyface.Vertices[4], footPolyface.Vertices[6], footPolyface.Vertices[5]));
                this.model.Entities.Add(footPolyface);

                // Add the foot plate.
                double footPlateLength = windColumn.FootPlateLength;
                double footPlateWidth = windColumn.FootPlateWidth;
                // Flat plate at height 0.01, from X 0 to FootPlateLength and centred across
                // FootPlateWidth.
                Dxf3DFace footPlate = new Dxf3DFace(
                    building.PrimaryFramesColor.Color,
                    t.Transform(new Point3D(0, -footPlateWidth / 2, 0.01)),
                    t.Transform(new Point3D(footPlateLength, -footPlateWidth / 2, 0.01)),
                    t.Transform(new Point3D(footPlateLength, footPlateWidth / 2, 0.01)),
                    t.Transform(new Point3D(0, footPlateWidth / 2, 0.01))
                );
                footPlate.Layer = drawing.LayerFrameLines;
                this.model.Entities.Add(footPlate);
            }
        }

        /// <summary>
        /// Builds a column for a frame: a polygon from columnBottom up to the frame contour,
        /// between the column's left and right edges, clamped to the contour's ends. It adds side
        /// faces of the frame's thickness where an edge is above ground.
        /// </summary>
        private void AddColumn(FrameShape frameType, Polyline2D innerFrameContour, double columnX, double columnBottom, Matrix4D columnCenterTransform)
        {
            double halfColumnWidth = frameType.ColumnWidth / 2;
            double columnLeft = columnX - halfColumnWidth;
            double columnRight = columnX + halfColumnWidth;
            // The contour's first and last points are its ends, and the column is clamped between
            // their X values.
            Point2D bottomLeft = innerFrameContour[0];
            Point2D bottomRight = innerFrameContour[innerFrameContour.Count - 1];
            bool leftIsInset = false;
            // Example: ColumnWidth 0.3 at X 2 gives edges 1.85 and 2.15. An edge past the contour
            // end is clamped and flagged, and then gets no bottom corner.
            if (columnLeft < bottomLeft.X)
            {
                columnLeft = bottomLeft.X;
                leftIsInset = true;
            }
            bool rightIsInset = false;
            if (columnRight > bottomRight.X)
            {
                columnRight = bottomRight.X;
                rightIsInset = true;
            }

            // Roof points of the contour between the column edges form the column's top outline.
            List<Point2D> points = Building.GetRoofPoints(columnLeft, columnRight, innerFrameContour);
            // With fewer than two points there is no width of contour to fill, and nothing is
            // drawn.
            if (points.Count > 1)
            {
                // Bottom corners are appended right then left, so the polygon runs along the top
                // and back along the bottom.
                if (!rightIsInset)
                {
                    points.Add(new Point2D(columnRight, columnBottom));
                }
                if (!leftIsInset)
                {
                    points.Add(new Point2D(columnLeft, columnBottom));
                }

                // The face is drawn in the column's centre plane in the primary frames colour.
                DxfPolyfaceMesh polyfaceMesh = AddPolyfaceMesh(building.PrimaryFramesColor.Color, columnCenterTransform, new Polygon2D(points));
                if (polyfaceMesh != null)
                {
                    polyfaceMesh.Layer = drawing.LayerFrameLines;
                    this.model.Entities.Add(polyfaceMesh);
                }

                // Side faces span ± half the frame thickness about the centre plane.
                double halfThickness = frameType.Thickness / 2;
                double leftY = points[0].Y;
                // A left side face is drawn only when the top point's height is above 0.
                if (leftY > 0)
                {
                    Dxf3DFace leftFace = new Dxf3DFace(
                        building.PrimaryFramesColor.Color,
                        columnCenterTransform.Transform(new Point3D(columnLeft, columnBottom, -halfThickness)),
                        columnCenterTransform.Transform(new Point3D(columnLeft, leftY, -halfThickness)),
                        columnCenterTransform.Transform(new Point3D(columnLeft, leftY, halfThickness)),
                        columnCenterTransform.Transform(new Point3D(columnLeft, columnBottom, halfThickness))
                        );
                    leftFace.Layer = drawing.LayerFrameLines;
                    this.model.Entities.Add(leftFace);
                }

                // When both bottom corners were appended, points[Count - 3] is the last top point,
                // at the right edge.
                double rightY = points[points.Count - 3].Y;
                if (rightY > 0)
                {
                    Dxf3DFace rightFace = new Dxf3DFace(
                        building.PrimaryFramesColor.Color,
                        columnCenterTransform.Transform(new Point3D(columnRight, columnBottom, -halfThickness)),
                        columnCenterTransform.Transform(new Point3D(columnRight, rightY, -halfThickness)),
                        columnCenterTransform.Transform(new Point3D(columnRight, rightY, halfThickness)),
                        columnCenterTransform.Transform(new Point3D(columnRight, columnBottom, halfThickness))
                        );
                    rightFace.Layer = drawing.LayerFrameLines;
                    this.model.Entities.Add(rightFace);
                }
            }
        }

        /// <summary>
        /// Draws one soffit quad under a side wall eave. The contour segment between the two given
        /// indices is crossed with the vertical line at wallX, and the quad runs from the eave's
        /// end point to that crossing, spanning the bay between the two transforms.
        /// </summary>
        private void AddSideWallRoofSoffit(double wallX, Polyline2D trimmedRoofContour, int roofPoint1Index, int roofPoint2Index, Matrix4D leftRoofContourTransform, Matrix4D rightRoofContourTransform)
        {
            // Segment from the eave's end point one step inward along the trimmed contour.
            Segment2D bayLineSegment = new Segment2D(trimmedRoofContour[roofPoint1Index], trimmedRoofContour[roofPoint2Index]);
            // Vertical line at the wall's X in the contour plane.
            Line2D soffitLine = new Line2D(new Point2D(wallX, 0), Vector2D.YAxis);
            Point2D? intersection = Line2D.GetIntersection(soffitLine, bayLineSegment);
            // No crossing (the wall is outside the segment) means no soffit for this bay.
            if (intersection.HasValue)
            {
                Point3D intersectP3d = (Point3D)intersection.Value;
                Point3D trimmedRoofPoint3d = (Point3D)trimmedRoofContour[roofPoint1Index];
                // Quad corners: the eave end at the bay's two Y planes, then the wall crossing at
                // the same planes.
                Dxf3DFace leftSoffit = new Dxf3DFace(
                    building.SoffitColor,
                    leftRoofContourTransform.Transform(trimmedRoofPoint3d),
                    rightRoofContourTransform.Transform(trimmedRoofPoint3d),
                    rightRoofContourTransform.Transform(intersectP3d),
                    leftRoofContourTransform.Transform(intersectP3d)
                    );
                leftSoffit.Layer = drawing.LayerSoffit;
                this.model.Entities.Add(leftSoffit);
            }
        }

        /// <summary>
        /// End wall soffit: a strip mesh between the same trimmed contour placed in the roof trim
        /// plane and in the end wall plane, with one quad per contour segment.
        /// </summary>
        private void AddEndWallRoofSoffit(Polyline2D trimmedRoofContour, Matrix4D roofTrimTransform, Matrix4D roofContourTransform)
        {
            DxfPolyfaceMesh polyfaceMesh = new DxfPolyfaceMesh(building.SoffitColor);
            polyfaceMesh.Layer = drawing.LayerSoffit;
            // Each contour point gives a trim plane vertex at even index 2i and a wall plane
            // vertex at 2i + 1.
            for (int i = 0; i < trimmedRoofContour.Count; i++)
            {
                Point3D point = (Point3D)trimmedRoofContour[i];
                polyfaceMesh.Vertices.Add(new DxfVertex3D(roofTrimTransform.Transform(point)));
                polyfaceMesh.Vertices.Add(new DxfVertex3D(roofContourTransform.Transform(point)));
            }
            List<DxfVertex3D> vertices = polyfaceMesh.Vertices;
            // Each segment joins points i - 1 and i.
            for (int i = 1; i < trimmedRoofContour.Count; i++)
            {
                int c = i * 2;
                // Quad order: previous trim, previous wall, current wall, current trim.
                polyfaceMesh.Faces.Add(new DxfMeshFace(polyfaceMesh.Color, vertices[c - 2], vertices[c - 1], vertices[c + 1], vertices[c]));
            }
            this.model.Entities.Add(polyfaceMesh);
        }

        /// <summary>
        /// End wall roof trim along the roof edge. For each contour point it keeps the outer point,
        /// the trimmed point and the outer point pushed by RoofTrim.Width along roofDirection. Each
        /// segment then gets a quad in the contour plane and a quad along roofDirection.
        /// </summary>
        private void AddEndWallRoofTrim(Matrix4D transform, Polyline2D roofContour, Polyline2D trimmedRoofContour, Vector3D roofDirection)
        {
            DxfPolyfaceMesh roofTrimPolyface = new DxfPolyfaceMesh();
            roofTrimPolyface.Layer = drawing.LayerRoofSurface;
            roofTrimPolyface.Color = building.RoofTrim.Color.Color;

            // The depth vector, in the trim's local frame. Callers pass -Z or +Z, which the
            // transform turns into building +Y or -Y.
            Vector3D trimOffset = roofDirection * building.RoofTrim.Width;
            // The three vertices for point 0 start the strip. Each loop pass adds three more and
            // joins them to the previous three.
            DxfVertex3D vertex1 = new DxfVertex3D(transform.Transform(GetPoint3D(roofContour[0])));
            DxfVertex3D vertex2 = new DxfVertex3D(transform.Transform(GetPoint3D(trimmedRoofContour[0])));
            DxfVertex3D vertex3 = new DxfVertex3D(transform.Transform(GetPoint3D(roofContour[0]) + trimOffset));

            roofTrimPolyface.Vertices.Add(vertex1);
            roofTrimPolyface.Vertices.Add(vertex2);
            roofTrimPolyface.Vertices.Add(vertex3);

            // Vertices from the previous pass are reused, so neighbouring faces share corners.
            for (int c = 1; c < roofContour.Count; c++)
            {
                DxfVertex3D vertex4 = new DxfVertex3D(transform.Transform(GetPoint3D(roofContour[c])));
                DxfVertex3D vertex5 = new DxfVertex3D(transform.Transform(GetPoint3D(trimmedRoofContour[c])));
                DxfVertex3D vertex6 = new DxfVertex3D(transform.Transform(GetPoint3D(roofContour[c]) + trimOffset));

                roofTrimPolyface.Vertices.Add(vertex4);
                roofTrimPolyface.Vertices.Add(vertex5);
                roofTrimPolyface.Vertices.Add(vertex6);

                // Face in the contour plane between the outer and trimmed lines.
                roofTrimPolyface.Faces.Add(new DxfMeshFace(roofTrimPolyface.Color, vertex1, vertex4, vertex5, vertex2));
                // Face that extends the trim along its depth from the outer line.
                roofTrimPolyface.Faces.Add(new DxfMeshFace(roofTrimPolyface.Color, vertex1, vertex4, vertex6, vertex3));

                vertex1 = vertex4;
                vertex2 = vertex5;
                vertex3 = vertex6;
            }

            this.model.Entities.Add(roofTrimPolyface);
        }

        /// <summary>
        /// Adds canopies for one wall: first merged bay canopies, then canopies attached to framed
        /// openings. Opening canopies are placed from each opening's absolute X along the wall.
        /// </summary>
        private void AddCanopiesForWall(SceneDrawing drawing, Wall wall, Matrix4D transform)
        {
            // Neighbouring bays with matching canopies are merged into one span from
            // MergedBayCanopy.
            List<MergedBayCanopy> mergedBayCanopies = MergedBayCanopy.GetMergedBayCanopies(wall);
            foreach (MergedBayCanopy bayCanopy in mergedBayCanopies)
            {
                AddBayCanopy(wall, bayCanopy.Canopy, bayCanopy.StartBayIndex, bayCanopy.EndBayIndex, transform);
            }

            // Handle the framed opening canopies ('portico's).
            IList<Bay> bays = wall.Bays;
            // Running X of each bay's left edge along the wall.
            double bayAbsX = 0;
            for (int i = 0; i < bays.Count; i++)
            {
                Bay bay = bays[i];

                // Only framed openings with a canopy produce geometry.
                foreach (FramedOpening openingCanopy in bay.FramedOpenings)
                {
                    if (openingCanopy.Canopy != null)
                    {
                        double openingCanopyLeft = bayAbsX + openingCanopy.Offset;
                        double openingCanopyRight = openingCanopyLeft + openingCanopy.Width;
                        AddCanopy(openingCanopy.Canopy, transform, openingCanopyLeft, openingCanopyRight);
                    }
                }

                bayAbsX += bay.Width;
            }
        }

        /// <summary>
        /// Turns a bay index range into an X span along the wall and draws one canopy across it.
        /// </summary>
        private void AddBayCanopy(Wall wall, Canopy canopy, int startBayIndex, int endBayIndex, Matrix4D transform)
        {
            double canopyLeft = 0;
            double canopyRight = 0;
            // Left edge is the sum of widths before the start bay, and right edge the sum through
            // the end bay. Example: widths 3, 4, 5 with start 1 and end 2 give 3 to 12.
            for (int i = 0; i < wall.Bays.Count; i++)
            {
                Bay bay = wall.Bays[i];
                if (i < startBayIndex) canopyLeft += bay.Width;
                if (i <= endBayIndex) canopyRight += bay.Width;
            }

            // AddCanopy returns the transform it was given.
            transform = AddCanopy(canopy, transform, canopyLeft, canopyRight);
        }

        /// <summary>
        /// Draws a sloped canopy between canopyX1 and canopyX2 on a wall. The glazed face goes to
        /// transparentEntities with a texture entry. With trim enabled, corner trim meshes, an
        /// outer trim face and a soffit are added directly to the model.
        /// </summary>
        private Matrix4D AddCanopy(Canopy canopy, Matrix4D transform, double canopyX1, double canopyX2)
        {
            // Line along the bottom of the trim.
            double slopeSq = canopy.Slope * canopy.Slope;
            // normalX = 1 / (1 + s²) and normalY = s / (1 + s²). Example: slope 0.2 gives about
            // 0.9615 and 0.1923.
            double slopeSqP1 = 1 + slopeSq;
            double normalX = 1 / slopeSqP1;
            double normalY = canopy.Slope / slopeSqP1;
            // The canopy's wall edge is raised by the trim width divided by normalX above
            // canopy.Height.
            double elevation = canopy.Height + building.RoofTrim.Width / normalX;
            // Vertical drop over the canopy depth. Example: width 2 and slope 0.2 give 0.4.
            double yDelta = canopy.Slope * canopy.Width;

            // Two wall-side corners at local Y 0, then two outer corners at Y -Width, lowered by
            // yDelta.
            Point3D end1 = new Point3D(canopyX1, 0, elevation);
            Point3D end2 = new Point3D(canopyX2, 0, elevation);
            Point3D end3 = new Point3D(canopyX2, -canopy.Width, elevation - yDelta);
            Point3D end4 = new Point3D(canopyX1, -canopy.Width, elevation - yDelta);
            // The face is in the roof colour, on no explicit layer, and is held back as a
            // transparent entity.
            Dxf3DFace canopyFace = new Dxf3DFace(transform.Transform(end1), transform.Transform(end2), transform.Transform(end3), transform.Transform(end4));
            canopyFace.Color = building.RoofColor.Color;
            // Added to the model later, when GenerateBuildingDrawing flushes transparentEntities.
            transparentEntities.Add(canopyFace);

            // Texture U runs along the wall and V along the canopy normal, each scaled by the roof
            // texture size. The offset is the untransformed origin.
            Texture canopyTexture = building.RoofColor.Texture;
            Vector3D inPlane = Vector3D.XAxis;
            Vector3D tu = transform.Transform(inPlane * canopyTexture.Size.X);
            Vector3D normal = new Vector3D(0, -normalX, -normalY);
            Vector3D tv = transform.Transform(normal * canopyTexture.Size.Y);
            drawing.EntityRenderInfoList.Add(new EntityRenderInfo(canopyFace, canopyTexture, tu, tv, Point3D.Zero));

            // The trim pieces are drawn only when TrimEnabled is set on the building.
            if (building.TrimEnabled)
            {
                // Line under the corner trim.
                Vector3D trimNormal = -new Vector3D(0, normalY, -normalX);
                // The trim is widened by RoofTrim.Elevation past each end of the canopy span.
                Vector3D trimInDir = new Vector3D(building.RoofTrim.Elevation, 0, 0);
                Vector3D trimOutDir = normal * building.RoofTrim.Elevation;
                Vector3D trimThicknessDirection = building.RoofTrim.Elevation * trimNormal;
                // The four trim corners: each canopy corner moved off the glazing by the trim
                // thickness, widened at the ends and pushed outward at the front edge.
                Point3D cornerTrim1 = end1 + trimThicknessDirection - trimInDir;
                Point3D cornerTrim2 = end2 + trimThicknessDirection + trimInDir;
                Point3D cornerTrim3 = end3 + trimThicknessDirection + trimInDir + trimOutDir;
                Point3D cornerTrim4 = end4 + trimThicknessDirection - trimInDir + trimOutDir;

                // Face down the middle of the corner trims, towards the building.
                Vector3D t1 = -Vector3D.ZAxis / normalX * building.RoofTrim.Width;
                // Inner edge points: the wall-side corners dropped by the trim width over normalX,
                // and the outer corners moved across the trim by Width + 2 * Elevation.
                Point3D f1 = cornerTrim1 + t1;
                Point3D f2 = cornerTrim2 + t1;
                // Moves the outer corners through the full trim thickness, opposite to trimNormal.
                Vector3D t2 = -trimNormal * (building.RoofTrim.Width + 2 * building.RoofTrim.Elevation);
                Point3D c3 = cornerTrim3 + t2;
                Point3D c4 = cornerTrim4 + t2;
                // The corner trim mesh has three faces: along each side of the canopy and along
                // its outer edge.
                DxfPolyfaceMesh cornerTrimFace = new DxfPolyfaceMesh(building.RoofTrim.Color.Color);
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim1)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim2)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim3)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim4)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(f1)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(f2)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(c3)));
                cornerTrimFace.Vertices.Add(new DxfVertex3D(transform.Transform(c4)));
                List<DxfVertex3D> vertices = cornerTrimFace.Vertices;
                // Faces: side at canopyX1, side at canopyX2, and front edge.
                cornerTrimFace.Faces.Add(new DxfMeshFace(cornerTrimFace.Color, vertices[0], vertices[3], vertices[7], vertices[4]));
                cornerTrimFace.Faces.Add(new DxfMeshFace(cornerTrimFace.Color, vertices[1], vertices[2], vertices[6], vertices[5]));
                cornerTrimFace.Faces.Add(new DxfMeshFace(cornerTrimFace.Color, vertices[2], vertices[3], vertices[7], vertices[6]));
                this.model.Entities.Add(cornerTrimFace);

                // Face outward, away from the building, from the edge of the corner trim up the edge of the glass.
                Vector3D t3 = inPlane * building.RoofTrim.Width;
                // Inset vectors of one trim width along the wall and along the canopy normal, used
                // for the outer face's inner outline.
                Vector3D t4 = normal * building.RoofTrim.Width;
                // The outer face's inner points are pulled in from the trim corners by the trim
                // width along the wall and, at the front, along the normal.
                Point3D e1 = cornerTrim1 + t3;
                Point3D e2 = cornerTrim2 - t3;
                Point3D h3 = cornerTrim3 - t3 - t4;
                Point3D h4 = cornerTrim4 + t3 - t4;
                // The outer trim face uses the same three-face layout as the corner trim mesh.
                DxfPolyfaceMesh glazeOutsideFace = new DxfPolyfaceMesh(building.RoofTrim.Color.Color);
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim1)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim2)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim3)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(cornerTrim4)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(e1)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(e2)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(h3)));
                glazeOutsideFace.Vertices.Add(new DxfVertex3D(transform.Transform(h4)));
                vertices = glazeOutsideFace.Vertices;
                glazeOutsideFace.Faces.Add(new DxfMeshFace(glazeOutsideFace.Color, vertices[0], vertices[3], vertices[7], vertices[4]));
                glazeOutsideFace.Faces.Add(new DxfMeshFace(glazeOutsideFace.Color, vertices[1], vertices[2], vertices[6], vertices[5]));
                glazeOutsideFace.Faces.Add(new DxfMeshFace(glazeOutsideFace.Color, vertices[2], vertices[3], vertices[7], vertices[6]));
                this.model.Entities.Add(glazeOutsideFace);

                // Soffit
                Dxf3DFace canopySoffit = new Dxf3DFace(
                    building.SoffitColor,
                    transform.Transform(f1),
                    transform.Transform(f2),
                    transform.Transform(c3),
                    transform.Transform(c4)
                    );
                // The soffit closes the underside between the inner trim points, in SoffitColor,
                // with no layer set.
                this.model.Entities.Add(canopySoffit);
            }

            // The transform is returned unchanged.
            return transform;
        }

        /// <summary>
        /// Builds one side wall bay: an optional parapet back panel behind the wall, then the bay's
        /// main sheeting with openings, wainscot and bracing. It returns the bay width so the
        /// caller can advance to the next bay. Inset bays produce nothing but still return their
        /// width.
        /// </summary>
        private double AddSideWallBayMesh(SceneDrawing drawing, double roofHeight, SideWall wall, int bayIndex, int leftInsets, int rightInsets, Matrix4D bayTransform, Matrix4D bayToBuildingCsTransform)
        {
            EndWall leftEndWall = (EndWall)wall.RelativeLeftWall;
            EndWall rightEndWall = (EndWall)wall.RelativeRightWall;
            // SideWallBays and Bays are indexed alike here, so bayIndex selects the same bay in
            // both.
            SideWallBay bay = wall.SideWallBays[bayIndex];

            // Width from the wall, returned in every case, including for inset bays.
            double bayWidth = wall.GetBayWidth(bay);
            // An inset bay is skipped entirely, including its girts and bracing.
            if (bay.IsInset)
            {
                return bayWidth;
            }

            double x1 = 0;
            double x2 = bayWidth;

            bool shouldBuildEndPillars = bayIndex == leftInsets;
            bool shouldBuildOtherEndPillars = bayIndex == wall.Bays.Count - 1 - rightInsets;

            if (shouldBuildEndPillars && leftEndWall.IsParapet)
                x1 += building.ParapetColumnThickess;
            if (shouldBuildOtherEndPillars && rightEndWall.IsParapet)
                x2 -= building.ParapetColumnThickess;

            // Add the back bit.
            if (bay.IsParapet)
            {
                // The parapet back panel is placed GirtWidth behind the front sheeting.
                Polygon2D backParapetBayContour = bay.GetParapetBackPanelContour();
                // The translation moves along local -Z, which is inward for the side wall
                // transforms built above.
                Matrix4D bayBackTransform = bayTransform * Transformation4D.Translation(0, 0, -building.GirtWidth);
                AddBayMesh(drawing, bayBackTransform, bay, backParapetBayContour);
            }

            // The bay's own contour with GetContour's flag true, from which openings are cut.
            Polygon2D contour = bay.GetContour(true);
            AddBayMeshAndOpenings(drawing, wall, bayIndex, bayTransform, bayToBuildingCsTransform, bay, bayWidth, contour, null, false);

            // The caller adds this to its running position along the wall.
            return bayWidth;
        }

        /// <summary>
        /// Meshes a plain bay panel unless the bay has no width, is open, or its boundary has fewer
        /// than three points.
        /// </summary>
        private void AddBayMesh(SceneDrawing drawing, Matrix4D bayTransform, Bay bay, Polygon2D bayBoundary)
        {
            // A zero or negative effective width means nothing to draw.
            if (bay.EffectiveWidth <= 0)
            {
                return;
            }

            // Open bays get no panel, and two points cannot enclose an area.
            if (!bay.IsOpen && bayBoundary.Count > 2)
            {
                AddBayMesh(drawing, bayTransform, bayBoundary);
            }
        }

        /// <summary>
        /// Triangulates a boundary into a wall surface mesh in BayColorEven. It also registers a
        /// texture entry using the wall colour's texture with axes along the bay's local X and Y.
        /// </summary>
        private void AddBayMesh(SceneDrawing drawing, Matrix4D bayTransform, Polygon2D bayBoundary)
        {
            // Always the even bay colour, unlike AddBayMeshAndOpenings, which alternates colours
            // by bay index.
            DxfPolyfaceMesh polyfaceMesh = AddPolyfaceMesh(building.BayColorEven, bayTransform, new Polygon2D[] { bayBoundary });
            if (polyfaceMesh == null)
            {
                // We couldn't create a mesh, maybe the region was degenerate.  There's nothing to render, continue...
                return;
            }
            // Only meshes that survive cleaning reach the model and the render info list.
            polyfaceMesh.Layer = drawing.LayerWallSurfaces;
            this.model.Entities.Add(polyfaceMesh);

            // Make an EntityRenderInfo for this so we can create a beautiful image of this using the Render method.
            Texture wallTexture = building.WallColor.Texture;
            // U runs along the bay's local X and V along its local Y, each scaled by the texture
            // size. The origin is the bay's local origin.
            Vector3D wallXTangent = bayTransform.Transform(Vector3D.XAxis * wallTexture.Size.X);
            Vector3D wallYTangent = bayTransform.Transform(Vector3D.YAxis * wallTexture.Size.Y);
            Point3D wallTextureOffset = bayTransform.Transform(Point3D.Zero);
            EntityRenderInfo renderInfo = new EntityRenderInfo(polyfaceMesh, wallTexture, wallXTangent, wallYTangent, wallTextureOffset);
            drawing.EntityRenderInfoList.Add(renderInfo);
        }

        /// <summary>
        /// Builds a bay's sheeting with its openings. It cuts doors and windows out of the
        /// boundary, meshes the rest in alternating bay colours, adds a wainscot panel with the
        /// same openings cut, and draws wall cross bracing. Open bays skip sheeting and wainscot
        /// but can still get bracing.
        /// </summary>
        private void AddBayMeshAndOpenings(SceneDrawing drawing, Wall wall, int bayIndex, Matrix4D bayTransform, Matrix4D bayToBuildingCsTransform, Bay bay, double bayWidth, Polygon2D bayBoundary, Polyline2D endWallFrameInnerContour, bool isFramedOpening)
        {
            // Bays without positive effective width are skipped entirely, including bracing.
            if (bay.EffectiveWidth <= 0)
            {
                return;
            }

            // Open bays get no surface, no wainscot and no door or window frames.
            if (!bay.IsOpen)
            {
                // Find all openings in the contour.
                List<Polygon2D> bayContour = new List<Polygon2D>();
                // The boundary list can be split into several pieces by the opening cutouts.
                bayContour.Add(bayBoundary);
                // With cutoutOnly false, the openings also get their panes, trims, headers and
                // columns here.
                AddOpenings(bay, ref bayContour, endWallFrameInnerContour, bayTransform, bayToBuildingCsTransform, false);

                // Add the main mesh surface of the wall.
                if (bayContour.Count > 0)
                {
                    // Add the face as a poly face mesh.
                    DxfPolyfaceMesh wallPolyfaceMesh = AddPolyfaceMesh(bayIndex % 2 == 0 ? building.BayColorEven : building.BayColorOdd, bayTransform, bayContour.ToArray());
                    // Even bay indices use BayColorEven and odd ones BayColorOdd. Example: bays 0,
                    // 1, 2 alternate even, odd, even.
                    if (wallPolyfaceMesh != null)
                    {
                        wallPolyfaceMesh.Layer = drawing.LayerWallSurfaces;
                        model.Entities.Add(wallPolyfaceMesh);

                        // Make an EntityRenderInfo for this so we can create a beautiful image of this using the Render method.
                        Texture wallTexture = building.WallColor.Texture;
                        Vector3D wallXTangent = bayTransform.Transform(Vector3D.XAxis * wallTexture.Size.X);
                        Vector3D wallYTangent = bayTransform.Transform(Vector3D.YAxis * wallTexture.Size.Y);
                        Point3D wallTextureOffset = bayTransform.Transform(Point3D.Zero);
                        EntityRenderInfo renderInfo = new EntityRenderInfo(wallPolyfaceMesh, wallTexture, wallXTangent, wallYTangent, wallTextureOffset);
                        drawing.EntityRenderInfoList.Add(renderInfo);
                    }
                }

                // The wainscot starts at the floor or the bay's elevation, whichever is higher.
                // Example: elevation -0.1 gives 0.
                double wainscotBottom = Math.Max(0, bay.Elevation);
                // No wainscot is drawn on wide opening bays or when WainscotHeight does not exceed
                // the bottom by more than 1e-5.
                if (!isFramedOpening && building.WainscotHeight > wainscotBottom + 1e-5)
                {
                    // A rectangle across the full bay width from the bottom up to WainscotHeight.
                    Polygon2D wainscotContour = new Polygon2D(new Point2D[]
                    {
                        new Point2D(bayWidth, wainscotBottom),
                        new Point2D(bayWidth, building.WainscotHeight),
                        new Point2D(0, building.WainscotHeight),
                        new Point2D(0, wainscotBottom)
                    });
                    List<Polygon2D> wainscotPanelContour = new List<Polygon2D>();
                    wainscotPanelContour.Add(wainscotContour);
                    // cutoutOnly true removes the openings from the wainscot without drawing their
                    // frames and panes a second time.
                    AddOpenings(bay, ref wainscotPanelContour, endWallFrameInnerContour, bayTransform, bayToBuildingCsTransform, true);

                    if (wainscotPanelContour.Count > 0)
                    {
                        Texture wainscotPanelTexture = building.WainscotPanelColor.Texture;
                        // The wainscot uses its own colour and texture and the wall surfaces
                        // layer.
                        DxfPolyfaceMesh wainscotPanelPolyfaceMesh = AddPolyfaceMesh(building.WainscotPanelColor.Color, bayTransform, wainscotPanelContour.ToArray());
                        if (wainscotPanelPolyfaceMesh != null)
                        {
                            wainscotPanelPolyfaceMesh.Layer = drawing.LayerWallSurfaces;
                            this.model.Entities.Add(wainscotPanelPolyfaceMesh);

                            EntityRenderInfo wainscotPanelRenderInfo = new EntityRenderInfo(
                                wainscotPanelPolyfaceMesh,
                                wainscotPanelTexture,
                                bayTransform.Transform(Vector3D.XAxis * wainscotPanelTexture.Size.X),
                                bayTransform.Transform(Vector3D.YAxis * wainscotPanelTexture.Size.Y),
                                bayTransform.Transform(Point3D.Zero)
                                );
                            drawing.EntityRenderInfoList.Add(wainscotPanelRenderInfo);
                        }
                    }
                }
            }

            // Bracing lines are placed CrossBracingSeparationDistance behind the wall plane,
            // between the bay's bracing bottom and top heights.
            if (bay.CrossBracingEnabled)
            {
                // First diagonal: bottom left to top right.
                DxfLine line1 = new DxfLine(
                    bayTransform.Transform(new Point3D(0, bay.CrossBracingBottom, -building.CrossBracingSeparationDistance)),
                    bayTransform.Transform(new Point3D(bayWidth, bay.CrossBracingTop, -building.CrossBracingSeparationDistance)),
                    building.CrossBracingColor);
                line1.Layer = drawing.LayerWindBracing;
                this.model.Entities.Add(line1);
                // Second diagonal: bottom right to top left.
                DxfLine line2 = new DxfLine(
                    bayTransform.Transform(new Point3D(bayWidth, bay.CrossBracingBottom, -building.CrossBracingSeparationDistance)),
                    bayTransform.Transform(new Point3D(0, bay.CrossBracingTop, -building.CrossBracingSeparationDistance)),
                    building.CrossBracingColor);
                line2.Layer = drawing.LayerWindBracing;
                this.model.Entities.Add(line2);
            }
        }

        /// <summary>
        /// Builds one end wall bay. A wide opening cuts a rectangle from the bay, draws a frame
        /// member across its top, and adds columns at the bay's column distances down to that
        /// frame. The sheeting, openings and any parapet back panel follow, and the bay width is
        /// returned.
        /// </summary>
        private double AddEndWallBayMesh(SceneDrawing drawing, EndWall wall, Polyline2D roofContour, int bayIndex, double absoluteBayLeftX, double xDirection, Matrix4D bayTransform, Matrix4D roofTransform, Matrix4D bayToBuildingCsTransform)
        {
            // EndWallBays and Bays share the index here.
            EndWallBay bay = wall.EndWallBays[bayIndex];
            double bayWidth = wall.GetBayWidth(bay);

            // This is the default opening top. Only the wide opening branch below uses and
            // replaces it.
            double framedOpeningTop = building.WainscotHeight > 0 ? building.WainscotHeight : bay.Elevation;

            bool isInset;
            // End wall frames are the first non-inset frame on the left and the first of the right
            // insets on the right. Example: 5 roof bays with 1 right inset give index 4.
            int frameLineIndex = wall.Side == Side.Left ? building.NrOfLeftInsetBays : building.RoofBays.Count - building.NrOfRightInsetBays;
            // The frame shape and inset flag for that frame line decide which frame contour is
            // used below.
            FrameShape primaryFrameShape = building.GetFrameType(frameLineIndex, out isInset);

            Polyline2D innerFrameContour, outerFrameContour;
            // The inner frame contour bounds wide opening columns and gives door and window
            // columns their roof heights.
            building.GetFrameContour(out innerFrameContour, out outerFrameContour, isInset);

            // The bay's contour with GetContour's flag true, before any wide opening is removed.
            Polygon2D bayContour = bay.GetContour(true);
            // Only bays with a wide opening get the rectangle cutout, top frame and columns.
            if (bay.WideOpening != null)
            {
                // For wide openings the opening top is the wedge top.
                framedOpeningTop = bay.WideOpening.WedgeTop;

                // Add the frame that exists at the top of the wide opening on the inside of the door.
                Polygon2D wideOpeningPoly = new Polygon2D(new Point2D[]
                {
                    new Point2D(bay.Width, 0),
                    new Point2D(bay.Width, framedOpeningTop),
                    new Point2D(0, framedOpeningTop),
                    new Point2D(0, 0)
                });
                // The full-width rectangle from the floor to the wedge top is subtracted from the
                // bay contour with a 1e-5 tolerance.
                List<Polygon2D> bayOutlines = Polygon2D.GetDifference(new Polygon2D[] { bayContour }, new Polygon2D[] { wideOpeningPoly }, 1e-5);
                if (bayOutlines.Count > 0)
                {
                    // Only the first remaining piece is kept. If nothing remains, the original
                    // contour is used.
                    bayContour = bayOutlines[0];
                }

                double framedOpeningRight = bay.Width;
                // A closed box across the bay width, from the wedge top up by one column width,
                // sitting behind the wall.
                DxfPolyfaceMesh wedgeTopFrame = new DxfPolyfaceMesh(building.PrimaryFramesColor.Color);
                wedgeTopFrame.Layer = drawing.LayerFrameLines;
                double framedOpeningFrameBottom = bay.WideOpening.WedgeTop;
                double framedOpeningFrameTop = bay.WideOpening.WedgeTop + primaryFrameShape.ColumnWidth;
                // Its depth runs from 0.01 behind the wall back to the frame's thickness.
                double backFrameLineZ = -0.01;
                double frontFrameLineZ = -primaryFrameShape.Thickness;
                wedgeTopFrame.Vertices.AddRange(new DxfVertex3D[]
                {
                    new DxfVertex3D(bayTransform.Transform(new Point3D(0, framedOpeningFrameBottom, backFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(0, framedOpeningFrameTop, backFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(0, framedOpeningFrameTop, frontFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(0, framedOpeningFrameBottom, frontFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(framedOpeningRight, framedOpeningFrameBottom, backFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(framedOpeningRight, framedOpeningFrameTop, backFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(framedOpeningRight, framedOpeningFrameTop, frontFrameLineZ ))),
                    new DxfVertex3D(bayTransform.Transform(new Point3D(framedOpeningRight, framedOpeningFrameBottom, frontFrameLineZ )))
                });
                List<DxfVertex3D> wf = wedgeTopFrame.Vertices;
                // Four faces close the box around its length: bottom, back, top and front. The two
                // ends are left open.
                wedgeTopFrame.Faces.Add(new DxfMeshFace(wedgeTopFrame.Color, wf[0], wf[4], wf[5], wf[1]));
                wedgeTopFrame.Faces.Add(new DxfMeshFace(wedgeTopFrame.Color, wf[1], wf[5], wf[6], wf[2]));
                wedgeTopFrame.Faces.Add(new DxfMeshFace(wedgeTopFrame.Color, wf[2], wf[6], wf[7], wf[3]));
                wedgeTopFrame.Faces.Add(new DxfMeshFace(wedgeTopFrame.Color, wf[3], wf[7], wf[4], wf[0]));
                model.Entities.Add(wedgeTopFrame);

                // Column positions start at the bay's absolute left X in building coordinates.
                double absoluteBayXUsedByColumn = absoluteBayLeftX;
                Matrix4D columnTransform = bayTransform;
                // The translation by -absoluteBayLeftX undoes the bay origin, so columns can be
                // placed at building X. It also moves them half the frame thickness plus 0.01
                // behind the wall.
                if (xDirection > 0)
                {
                    columnTransform = columnTransform * Transformation4D.Translation(-absoluteBayLeftX, 0, -primaryFrameShape.Thickness / 2 - 0.01);
                }
                else
                {
                    columnTransform = columnTransform * Transformation4D.RotateY(Math.PI) * Transformation4D.Translation(-absoluteBayLeftX, 0, primaryFrameShape.Thickness / 2 + 0.01);
                }
                // Each column distance moves along building X in the wall's direction. Example:
                // left wall from -6 with distances 2, 2 gives -4 and -2.
                foreach (double columnDistance in bay.ColumnDistances)
                {
                    absoluteBayXUsedByColumn += columnDistance * xDirection;
                    AddColumn(primaryFrameShape, innerFrameContour, absoluteBayXUsedByColumn, framedOpeningFrameTop, columnTransform);
                }
            }

            // A wide opening bay is flagged as a framed opening, which suppresses its wainscot.
            AddBayMeshAndOpenings(drawing, wall, bayIndex, bayTransform, bayToBuildingCsTransform, bay, bayWidth, bayContour, innerFrameContour, bay.WideOpening != null);

            // Add the back bit.
            if (bay.IsParapet)
            {
                // As for side walls, the parapet back panel sits GirtWidth behind the wall.
                Polygon2D backParapetBayContour = bay.GetParapetBackPanelContour();
                Matrix4D bayBackTransform = bayTransform * Transformation4D.Translation(0, 0, -building.GirtWidth);
                AddBayMesh(drawing, bayBackTransform, bay, backParapetBayContour);
            }

            return bayWidth;
        }

        /// <summary>
        /// Triangulates one or more 2D contours in the transform's local Z = 0 plane into a
        /// polyface mesh of the given colour. It returns null when no contours are given or all are
        /// cleaned away. The mesh is not added to the model, and its layer is left to the caller.
        /// </summary>
        private DxfPolyfaceMesh AddPolyfaceMesh(System.Drawing.Color color, Matrix4D transform, params Polygon2D[] polygonContours)
        {
            // An empty array yields null rather than an empty mesh.
            if (polygonContours.Length == 0)
            {
                return null;
            }

            // The same tolerance is used for cleaning and for triangulation, so cleaned contours
            // do not hold points closer than the triangulator accepts.
            const double triangulationPrecision = 1e-5;

            // First clean the polygon contours up a bit to avoid inputting issues to the triangulation.
            Polygon2D[] polygonContoursCleaned = CleanPolygonContours(polygonContours, triangulationPrecision);
            // Null here means every contour had fewer than three usable points.
            if (polygonContoursCleaned.Length == 0)
            {
                // Everything was cleaned away.
                return null;
            }

            List<Triangulator2D.Triangle> triangles = new List<Triangulator2D.Triangle>();
            List<Point2D> vertices = new List<Point2D>();
            // Triangulator2D fills the vertex list and the triangles that index into it.
            Triangulator2D.Triangulate(polygonContoursCleaned, triangles, vertices, triangulationPrecision);

            DxfPolyfaceMesh polyfaceMesh = new DxfPolyfaceMesh();
            polyfaceMesh.Color = color;
            foreach (Point2D p in vertices)
            {
                // Each 2D vertex is lifted to Z = 0 and transformed, so vertex indices match the
                // triangulator's list.
                polyfaceMesh.Vertices.Add(new DxfVertex3D(transform.Transform(new Point3D(p.X, p.Y, 0))));
            }
            List<DxfVertex3D> verticesCopy = polyfaceMesh.Vertices;

            // Each triangle becomes a three-corner mesh face.
            foreach (Triangulator2D.Triangle t in triangles)
            {
                // The Edge*Fixed flags are passed through with each corner.
                DxfMeshFace face = new DxfMeshFace(
                    new DxfMeshFace.Corner(verticesCopy[(int)t.I0], t.Edge0Fixed),
                    new DxfMeshFace.Corner(verticesCopy[(int)t.I1], t.Edge1Fixed),
                    new DxfMeshFace.Corner(verticesCopy[(int)t.I2], t.Edge2Fixed)
                    );
                face.Color = polyfaceMesh.Color;
                polyfaceMesh.Faces.Add(face);
            }
            return polyfaceMesh;
        }

        /// <summary>
        /// Returns copies of the contours with consecutive duplicate points removed, the repeated
        /// closing point removed, and collinear or zero-length vertices removed until none remain.
        /// Contours left with fewer than three points are dropped.
        /// </summary>
        private static Polygon2D[] CleanPolygonContours(Polygon2D[] contours, double precision)
        {
            List<Polygon2D> cleanedContours = new List<Polygon2D>(contours.Length);
            foreach (Polygon2D polygon2D in contours)
            {
                // Works on a copy, so the caller's polygons are not changed.
                Polygon2D polygon = new Polygon2D(polygon2D);

                // Remove repeated loop termination.
                for (int c = polygon.Count - 1; c >= 1; c--)
                {
                    // Walks backward, so RemoveAt does not shift the points still to be checked.
                    if (Point2D.AreApproxEqual(polygon[c], polygon[c - 1], precision))
                    {
                        polygon.RemoveAt(c);
                    }
                }
                // A last point equal to the first only repeats the closing point.
                if (polygon.Count >= 2 && Point2D.AreApproxEqual(polygon[polygon.Count - 1], polygon[0], precision))
                {
                    polygon.RemoveAt(polygon.Count - 1);
                }

                // Repeats until a full pass removes nothing, because removing one vertex can make
                // its neighbour collinear.
                bool foundRedundantVertex = true;
                while (foundRedundantVertex)
                {
                    foundRedundantVertex = false;
                    // Stops when only two points remain. The check below then discards the
                    // contour.
                    for (int c = polygon.Count - 1; c >= 0 && polygon.Count > 2; c--)
                    {
                        Point2D p0 = polygon[(c - 1 + polygon.Count) % polygon.Count];
                        Point2D p1 = polygon[c];
                        Point2D p2 = polygon[(c + 1) % polygon.Count];

                        Vector2D dp0 = p1 - p0;
                        Vector2D dp1 = p2 - p1;
                        // 2D cross product of the edges into and out of vertex c.
                        double crossProd = dp0.X * dp1.Y - dp0.Y * dp1.X;
                        double dp0dp1Len = dp0.GetLength() * dp1.GetLength();
                        // Removes the vertex if an adjoining edge is near zero length or the
                        // turn's sine is below precision. Example: (0,0), (1,0), (2,0), (2,2),
                        // (0,2) loses (1,0).
                        if (dp0dp1Len < precision || Math.Abs(crossProd) < precision * dp0dp1Len)
                        {
                            polygon.RemoveAt(c);
                            foundRedundantVertex = true;
                        }
                    }
                }

                // Only contours that still enclose area are kept.
                if (polygon.Count >= 3)
                {
                    cleanedContours.Add(polygon);
                }
            }
            return cleanedContours.ToArray();
        }

        /// <summary>
        /// Cuts every valid framed opening of the bay out of the boundary list and, unless
        /// cutoutOnly is set, draws each one's pane, trim, header and columns. Openings with a sill
        /// height of 0 are treated as doors and all others as windows.
        /// </summary>
        private void AddOpenings(Bay bay, ref List<Polygon2D> bayBoundary, Polyline2D endWallFrameInnerContour, Matrix4D transform, Matrix4D bayToBuildingCsTransform, bool cutoutOnly)
        {
            // A copy of the bay's openings. The loop below works on this copy.
            List<FramedOpening> bayOpenings = new List<FramedOpening>(bay.FramedOpenings);

            // Door frame members use the frame shape from GetFrameType(false). Its column width is
            // used for both header height and column width.
            FrameShape frameShape = building.GetFrameType(false);
            double frameThickness = frameShape.Thickness;
            double frameHeight = frameShape.ColumnWidth;
            double frameWidth = frameShape.ColumnWidth;

            // Openings are visited from last to first. The result is the same, as each cutout is
            // applied to the current boundary list.
            for (int i = bayOpenings.Count - 1; i >= 0; i--)
            {
                FramedOpening frameOpening = bayOpenings[i];
                // Openings with no width, no height above the floor, or a negative offset are
                // skipped.
                if (frameOpening.Width <= 0 || frameOpening.Top <= 0 || frameOpening.Offset < 0)
                {
                    continue;
                }
                // A sill height of exactly 0 makes the opening a door.
                if (frameOpening.SillHeight == 0)
                {
                    AddDoor(bay, ref bayBoundary, endWallFrameInnerContour, transform, bayToBuildingCsTransform, cutoutOnly, frameThickness, frameHeight, frameWidth, frameOpening);
                }
                else
                {
                    AddWindow(bay, ref bayBoundary, endWallFrameInnerContour, transform, bayToBuildingCsTransform, cutoutOnly, frameOpening);
                }
            }
        }

        /// <summary>
        /// Draws a door. It cuts a rectangle from the floor to the door top out of the boundary
        /// and, unless cutoutOnly is set, adds the door panel with its horizontal lines, the cover
        /// trim with any inset reveal, a C-header over the opening and C-columns beside it.
        /// </summary>
        private void AddDoor(Bay bay, ref List<Polygon2D> bayBoundary, Polyline2D endWallFrameInnerContour,
            Matrix4D transform, Matrix4D bayToBuildingCsTransform,
            bool cutoutOnly, double doorFrameThickness, double doorFrameHeight, double doorFrameWidth, FramedOpening door)
        {
            // The door top sets the cutout height, the header's position and the minimum column
            // height.
            double doorTop = door.Top;

            // The door panel sits InsetDistance behind the wall face, along local -Z.
            Matrix4D glazeDepthTransform = transform * Transformation4D.Translation(0, 0, -door.InsetDistance);

            // Calc the wall profile.
            double left = door.Offset;
            // The cutout corners are listed right bottom, right top, left top, left bottom.
            double right = left + door.Width;
            Point2D doorCutOutFe = new Point2D(right, 0);
            Point2D doorCutOutGe = new Point2D(right, doorTop);
            Point2D doorCutOutAe = new Point2D(left, doorTop);
            Point2D doorCutOutEe = new Point2D(left, 0);
            // The cutout starts at height 0, so it also removes any wall below the bay elevation
            // in that range.
            Polygon2D doorCutoutPoly = new Polygon2D(new Point2D[] { doorCutOutFe, doorCutOutGe, doorCutOutAe, doorCutOutEe });
            // The boundary list is replaced with the difference, which can hold more or fewer
            // pieces than before.
            bayBoundary = Polygon2D.GetDifference(bayBoundary, new Polygon2D[] { doorCutoutPoly }, 1e-5);

            // From here on, door geometry is drawn only for the main wall, not for the wainscot
            // pass.
            if (!cutoutOnly)
            {
                // The panel is inset 0.01 from the opening's sides and top.
                Point2D doorCutOutA3D = doorCutOutFe + new Vector2D(-0.01, 0);
                Point2D doorCutOutB3D = doorCutOutGe + new Vector2D(-0.01, -0.01);
                Point2D doorCutOutC3D = doorCutOutAe + new Vector2D(0.01, -0.01);
                Point2D doorCutOutD3D = doorCutOutEe + new Vector2D(0.01, 0);

                double trimWidth = door.Trim.Width;
                // The trim's outer outline is moved out by the trim width at the sides and top. It
                // is not moved at the bottom, where the door meets the floor.
                Point2D reA2D = doorCutOutFe + new Vector2D(trimWidth, 0);
                Point2D reB2D = doorCutOutGe + new Vector2D(trimWidth, trimWidth);
                Point2D reC2D = doorCutOutAe + new Vector2D(-trimWidth, trimWidth);
                Point2D reD2D = doorCutOutEe + new Vector2D(-trimWidth, 0);

                // Add the door panel if a door is present.
                if (door.DoorPresent)
                {
                    // The panel is drawn in the door's own colour with no layer set.
                    Dxf3DFace glazePane = new Dxf3DFace(
                        glazeDepthTransform.Transform(GetPoint3D(doorCutOutA3D)),
                        glazeDepthTransform.Transform(GetPoint3D(doorCutOutB3D)),
                        glazeDepthTransform.Transform(GetPoint3D(doorCutOutC3D)),
                        glazeDepthTransform.Transform(GetPoint3D(doorCutOutD3D))
                        );
                    glazePane.Color = door.Color;
                    this.model.Entities.Add(glazePane);

                    // Math.Round rounds halves to even. Example: Top 2.4 and spacing 0.3 give 7.5,
                    // which rounds to 8. Top 2.0 gives 6.17, which rounds to 6.
                    int lineCount = (int)Math.Round(door.Top / building.DoorHorizontalLineSpacing - 0.5);
                    for (int i = 0; i < lineCount; i++)
                    {
                        // Lines are centred in each spacing band. With spacing 0.3 they sit at
                        // 0.15, 0.45 and so on.
                        double y = (i + 0.5) * building.DoorHorizontalLineSpacing;
                        DxfLine line = new DxfLine(glazeDepthTransform.Transform(new Point3D(doorCutOutA3D.X, y, 0.01)), glazeDepthTransform.Transform(new Point3D(doorCutOutC3D.X, y, 0.01)));
                        line.Color = building.DoorHorizontalLineColor;
                        this.model.Entities.Add(line);
                    }
                }

                // The cover trim is raised 0.01 off the wall face.
                Matrix4D transformSlightlyOutFromWall = transform * Transformation4D.Translation(0, 0, 0.01);

                // Add the door frame.
                if (building.CoverTrim.Present && trimWidth != 0)
                {
                    // The cover trim frame around the door, drawn only when CoverTrim is present
                    // and the door's trim width is not 0.
                    DxfPolyfaceMesh doorFramePolyface = new DxfPolyfaceMesh();
                    doorFramePolyface.Layer = drawing.LayerFramedOpenings;
                    System.Drawing.Color color = building.CoverTrim.Color.Color;
                    doorFramePolyface.Color = color;
                    // Vertices 0 to 3 are the opening corners and 4 to 7 the trim's outer corners,
                    // both 0.01 in front of the wall.
                    doorFramePolyface.Vertices.AddRange(new DxfVertex3D[]
                    {
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(doorCutOutFe))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(doorCutOutGe))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(doorCutOutAe))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(doorCutOutEe))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(reA2D))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(reB2D))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(reC2D))),
                        new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(reD2D)))
                    });
                    // An inset door adds the panel corners at panel depth (vertices 8 to 11) for
                    // the reveal faces.
                    if (door.InsetDistance != 0)
                    {
                        doorFramePolyface.Vertices.AddRange(new DxfVertex3D[]
                        {
                            new DxfVertex3D(glazeDepthTransform.Transform(GetPoint3D(doorCutOutA3D))),
                            new DxfVertex3D(glazeDepthTransform.Transform(GetPoint3D(doorCutOutB3D))),
                            new DxfVertex3D(glazeDepthTransform.Transform(GetPoint3D(doorCutOutC3D))),
                            new DxfVertex3D(glazeDepthTransform.Transform(GetPoint3D(doorCutOutD3D)))
                        });
                    }
                    List<DxfVertex3D> v = doorFramePolyface.Vertices;
                    // Three trim faces: right side, top and left side. The bottom is open at the
                    // floor.
                    doorFramePolyface.Faces.Add(new DxfMeshFace(color, v[0], v[1], v[5], v[4]));
                    doorFramePolyface.Faces.Add(new DxfMeshFace(color, v[1], v[2], v[6], v[5]));
                    doorFramePolyface.Faces.Add(new DxfMeshFace(color, v[2], v[3], v[7], v[6]));
                    if (door.InsetDistance != 0)
                    {
                        // Reveal faces join the panel edges back to the opening edges: right, top
                        // and left.
                        doorFramePolyface.Faces.Add(new DxfMeshFace(color, v[8], v[9], v[1], v[0]));
                        doorFramePolyface.Faces.Add(new DxfMeshFace(color, v[9], v[10], v[2], v[1]));
                        doorFramePolyface.Faces.Add(new DxfMeshFace(color, v[10], v[11], v[3], v[2]));
                    }
                    this.model.Entities.Add(doorFramePolyface);
                }

                // RotateX(-PI / 2) turns the header so its local Z rises up the wall and its local
                // Y goes behind it, starting at the door's top left.
                Matrix4D ceeHeaderTransform = transform * Transformation4D.Translation(door.Offset, door.Top, 0) * Transformation4D.RotateX(-Math.PI / 2);
                // Header length is the door width, its depth the frame thickness, and its height
                // the frame column width.
                AddCeeHeader(building.SecondaryFramesColor.Color, ceeHeaderTransform, door.Width, doorFrameThickness, doorFrameHeight);

                // The left column spans from one frame width left of the opening to the opening's
                // left edge. The right column spans from the right edge to one frame width beyond
                // it.
                double columnLeftX = left - doorFrameWidth;
                double columnRightX = left;
                double framedOpeningFrameColumnTopLeft = doorTop;
                double columnFrameWidthRightX = right;
                double columnRightX2 = right + doorFrameWidth;
                double framedOpeningFrameColumnTopRight = doorTop;
                bool girtAboveOpeningFound = false;
                // With FrameColumnUntilGirt, the columns end at the first girt above the door top.
                if (door.FrameColumnUntilGirt)
                {
                    // If no girt is above the opening, columnTop ends as the last girt location, or 0 if
                    // there are none. The fallbacks below then replace it.
                    double columnTop = 0;
                    // Girt locations are scanned in list order until one above the door top is
                    // found.
                    foreach (double girtHeight in bay.Wall.GirtLocations)
                    {
                        columnTop = girtHeight;
                        if (girtHeight > doorTop)
                        {
                            girtAboveOpeningFound = true;
                            break;
                        }
                    }
                    framedOpeningFrameColumnTopLeft = columnTop;
                    framedOpeningFrameColumnTopRight = columnTop;
                }
                // Without a girt above the door, the column top comes from the eave height, the
                // parapet height, or the end wall's roof line.
                if (!girtAboveOpeningFound)
                {
                    // A side wall bay (no end wall frame contour) takes its wall's effective eave
                    // height.
                    if (endWallFrameInnerContour == null && bay is SideWallBay)
                    {
                        // This is a door (framed opening that isn't elevated off the ground) on a side wall bay.
                        framedOpeningFrameColumnTopLeft = ((SideWall)bay.Wall).EffectiveEaveHeight;
                        framedOpeningFrameColumnTopRight = framedOpeningFrameColumnTopLeft;
                    }
                    else if (bay.IsParapet)
                    {
                        // This is a door on a parapet bay.
                        framedOpeningFrameColumnTopLeft = bay.ParapetHeight;
                        framedOpeningFrameColumnTopRight = framedOpeningFrameColumnTopLeft;
                    }
                    else
                    {
                        // This is a door on an end wall.
                        double columnIntersectionRight = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnRightX, 0, 0)).X,
                            endWallFrameInnerContour);

                        double columnIntersectionLeft = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnLeftX, 0, 0)).X,
                            endWallFrameInnerContour);

                        // Each column uses the lower of the two roof heights at its edges. The
                        // edges are mapped through bayToBuildingCsTransform to the frame contour's
                        // X.
                        framedOpeningFrameColumnTopLeft = Math.Min(columnIntersectionLeft, columnIntersectionRight);

                        double columnIntersectionRight2 = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnRightX2, 0, 0)).X,
                            endWallFrameInnerContour);

                        double columnIntersectionLeft2 = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnFrameWidthRightX, 0, 0)).X,
                            endWallFrameInnerContour);

                        // The right column is measured at the opening's right edge and one frame
                        // width beyond it.
                        framedOpeningFrameColumnTopRight = Math.Min(columnIntersectionLeft2, columnIntersectionRight2);
                    }
                }

                // Make sure the columns reach at least the top of the header above the opening.
                double headerTop = door.Top + doorFrameHeight;
                // Example: door top 2.1 and column width 0.2 lift any lower column top to 2.3.
                if (framedOpeningFrameColumnTopLeft < headerTop)
                {
                    framedOpeningFrameColumnTopLeft = headerTop;
                }
                if (framedOpeningFrameColumnTopRight < headerTop)
                {
                    framedOpeningFrameColumnTopRight = headerTop;
                }

                // A door flush with the bay's left edge gets no left column, and one flush with
                // its right edge gets no right column.
                Matrix4D ceeLeftColumnTransform;
                // Comparer.AreApproxEqual treats tiny offsets as 0.
                if (!Comparer.AreApproxEqual(door.Offset, 0))
                {
                    // Add the left column.
                    ceeLeftColumnTransform = transform * Transformation4D.Translation(columnRightX, 0, 0) * Transformation4D.RotateX(-Math.PI / 2);
                    // Negative width makes the column extend left from the opening edge. It rises
                    // to the left column top.
                    AddCeeColumn(building.SecondaryFramesColor.Color, ceeLeftColumnTransform, -doorFrameWidth, doorFrameThickness, framedOpeningFrameColumnTopLeft);
                }

                Matrix4D ceeRightColumnTransform;
                // The right column is skipped when the door's right edge meets the bay's effective
                // width.
                if (!Comparer.AreApproxEqual(door.Right, bay.EffectiveWidth))
                {
                    // Add the right column.
                    ceeRightColumnTransform = transform * Transformation4D.Translation(columnFrameWidthRightX, 0, 0) * Transformation4D.RotateX(-Math.PI / 2);
                    // Positive width makes the column extend right from the opening's right edge.
                    AddCeeColumn(building.SecondaryFramesColor.Color, ceeRightColumnTransform, doorFrameWidth, doorFrameThickness, framedOpeningFrameColumnTopRight);
                }
            }
        }

        /// <summary>
        /// Draws a window (an opening with a sill above the floor). It cuts the sill-to-top
        /// rectangle from the boundary and, unless cutoutOnly is set, adds a transparent pane, a
        /// cover trim, C-headers above and below, and C-columns either side.
        /// </summary>
        private void AddWindow(Bay bay, ref List<Polygon2D> bayPolylines,
            Polyline2D endWallFrameInnerContour,
            Matrix4D transform, Matrix4D bayToBuildingCsTransform, bool cutoutOnly, FramedOpening window)
        {
            // A window that is not at floor level: cut an opening in the wall and place a transparent pane there.

            // Remove the outside of the window region from the wall.
            Point2D A3D = new Point2D(window.Offset, window.SillHeight);
            // Corners are listed anticlockwise from the bottom left: sill left, sill right, top
            // right, top left.
            Point2D B3D = new Point2D(window.Offset + window.Width, window.SillHeight);
            Point2D C3D = new Point2D(window.Offset + window.Width, window.Top);
            Point2D D3D = new Point2D(window.Offset, window.Top);
            // The window rectangle is subtracted with the same 1e-5 tolerance as doors.
            Polygon2D windowCutoutPoly = new Polygon2D(new Point2D[] { A3D, B3D, C3D, D3D });
            // The boundary list is replaced by the difference.
            bayPolylines = Polygon2D.GetDifference(bayPolylines, new Polygon2D[] { windowCutoutPoly }, 1e-5);

            // The pane, trim and frame members are skipped for the wainscot pass.
            if (!cutoutOnly)
            {
                // Add the outside border of the window surface which is on the same plane as the wall, it's just around the window opening.
                Trim trim = building.CoverTrim;
                // The pane is widened by the cover trim width on every side, so it extends under
                // the trim.
                Point2D A32D = A3D + new Vector2D(-trim.Width, -trim.Width);
                Point2D B32D = B3D + new Vector2D(trim.Width, -trim.Width);
                Point2D C32D = C3D + new Vector2D(trim.Width, trim.Width);
                Point2D D32D = D3D + new Vector2D(-trim.Width, trim.Width);
                // The pane lies in the wall plane, not inset like a door panel.
                Dxf3DFace windowPane = new Dxf3DFace(transform.Transform(GetPoint3D(A32D)), transform.Transform(GetPoint3D(B32D)), transform.Transform(GetPoint3D(C32D)), transform.Transform(GetPoint3D(D32D)));
                windowPane.Color = building.WindowColor;
                // The pane is kept back and added after the opaque geometry.
                transparentEntities.Add(windowPane);

                // Add the rectangular frame around that outside border.
                if (building.CoverTrim.Present && trim.Width != 0)
                {
                    // A four-sided trim around the window, raised 0.01 off the wall, drawn only
                    // when CoverTrim is present with a nonzero width.
                    DxfPolyfaceMesh polyfaceMesh = new DxfPolyfaceMesh();
                    polyfaceMesh.Layer = drawing.LayerFramedOpenings;
                    System.Drawing.Color color = building.CoverTrim.Color.Color;
                    polyfaceMesh.Color = color;
                    // Vertices 0 to 3 are the window corners and 4 to 7 the trim's outer corners
                    // at the same 0.01 offset.
                    Matrix4D transformSlightlyOutFromWall = transform * Transformation4D.Translation(0, 0, 0.01);
                    polyfaceMesh.Vertices.AddRange(new DxfVertex3D[]
                        {
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(A3D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(B3D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(C3D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(D3D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(A32D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(B32D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(C32D))),
                            new DxfVertex3D(transformSlightlyOutFromWall.Transform(GetPoint3D(D32D)))
                        });
                    List<DxfVertex3D> v = polyfaceMesh.Vertices;
                    // Faces: bottom, right, top and left. Unlike the door trim, the window trim is
                    // closed on all four sides.
                    polyfaceMesh.Faces.Add(new DxfMeshFace(color, v[0], v[1], v[5], v[4]));
                    polyfaceMesh.Faces.Add(new DxfMeshFace(color, v[1], v[2], v[6], v[5]));
                    polyfaceMesh.Faces.Add(new DxfMeshFace(color, v[2], v[3], v[7], v[6]));
                    polyfaceMesh.Faces.Add(new DxfMeshFace(color, v[3], v[0], v[4], v[7]));
                    this.model.Entities.Add(polyfaceMesh);
                }

                // Add the frame around the window: headers along the window's top and bottom and a column on either side.
                bool lineColumnUntilGirt = true;

                // Window frame members use the frame shape from GetFrameType(false), like doors.
                FrameShape windColumnFrame = building.GetFrameType(false);
                double frameColumnThickness = windColumnFrame.Thickness;
                double frameColumnHeight = windColumnFrame.ColumnWidth;
                double frameColumnWidth = windColumnFrame.ColumnWidth;

                double left = window.Offset;
                double right = left + window.Width;
                double top = window.Top;
                // The top header starts at the window's top left and rises up the wall.
                Matrix4D transformFromLowerLeft = transform * Transformation4D.Translation(window.Offset, top, 0) * Transformation4D.RotateX(-Math.PI / 2);
                AddCeeHeader(building.SecondaryFramesColor.Color, transformFromLowerLeft, window.Width, frameColumnThickness, frameColumnHeight);
                // Scaling(1, -1, 1) flips the rotated height axis, so the sill header hangs down
                // from the sill instead of rising.
                Matrix4D transformFromLowerRight = transform * Transformation4D.Translation(window.Offset, window.SillHeight, 0) * Transformation4D.Scaling(1, -1, 1) * Transformation4D.RotateX(-Math.PI / 2);
                AddCeeHeader(building.SecondaryFramesColor.Color, transformFromLowerRight, window.Width, frameColumnThickness, frameColumnHeight);

                // Column edges are the same as for doors: one frame width left of the opening and
                // one frame width right of it.
                double columnLeftX = left - frameColumnWidth;
                double columnRightX = left;
                double columnLeftOpeningTop = top;
                double columnRightOpeningBottom = right;
                double columnRightX2 = right + frameColumnWidth;
                double columnRightOpeningTop = top;
                bool girtAboveOpeningFound = false;
                // With FrameColumnUntilGirt, columns stop at the first girt above the window top.
                if (window.FrameColumnUntilGirt)
                {
                    double columnTop = 0;
                    foreach (double girtHeight in bay.Wall.GirtLocations)
                    {
                        columnTop = girtHeight;
                        if (girtHeight > top)
                        {
                            girtAboveOpeningFound = true;
                            break;
                        }
                    }
                    columnLeftOpeningTop = columnTop;
                    columnRightOpeningTop = columnTop;
                }
                // Fallbacks as for doors, except that a side wall window uses EaveHeight.
                if (!girtAboveOpeningFound)
                {
                    // A side wall window uses its wall's EaveHeight when no girt above was found.
                    if (endWallFrameInnerContour == null && bay is SideWallBay)
                    {
                        // This is a window (an elevated framed opening) on a side wall bay.
                        columnLeftOpeningTop = ((SideWall)bay.Wall).EaveHeight;
                        // Both columns get the same top on a side wall.
                        columnRightOpeningTop = columnLeftOpeningTop;
                    }
                    else if (bay.IsParapet)
                    {
                        // This is a window on a parapet bay.
                        columnLeftOpeningTop = bay.ParapetHeight;
                        columnRightOpeningTop = columnLeftOpeningTop;
                    }
                    else
                    {
                        // This is a window on an end wall.
                        double columnIntersectionRight = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnRightX, 0, 0)).X,
                            endWallFrameInnerContour);

                        double columnIntersectionLeft = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnLeftX, 0, 0)).X,
                            endWallFrameInnerContour);

                        // On an end wall the left column uses the lower of the roof heights at its
                        // two edges.
                        columnLeftOpeningTop = Math.Min(columnIntersectionLeft, columnIntersectionRight);

                        double columnIntersectionRight2 = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnRightX2, 0, 0)).X,
                            endWallFrameInnerContour);

                        double columnIntersectionLeft2 = Building.GetIntersectionHeight(
                            bayToBuildingCsTransform.Transform(new Point3D(columnRightOpeningBottom, 0, 0)).X,
                            endWallFrameInnerContour);

                        // The right column likewise uses the lower roof height across its edges.
                        columnRightOpeningTop = Math.Min(columnIntersectionLeft2, columnIntersectionRight2);
                    }
                }

                // Make sure the columns reach at least the top of the header above the opening.
                double headerTop = window.Top + frameColumnHeight;
                // Columns always reach at least the top of the header above the window.
                if (columnLeftOpeningTop < headerTop)
                {
                    columnLeftOpeningTop = headerTop;
                }
                if (columnRightOpeningTop < headerTop)
                {
                    columnRightOpeningTop = headerTop;
                }

                // A window flush with the bay's left edge gets no left column.
                if (!Comparer.AreApproxEqual(window.Offset, 0))
                {
                    // Add the left column.
                    Matrix4D columnLeftTransform = transform * Transformation4D.Translation(columnRightX, 0, 0) * Transformation4D.RotateX(-Math.PI / 2);
                    // The left column extends left from the window edge, from the floor to its
                    // computed top.
                    AddCeeColumn(building.SecondaryFramesColor.Color, columnLeftTransform, -frameColumnWidth, frameColumnThickness, columnLeftOpeningTop);
                }
                // A window flush with the bay's right edge gets no right column.
                if (!Comparer.AreApproxEqual(window.Right, bay.EffectiveWidth))
                {
                    // Add the right column.
                    Matrix4D columnRightTransform = transform * Transformation4D.Translation(columnRightOpeningBottom, 0, 0) * Transformation4D.RotateX(-Math.PI / 2);
                    // The right column extends right from the window's right edge.
                    AddCeeColumn(building.SecondaryFramesColor.Color, columnRightTransform, frameColumnWidth, frameColumnThickness, columnRightOpeningTop);
                }
            }
        }

        /// <summary>
        /// Lifts a 2D contour point into the local plane Z = 0, ready for a transform.
        /// </summary>
        private Point3D GetPoint3D(Point2D p)
        {
            return new Point3D(p.X, p.Y, 0);
        }
    }
}
