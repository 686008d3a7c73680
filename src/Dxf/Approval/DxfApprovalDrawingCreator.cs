/*
 * Builds the pages of an approval drawing set inside a DXF model read from a template: a cover,
 * elevations of the end and side walls, and a floor plan, each written into one layout. The base
 * constructor does the per-layout setup: it finds the viewport with id 2, picks metric or imperial
 * scaling, sets up the dimension style and a dotted line type, fills the text replacer with
 * title-block fields, and takes the legend marker out of the layout. Each nested page class then
 * replaces template texts, draws wall geometry in model space through the meter-to-drawing
 * transform, fits the viewport around that geometry, and adds dimensions, labels and the legend in
 * paper space through the viewport transform. The fit must come before the paper-space work,
 * because those positions and the dimension scale factor depend on the view that the fit sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Properties;
using ALTENOR.Validation;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ALTENOR.Drawing;

namespace ALTENOR.Dxf.Approval
{
	/// <summary>
	/// Shared state and helpers for every page kind: wall-face hatching with openings cut out, the
	/// uncovered parts of columns and frames, canopies, chains of opening dimensions, bay elevation
	/// dimensions, the legend table, template text lookup, and point transforms from meters to
	/// drawing units. An instance is tied to one layout, because the constructor takes the
	/// viewport, the legend marker and the number of rows per legend column from that layout.
	/// </summary>
	public class DxfApprovalDrawingCreator
	{
		/// <summary>
		/// Cover page: no geometry is drawn, and the viewport is left as the template has it.
		/// </summary>
		public class Cover : DxfApprovalDrawingCreator
		{
			public Cover(DxfLayout layout, Job job, Building building, int pageNr, int nrOfPages, Dictionary<string, string> replacementStrings, params object[] infoProviders)
				: base (layout, job, building, pageNr, nrOfPages, replacementStrings, infoProviders)
			{
			}

			public void DrawCover()
			{
				// The size, sheet number and info-provider fields were registered in the
				// constructor, so replacing texts is all this page needs.
				ReplaceTexts();
			}
		}

		/// <summary>
		/// Elevation of the left or right end wall, built from the roof contour the building
		/// reports. The right wall uses the same steps with X mirrored.
		/// </summary>
		public class EndWall : DxfApprovalDrawingCreator
		{
			/// <summary>
			/// When set, ResizeViewport keeps two extra text lines at the top, and one dimension
			/// per end-wall bay is added one line above the common height. The roof segment
			/// dimensions also move from one to three line heights up, so the two rows do not
			/// overlap.
			/// </summary>
			private bool showBayDimensions = false;
			/// <summary>
			/// Passed on as drawInteriorColumnsIfWallOpen to DrawVisiblePartOfColumns, where it
			/// adds the interior columns of a wall whose sheeting is not shown.
			/// </summary>
			private bool showColumnsOnOpenWall = false;

			public EndWall(DxfLayout layout, Job job, Building building, int pageNr, int nrOfPages, Dictionary<string, string> replacementStrings, params object[] infoProviders)
				: base (layout, job, building, pageNr, nrOfPages, replacementStrings, infoProviders)
			{
				// With this off, AddOpeningDimensions starts its cut list from 0 and the wall
				// width alone. The chain then breaks at opening edges but not at end-wall bay
				// boundaries.
				ShowBayLinesInOpeningDimensions = false;
			}

			public bool ShowBayDimensions
			{
				get
				{
					return showBayDimensions;
				}
				set
				{
					showBayDimensions = value;
				}
			}

			public bool ShowColumnsOnOpenWall
			{
				get
				{
					return showColumnsOnOpenWall;
				}
				set
				{
					showColumnsOnOpenWall = value;
				}
			}

			/// <summary>
			/// The steps run in a fixed order. The description field is registered before
			/// ReplaceTexts writes it, and the face and roof are drawn in model space. The viewport
			/// is then fitted to what was drawn, and the dimensions come last because they are
			/// placed through the fitted viewport transform.
			/// </summary>
			public void DrawLeftWall()
			{
				SetField(DescriptionMarker, ALTENOR.Properties.Resources.LeftWallDescription);
				ReplaceTexts();
				// The translation moves every contour by half the building width in X. The unit
				// scaling keeps the left wall unmirrored, unlike the -1 used for the right wall.
				Matrix4D m = Transformation4D.Translation(0.5 * building.Width, 0, 0)
					*  Transformation4D.Scaling(1, 1, 1);
				// Four versions of the roof contour: with and without eave extensions, each at
				// offset 0 and at the roof trim width. The outer and inner contours with
				// extensions form the roof band, and the inner one without extensions bounds the
				// wall sheeting from above. The two at offset 0 feed the dimensions and the slope
				// mark.
				Polyline2D roofContourWithExtensions = GeoUtil.TransformRoofContour(building.GetRoofContour(true, 0), m);
				Polyline2D roofContourWithoutExtensions = GeoUtil.TransformRoofContour(building.GetRoofContour(false, 0), m);
				Polyline2D roofContourInner = GeoUtil.TransformRoofContour(building.GetRoofContour(true, building.RoofTrim.Width), m);
				Polyline2D roofContourInnerBottom = GeoUtil.TransformRoofContour(building.GetRoofContour(false, building.RoofTrim.Width), m);

				ALTENOR.Data.EndWall wall = building.LeftWall;
				DrawWallFace(wall, roofContourInnerBottom);
				// A parapet wall gets its roof band drawn with the dotted line type.
				DrawRoof(roofContourWithExtensions, roofContourInner, wall.IsParapet);
				// ResizeViewport measures the model bounds, so it has to run after all model-space
				// drawing. The dimensions added next go to the layout, so they do not enlarge
				// those bounds.
				ResizeViewport();
				// For the left wall, the back wall's largest eave extension is placed on the left
				// of the view and the front wall's on the right. DrawRightWall passes them the
				// other way round to match its mirrored view.
				DrawDimensions(Building.LeftWall,
					Building.BackWall.GetMaxEaveExtension(),
					Building.FrontWall.GetMaxEaveExtension(),
					roofContourWithExtensions,
					roofContourWithoutExtensions);
			}

			public void DrawRightWall()
			{
				SetField(DescriptionMarker, ALTENOR.Properties.Resources.RightWallDescription);
				ReplaceTexts();
				// Scaling X by -1 mirrors every contour. Together with the half-width shift, this
				// gives the right wall its own view of the same roof.
				Matrix4D m = Transformation4D.Translation(0.5 * building.Width, 0, 0)
					* Transformation4D.Scaling(-1, 1, 1);
				Polyline2D roofContourWithExtensions = GeoUtil.TransformRoofContour(building.GetRoofContour(true, 0), m);
				Polyline2D roofContourWithoutExtensions = GeoUtil.TransformRoofContour(building.GetRoofContour(false, 0), m);
				Polyline2D roofContourInner = GeoUtil.TransformRoofContour(building.GetRoofContour(true, building.RoofTrim.Width), m);
				Polyline2D roofContourInnerBottom = GeoUtil.TransformRoofContour(building.GetRoofContour(false, building.RoofTrim.Width), m);

				ALTENOR.Data.EndWall wall = building.RightWall;
				DrawWallFace(wall, roofContourInnerBottom);
                DrawRoof(roofContourWithExtensions, roofContourInner, wall.IsParapet);
				ResizeViewport();
				DrawDimensions(building.RightWall,
					building.FrontWall.GetMaxEaveExtension(),
					building.BackWall.GetMaxEaveExtension(),
					roofContourWithExtensions,
					roofContourWithoutExtensions);
			}

			/// <summary>
			/// Margins around the drawn model, in paper units. Left and right get 1.8 estimated
			/// text widths each, and the bottom gets six line heights for the dimension rows below
			/// the ground. The top margin grows with the rows per legend column plus three lines,
			/// and two more lines with bay dimensions. For example, with 5 rows per column and bay
			/// dimensions on, the top margin is 10 line heights.
			/// </summary>
			private void ResizeViewport()
			{
				ResizeViewport(1.8 * textWidthEstimate,
					1.8 * textWidthEstimate,
					textLineHeight * (2 + legendNoOfLinesPerColumn + 1 + (showBayDimensions ? 2 : 0)),
					textLineHeight * 6);
			}

			/// <summary>
			/// Builds one closed polyline from the outer contour followed by the inner contour
			/// reversed. The last inner point then leads back to the first outer point, so the two
			/// edges close into a band as thick as the roof trim. Without the reversal, the closing
			/// edges would cross the band.
			/// </summary>
			private void DrawRoof(Polyline2D outerRoofContour, Polyline2D innerRoofContour, bool dotted)
			{
                DxfLwPolyline roofOutline = new DxfLwPolyline();
                roofOutline.Closed = true;
                roofOutline.Vertices.AddRange(TransformToAcad(outerRoofContour));
                roofOutline.Vertices.AddRange(TransformToAcad(innerRoofContour.GetReverse()));
                if (dotted)
                {
                    roofOutline.LineType = lineTypeDotted;
                }

				model.Entities.Add(roofOutline);
			}

			/// <summary>
			/// Sheeting is drawn only when the building shows it for this wall. A parapet wall uses
			/// its own contour and roof edges; otherwise the face is the roof's inner contour
			/// closed down to the wainscot top across 0 to width. Unsheeted regions are removed,
			/// openings are cut out, and the result is hatched in the wall colour, with the
			/// wainscot band below hatched in its own colour. Wide-opening lines, columns and
			/// canopies are drawn whether or not the sheeting is shown.
			/// </summary>
			private void DrawWallFace(ALTENOR.Data.EndWall wall, Polyline2D roofContourWithoutExtensions)
			{
				if (building.ShowWallSheeting(wall))
				{
				    double wainscotHeight = building.WainscotHeight;

					Polyline2D wallFacePolyline;
					double left, right;
					if (wall.IsParapet)
                    {
						Polygon2D wallContour = wall.GetWallContour();

						left = wall.RoofLeft;
						right = wall.RoofRight;

						wallFacePolyline = new Polyline2D(wallContour);
					}
					else
					{
						left = 0;
						right = building.Width;

						wallFacePolyline = new Polyline2D(roofContourWithoutExtensions);
						// Adding (0, wainscot) in front and (width, wainscot) at the end closes
						// the roof contour down to the wainscot top; reversing then flips its
						// direction. With no wainscot, both points lie on the ground, so the face
						// reaches down to 0.
						wallFacePolyline.Insert(0, new Point2D(left, wainscotHeight));
						wallFacePolyline.Add(new Point2D(right, wainscotHeight));
						wallFacePolyline = wallFacePolyline.GetReverse();
					}

					List<Polygon2D> wallFacePolygons = new List<Polygon2D>();
					Polygon2D wallFacePolygon = new Polygon2D(wallFacePolyline);
					wallFacePolygons.Add(wallFacePolygon);

					// Unsheeted regions are subtracted before openings are cut, and the same list
					// later trims the wainscot band.
					List<Polygon2D> unsheetedWallContours = wall.GetUnsheetedWallContours();
					wallFacePolygons = Polygon2D.GetDifference(wallFacePolygons, unsheetedWallContours);

					List<Polygon2D> wallFacePolygonCutout = CutoutOpeningsFromWallFace(wall, 0, wallFacePolygons);

					DrawWallFacePolygon(wallFacePolygonCutout, true, building.WallColor.Color);

					// The wainscot spans the same left to right range as the face: the wall's roof
					// edges for a parapet wall, 0 to width otherwise. It goes through the same
					// subtraction and cutting as the face.
					if (building.WainscotHeight > 0)
					{
						List<Polygon2D> wainscotPolygons = new List<Polygon2D>();
						wainscotPolygons.Add(new Polygon2D(new Point2D(left, 0), new Point2D(right, 0), new Point2D(right, building.WainscotHeight), new Point2D(left, building.WainscotHeight)));
						wainscotPolygons = Polygon2D.GetDifference(wainscotPolygons, unsheetedWallContours);

						wainscotPolygons = CutoutOpeningsFromWallFace(wall, 0, wainscotPolygons);

						DrawWallFacePolygon(wainscotPolygons, true, building.WainscotPanelColor.Color);
					}
				}

				// Draw open wide opening lines.
				double left2 = 0;
				// Bays are laid out left to right from 0 by their Width. A bay with a wide opening
				// gets a dotted line across its whole width at the clear-opening height.
				foreach (EndWallBay endWallBay in wall.EndWallBays)
				{
					if (endWallBay.WideOpening != null)
					{
						WideOpening wideOpening = endWallBay.WideOpening;
						DxfLine openingClearOpeningLine = new DxfLine(
							System.Drawing.Color.Black,
							TransformToAcad(new Point2D(left2, wideOpening.ClearOpeningHeight)),
							TransformToAcad(new Point2D(left2 + endWallBay.Width, wideOpening.ClearOpeningHeight)));
						openingClearOpeningLine.LineType = LineTypeDotted;
						model.Entities.Add(openingClearOpeningLine);

						// A bi-fold opening gets a second dotted line at half the clear height,
						// for example at 2 m for a 4 m clear opening.
						if (wideOpening.WideOpeningType == ALTENOR.Data.WideOpeningType.BiFold)
						{
							double openingYCenter = 0.5 * wideOpening.ClearOpeningHeight;
							DxfLine openingCenterLine = new DxfLine(
								System.Drawing.Color.Black,
								TransformToAcad(new Point2D(left2, openingYCenter)),
								TransformToAcad(new Point2D(left2 + endWallBay.Width, openingYCenter)));
							openingCenterLine.LineType = LineTypeDotted;
							model.Entities.Add(openingCenterLine);
						}
					}

					left2 += endWallBay.Width;
				}

				// Columns and canopies are added after the face hatch, so they come later in the
				// model's entity list.
				DrawVisiblePartOfColumns(wall, 0, showColumnsOnOpenWall);
				DrawWallCommonParts(wall);
			}

			/// <summary>
			/// Nothing is added when the layout has no viewport. Every point here is in wall meters
			/// and goes through the meter transform and then the viewport transform to a paper
			/// position; all entities go to the layout, not the model. Below the ground, the
			/// opening chain sits two lines down and the overall width and skirts four lines down.
			/// Above the roof are the segment and bay dimensions. The sides carry the eave, peak
			/// and parapet heights, followed by the wide-opening heights and the slope mark.
			/// </summary>
			private void DrawDimensions(
				ALTENOR.Data.EndWall wall,
				double leftEaveExtension,
				double rightEaveExtension,
				Polyline2D roofContour,
				Polyline2D roofContourWithoutExtensions)
			{
				if (viewport != null)
				{
					Matrix4D paperToModelSpaceMatrix = viewport.GetTransform() * MeterToAutocadTransform;

					// Horizontal dimensions above the roof start from the roof peak height. When
					// the highest parapet point is higher, they start from that point instead, so
					// they clear both.
					double roofPeakHeight = Building.GetRoofPeakHeight(roofContour);
					double heightForLeftHorizontalDimension = roofPeakHeight;
					if (wall.IsParapet)
					{
						double maxParapetHeight = wall.GetParapetMaxHeight();
						if (maxParapetHeight > heightForLeftHorizontalDimension)
						{
							heightForLeftHorizontalDimension = maxParapetHeight;
						}
					}

					// The legend is built first. It adds nothing when the template had no legend
					// marker.
					GenerateLegend(wall, paperToModelSpaceMatrix, 0.0);
					DxfDimension.Linear horizontalDim = new DxfDimension.Linear(dimStyle);
					Point3D dimP1 = new Point3D(0, 0, 0);
					Point3D dimP2 = new Point3D(building.Width, 0, 0);
					horizontalDim.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(dimP1);
					horizontalDim.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(dimP2);
					// The overall width runs from 0 to the building width, with its line four text
					// lines below the ground.
					horizontalDim.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(new Point3D(0, 0, 0))) + new Vector3D(0, -textLineHeight * 4, 0);
					layout.Entities.Add(horizontalDim);

					// Opening extension lines start at the ground, and the chain sits two lines
					// below it, above the overall width row.
					AddOpeningDimensions(wall, paperToModelSpaceMatrix, 0, 0, -textLineHeight * 2);
					AddBayElevationDimensions(wall, paperToModelSpaceMatrix, 0);

                    // Left skirt dimension.
                    if (wall.LeftMaxEaveExtension != 0)
                    {
                        // Drawn only when the wall reports a left eave extension. It measures from
                        // 0 to the wall's roof left edge, with its line in the same row four lines
                        // down as the width.
                        DxfDimension.Linear dimLeftSkirt = new DxfDimension.Linear(dimStyle);
                        Point3D skirtDimP1 = new Point3D(0, 0, 0);
                        Point3D skirtDimP2 = new Point3D(wall.RoofLeft, 0, 0);
                        dimLeftSkirt.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(skirtDimP1);
                        dimLeftSkirt.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(skirtDimP2);
                        dimLeftSkirt.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(skirtDimP2)) + new Vector3D(0, -4 * textLineHeight, 0);
                        layout.Entities.Add(dimLeftSkirt);
                    }

                    // Right skirt dimension.
                    if (wall.RightMaxEaveExtension != 0)
                    {
                        // Mirror of the left case: measures from the building width to the roof
                        // right edge when the wall has a right eave extension.
                        DxfDimension.Linear dimRightSkirt = new DxfDimension.Linear(dimStyle);
                        Point3D skirtDimP1 = new Point3D(building.Width, 0, 0);
                        Point3D skirtDimP2 = new Point3D(wall.RoofRight, 0, 0);
                        dimRightSkirt.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(skirtDimP1);
                        dimRightSkirt.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(skirtDimP2);
                        dimRightSkirt.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(skirtDimP2)) + new Vector3D(0, -4 * textLineHeight, 0);
                        layout.Entities.Add(dimRightSkirt);
                    }

					// Left dimension.
					DxfDimension.Linear dimLeft = new DxfDimension.Linear(dimStyle);
					Point3D dimLeftI1 = new Point3D(0, 0, 0);
					// The wall to the left of an end wall is cast to SideWall to read its
					// effective eave height. A wall of another type makes the cast throw
					// InvalidCastException.
					Point3D dimLeftI2 = new Point3D(0, ((ALTENOR.Data.SideWall)wall.RelativeLeftWall).EffectiveEaveHeight, 0);
					// The dimension line is pushed out past the eave extension and half a text
					// width further, then rotated upright. For example, with a 0.6 m extension it
					// sits half a text width left of x = -0.6 m mapped to paper.
					Point3D dimLeftP = new Point3D(-leftEaveExtension, dimLeftI2.Y * 0.5, 0);
					dimLeft.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(dimLeftI1);
					dimLeft.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(dimLeftI2);
					dimLeft.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(dimLeftP)) + new Vector3D(-0.5 * textWidthEstimate, 0, 0);
					dimLeft.Rotation = Math.PI * 0.5;
					layout.Entities.Add(dimLeft);

					// Right dimension.
					DxfDimension.Linear dimRight = new DxfDimension.Linear(dimStyle);
					// Same as the left eave height on the right end: the eave extension is added
					// to the building width, and the line goes half a text width further out.
					Point3D dimRightI1 = new Point3D(building.Width, 0, 0);
					Point3D dimRightI2 = new Point3D(building.Width, ((ALTENOR.Data.SideWall)wall.RelativeRightWall).EffectiveEaveHeight, 0);
					Point3D dimRightP = new Point3D(building.Width + rightEaveExtension, dimRightI2.Y * 0.5, 0);
					dimRight.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(dimRightI1);
					dimRight.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(dimRightI2);
					dimRight.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(dimRightP)) + new Vector3D(0.5 * textWidthEstimate, 0, 0);
					dimRight.Rotation = -Math.PI * 0.5;
					layout.Entities.Add(dimRight);

					// Left height dimension.
					if (!building.IsSingleSlope())
					{
						// Peak height is given only for a roof that is not single slope. It
						// measures from the ground at x 0 to the peak point, and sits 1.5 text
						// widths left of the eave extension, outside the eave height dimension at
						// half a width.
						Point2D roofPeakPosition = building.GetRoofPeakPosition();
						DxfDimension.Linear dimHeight = new DxfDimension.Linear(dimStyle);
						Point3D dimI1 = new Point3D(0, 0, 0);
						Point3D dimI2 = new Point3D(roofPeakPosition.X, roofPeakPosition.Y, 0);
						Point3D dimP = new Point3D(0.0 - leftEaveExtension, dimI2.Y * 0.5, 0);
						dimHeight.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(dimI1);
						dimHeight.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(dimI2);
						dimHeight.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(dimP)) - new Vector3D(1.5 * textWidthEstimate, 0, 0);
						dimHeight.Rotation = -Math.PI * 0.5;
						layout.Entities.Add(dimHeight);
					}

					// Parapet height dimension.
					if (wall.IsParapet)
					{
						// For a parapet wall, the right side also gets a dimension from the ground
						// to the highest parapet point. It sits one text width beyond the right
						// eave extension, outside the right eave height at half a width.
						DxfDimension.Linear dimHeight = new DxfDimension.Linear(dimStyle);
						Point3D dimI1 = new Point3D(building.Width, 0, 0);
						Point3D dimI2 = new Point3D(building.Width, wall.GetParapetMaxHeight(), 0);
						Point3D dimP = new Point3D(building.Width + rightEaveExtension, dimI2.Y * 0.5, 0);
						dimHeight.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(dimI1);
						dimHeight.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(dimI2);
						dimHeight.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(dimP)) + new Vector3D(textWidthEstimate, 0, 0);
						dimHeight.Rotation = -Math.PI * 0.5;
						layout.Entities.Add(dimHeight);
					}

					// One horizontal dimension is made per pair of neighbouring contour points, so
					// n points give n-1 dimensions, each showing the run of one roof segment. For
					// example, a gable with points at x 0, 6 and 12 gives two 6 m dimensions. All
					// sit one line above the common height, or three lines when bay dimensions
					// fill the row below.
					Point2D prevPos = roofContourWithoutExtensions[0];
					for (int i = 1; i < roofContourWithoutExtensions.Count; ++i)
					{
						Point2D pos = roofContourWithoutExtensions[i];

						DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
						Point3D i1 = (Point3D)prevPos;
						Point3D i2 = (Point3D)pos;
						// The dimension line is placed at the first point's X, with Y raised to
						// the common height.
						Point3D p = i1; p.Y = heightForLeftHorizontalDimension;

						dim.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(i1);
						dim.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(i2);
						dim.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(p)) + new Vector3D(0, (showBayDimensions ? 3 : 1) * textLineHeight, 0);
						layout.Entities.Add(dim);

						prevPos = pos;
					}

					if (showBayDimensions)
					{
						// Bay widths use EffectiveWidth here, laid end to end from 0, one text
						// line above the common height.
						double left2 = 0;
						foreach (EndWallBay endWallBay in wall.EndWallBays)
						{
							double right2 = left2 + endWallBay.EffectiveWidth;

							DxfDimension.Linear bayDim = new DxfDimension.Linear(dimStyle);
							Point3D bayDimP1 = new Point3D(left2, heightForLeftHorizontalDimension, 0);
							Point3D bayDimP2 = new Point3D(right2, heightForLeftHorizontalDimension, 0);
							bayDim.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(bayDimP1);
							bayDim.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(bayDimP2);
							bayDim.DimensionLineLocation = (paperToModelSpaceMatrix.Transform(bayDimP2) + new Vector3D(0, textLineHeight, 0));
							layout.Entities.Add(bayDim);

							left2 = right2;
						}
					}

					// Draw wide opening dims.
					double left = 0;
					// Each bay with a wide opening gets two vertical dimensions, each with its
					// text at half its height. The one at two thirds of the bay shows the wedge
					// top, and the one at one third shows the clear opening height. For example, a
					// bay from 0 to 9 m puts them at x 6 and x 3.
					for (int i = 0; i < wall.EndWallBays.Count; ++i)
					{
						EndWallBay bay = wall.EndWallBays[i];
						double right = left + bay.EffectiveWidth;

						if (bay.WideOpening != null)
						{
							double bapatureHeight = bay.WideOpening.WedgeTop;

							{
								double x = left + (2.0 / 3.0) * (right - left);
								DxfDimension.Linear bapatureDim = new DxfDimension.Linear(dimStyle);
								Point3D bapatureP1 = new Point3D(x, 0, 0);
								Point3D bapatureP2 = new Point3D(x, bapatureHeight, 0);
								Point3D bapatureDimLocation = new Point3D(x, bapatureHeight * 0.5, 0);
								bapatureDim.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(bapatureP1);
								bapatureDim.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(bapatureP2);
								bapatureDim.DimensionLineLocation = paperToModelSpaceMatrix.Transform(bapatureDimLocation);
								bapatureDim.Rotation = Math.PI * 0.5;
								layout.Entities.Add(bapatureDim);
							}

							{
								double x = left + (1.0 / 3.0) * (right - left);
								DxfDimension.Linear bapatureDim = new DxfDimension.Linear(dimStyle);
								Point3D bapatureP1 = new Point3D(x, 0, 0);
								Point3D bapatureP2 = new Point3D(x, bay.WideOpening.ClearOpeningHeight, 0);
								Point3D bapatureDimLocation = new Point3D(x, bay.WideOpening.ClearOpeningHeight * 0.5, 0);
								bapatureDim.ExtensionLine1StartPoint = paperToModelSpaceMatrix.Transform(bapatureP1);
								bapatureDim.ExtensionLine2StartPoint = paperToModelSpaceMatrix.Transform(bapatureP2);
								bapatureDim.DimensionLineLocation = paperToModelSpaceMatrix.Transform(bapatureDimLocation);
								bapatureDim.Rotation = Math.PI * 0.5;
								layout.Entities.Add(bapatureDim);
							}
						}

						left = right;
					}

					// Slope indicator.
					Point2D prevPos_ = roofContour[0];
					// The slope is taken from the first segment of the contour with extensions.
					// The mark sits two lines above the peak height at x 0, one text width to the
					// left.
					Point2D nextPos_ = roofContour[1];
					Point3D slopeIndicatorPosition = paperToModelSpaceMatrix.Transform(new Point3D(0, roofPeakHeight, 0)) + new Vector3D(-1.0 * textWidthEstimate, 2.0 * textLineHeight, 0);
					AddSlopeIndicator(prevPos_, nextPos_, slopeIndicatorPosition);
				}
			}

			private void AddSlopeIndicator(Point2D p1, Point2D p2, Point3D slopeIndicatorPosition)
			{
				// Slope as rise per 12 of run: the absolute first-segment slope times 12, rounded
				// to one decimal. For example, a rise of 0.5 over a run of 6 gives 1.0.
				double slope = Math.Round(Math.Abs((p2.Y - p1.Y) / (p2.X - p1.X) * 12), 1);

				double arrowSize = 0.5;
				double size = textLineHeight;
				// The triangle has a fixed shape whatever the slope. Dividing by arrowSize 0.5
				// doubles every horizontal length, so the horizontal leg is twice the vertical leg
				// of one line height, and this sloped line runs across both legs.
				DxfLine chart1 = new DxfLine(slopeIndicatorPosition + new Vector3D((size * 0.2) / arrowSize, size * 1.2, 0), slopeIndicatorPosition + new Vector3D(-size * 1.2 / arrowSize, -size * 0.2, 0));
				layout.Entities.Add(chart1);
				DxfLwPolyline chart2 = new DxfLwPolyline(new Point2D[] { (Point2D)(slopeIndicatorPosition + new Vector3D(0, size, 0)), (Point2D)slopeIndicatorPosition, (Point2D)(slopeIndicatorPosition + new Vector3D(-size / arrowSize, 0, 0)) });
				layout.Entities.Add(chart2);

				// The slope value sits to the right of the vertical leg, and "12" is centered just
				// under the horizontal leg.
				DxfText slopeText = new DxfText(slope.ToString("0.0"), (slopeIndicatorPosition + new Vector3D(0.5 * textLineHeight, 0, 0)), dimStyle.GetEffectiveTextHeight());
				layout.Entities.Add(slopeText);
				DxfText slopeText2 = new DxfText(12.ToString(CultureInfo.InvariantCulture), (slopeIndicatorPosition + new Vector3D(-0.5 * textLineHeight / arrowSize, 0, 0)), dimStyle.GetEffectiveTextHeight());
				slopeText2.HorizontalAlignment = TextHorizontalAlignment.Center;
				slopeText2.VerticalAlignment = TextVerticalAlignment.Top;
				// For text that is not left and baseline aligned, DXF positions by the second
				// alignment point, so it is set to the first. The same pattern is used for every
				// aligned text in this file.
				slopeText2.AlignmentPoint2 = slopeText2.AlignmentPoint1;
				layout.Entities.Add(slopeText2);
			}
		}

		/// <summary>
		/// Elevation of the front or back side wall. ShowBayLinesInOpeningDimensions is turned on,
		/// so the opening chain also breaks at every bay boundary.
		/// </summary>
		public class SideWall : DxfApprovalDrawingCreator
		{
			public SideWall(DxfLayout layout, Job job, Building building, int pageNr, int nrOfPages, Dictionary<string, string> replacementStrings, params object[] infoProviders)
				: base(layout, job, building, pageNr, nrOfPages, replacementStrings, infoProviders)
			{
				ShowBayLinesInOpeningDimensions = true;
			}

			public void DrawFrontWall()
			{
				SetField(DescriptionMarker, ALTENOR.Properties.Resources.FrontWallDescription);
				DrawWall(building.FrontWall);
			}

			public void DrawBackWall()
			{
				SetField(DescriptionMarker, ALTENOR.Properties.Resources.BackWallDescription);
				DrawWall(building.BackWall);
			}

			/// <summary>
			/// Same order as the end walls: texts first, then model geometry, then the viewport
			/// fit. The paper-space symbols and dimensions that rely on the fitted view come last.
			/// </summary>
			private void DrawWall(ALTENOR.Data.SideWall wall)
			{
				ReplaceTexts();
				DrawWallFace(wall);
				ResizeViewport();
				DrawPaperSpace(wall);
			}

			/// <summary>
			/// Same margins as the end wall without the two extra bay-dimension lines.
			/// </summary>
			private void ResizeViewport()
			{
				ResizeViewport(1.8 * textWidthEstimate,
					1.8 * textWidthEstimate,
					textLineHeight * (2 + legendNoOfLinesPerColumn + 1),
					textLineHeight * 6);
			}

			/// <summary>
			/// Draws in model space: the trim band at the top of the wall, or a dotted eave line
			/// for a sheeted parapet wall; the frames inside inset bays as column boxes; the
			/// sheeting hatch with openings and unsheeted regions removed; the wainscot; then
			/// columns and canopies. dimHeight is the wall height less the trim width, for example
			/// 6 m minus 0.1524 m = 5.8476 m.
			/// </summary>
			private void DrawWallFace(ALTENOR.Data.SideWall wall)
			{
				double wallHeight = wall.EffectiveHeight;
				double dimHeight = wallHeight - WallTrimWidth;

				double left = wall.Left;
				double right = wall.Right;
				double roofLeft = wall.RoofLeft;
				double roofRight = wall.RoofRight;
				double eaveHeight = wall.EaveHeight;

				double halfColumnWidth = 0.5 * ColumnWidth;

				if (wall.IsParapet && building.ShowWallSheeting(wall))
				{
					DxfLine line = new DxfLine(TransformToAcad(new Point2D(roofLeft, eaveHeight)), TransformToAcad(new Point2D(roofRight, eaveHeight)));
					line.LineType = lineTypeDotted;
					model.Entities.Add(line);
				}
				else
				{
					DxfLwPolyline wallOutline = new DxfLwPolyline(TransformToAcad(
						new Point2D(roofLeft, dimHeight),
						new Point2D(roofLeft, wallHeight),
						new Point2D(roofRight, wallHeight),
						new Point2D(roofRight, dimHeight)
						));
					wallOutline.Closed = true;
					model.Entities.Add(wallOutline);
				}

				int drawFrameLinesNoOfBays = building.RoofBays.Count;
				int drawFrameLinesLeftInset = wall.NrOfLeftInsetBays;
				// The frames drawn here are those inside the inset bays at either end: index below
				// the left inset count, or above the roof bay count minus the right inset count.
				// For example, 5 roof bays with one inset bay at each end give frame indices 0 to
				// 5 and a threshold of 4, so frames 0 and 5 are drawn.
				int drawFrameLinesRightInset = drawFrameLinesNoOfBays - wall.NrOfRightInsetBays;
                double drawFrameLinesBottom = dimHeight;
                if (building.HasSkirt)
                {
                    drawFrameLinesBottom = building.SkirtElevation;
                }
				// Frames run from 0 to the roof bay count inclusive, one more than the number of
				// bays. Their boxes reach from the ground to the bottom of the trim band, or to
				// the skirt elevation when the building has a skirt.
				for (int i = 0; i <= drawFrameLinesNoOfBays; ++i)
				{
					if (i < drawFrameLinesLeftInset || i > drawFrameLinesRightInset)
					{
						double x = wall.GetFrameX(i);
						// The first and last frames are shifted inward by half a column width, so
						// their boxes end flush with the wall ends.
						if (i == 0)
						{
							x += halfColumnWidth;
						}
						else if (i == drawFrameLinesNoOfBays)
						{
							x -= halfColumnWidth;
						}
						double x1 = x - halfColumnWidth;
						double x2 = x + halfColumnWidth;

						DxfLwPolyline bayDivLine = new DxfLwPolyline(TransformToAcad(
							new Point2D(x1, 0),
							new Point2D(x1, drawFrameLinesBottom),
							new Point2D(x2, drawFrameLinesBottom),
							new Point2D(x2, 0)
							));
						bayDivLine.Closed = true;
						model.Entities.Add(bayDivLine);
					}
				}

				if (building.ShowWallSheeting(wall))
				{
                    Polygon2D wallContour = wall.GetWallContour();

                    IList<Polygon2D> wallContours = new List<Polygon2D>();
                    wallContours.Add(wallContour);

                    // With a skirt, each inset end gets a strip from the skirt elevation up to the
                    // eave height, between the building end and the sheeted wall edge. The strip
                    // is unioned with the wall contour so it is hatched together with it.
                    if (building.HasSkirt)
                    {
                        if (wall.NrOfLeftInsetBays > 0)
                        {
                            List<Polygon2D> leftSkirtContour = new List<Polygon2D>();
                            leftSkirtContour.Add(new Polygon2D(new Point2D(left, wall.EffectiveEaveHeight),
                                                               new Point2D(0, wall.EffectiveEaveHeight),
                                                               new Point2D(0, building.SkirtElevation),
                                                               new Point2D(left, building.SkirtElevation)));
                            wallContours = Polygon2D.GetUnion(wallContours, leftSkirtContour);
                        }
                        if (wall.NrOfRightInsetBays > 0)
                        {
                            List<Polygon2D> rightSkirtContour = new List<Polygon2D>();
                            rightSkirtContour.Add(new Polygon2D(new Point2D(building.Length, wall.EffectiveEaveHeight),
                                                                new Point2D(right, wall.EffectiveEaveHeight),
                                                                new Point2D(right, building.SkirtElevation),
                                                                new Point2D(building.Length, building.SkirtElevation)));
                            wallContours = Polygon2D.GetUnion(wallContours, rightSkirtContour);
                        }
                    }

					// Unsheeted regions come off before openings are cut, and the same list is
					// reused to trim the wainscot.
					List<Polygon2D> unsheetedWallContours = wall.GetUnsheetedWallContours();
                    wallContours = Polygon2D.GetDifference(wallContours, unsheetedWallContours);

					// Cut out the openings.
					List<Polygon2D> wallFacePolygonCutout = CutoutOpeningsFromWallFace(wall, 0, wallContours);

					DrawWallFacePolygon(wallFacePolygonCutout, true, building.WallColor.Color);

					if (building.WainscotHeight > 0)
					{
						List<Polygon2D> wainscotPolygons = new List<Polygon2D>();
						wainscotPolygons.Add(new Polygon2D(new Point2D(left, 0), new Point2D(right, 0), new Point2D(right, building.WainscotHeight), new Point2D(left, building.WainscotHeight)));
						wainscotPolygons = Polygon2D.GetDifference(wainscotPolygons, unsheetedWallContours);

						wainscotPolygons = CutoutOpeningsFromWallFace(wall, 0, wainscotPolygons);

						DrawWallFacePolygon(wainscotPolygons, true, building.WainscotPanelColor.Color);
					}
				}

				// Side walls pass true, so interior columns are considered even when the sheeting
				// is hidden.
				DrawVisiblePartOfColumns(wall, 0, true);
				DrawWallCommonParts(wall);
			}

			private void DrawPaperSpace(ALTENOR.Data.SideWall wall)
			{
				// The constructor picks only the viewport with id 2. Without it, this page throws
				// here, before any paper-space entity is added.
				if (viewport == null) throw new ArgumentException("Layout must have a viewport with id 2 specifying the view on model space.");

				Matrix4D paperToModelSpaceMatrix = viewport.GetTransform() * MeterToAutocadTransform;
				// One I-section symbol is drawn per frame line, for frames 0 to the roof bay
				// count. Each is placed one text line below the ground, under its frame's X.
				int drawICrossSectionsNoOfBays = building.RoofBays.Count;
				for (int i = 0; i <= drawICrossSectionsNoOfBays; ++i)
				{
					double x = wall.GetFrameX(i);
					DrawICrossSection(paperToModelSpaceMatrix.Transform(new Point3D(x, 0, 0)) + new Vector3D(0, -textLineHeight, 0));
				}
				DrawDimensions(wall, paperToModelSpaceMatrix);
			}

			private void DrawDimensions(ALTENOR.Data.SideWall wall, Matrix4D m)
			{
				// Rows used below. The opening chain has extension lines starting two lines below
				// the ground and its line at four. The overall length and gable skirts sit at six
				// lines down, and the bay lengths two lines above the higher of the wall and
				// parapet heights. The total height is on the right and the parapet eave height on
				// the left.
				GenerateLegend(wall, m, 0);
				double wallHeight = wall.EffectiveHeight;
				double heightForDimensions = wallHeight;
				if (wall.IsParapet)
				{
					heightForDimensions = Math.Max(heightForDimensions, wall.GetParapetMaxHeight());
				}

				AddOpeningDimensions(wall, m, 0, -textLineHeight * 2, -textLineHeight * 4);

				AddBayElevationDimensions(wall, m, 0);

				// Total wall length dimension.
				{
					// The whole wall length from 0 to the wall width, with extension lines
					// starting two lines below the ground and the dimension line six lines below.
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D p1 = new Point3D(0, 0, 0);
					Point3D p2 = new Point3D(wall.Width, 0, 0);
					dim.ExtensionLine1StartPoint = m.Transform(p1) + new Vector3D(0, -textLineHeight * 2, 0);
					dim.ExtensionLine2StartPoint = m.Transform(p2) + new Vector3D(0, -textLineHeight * 2, 0);
					dim.DimensionLineLocation = (m.Transform(p2)) + new Vector3D(0, -textLineHeight * 6, 0);
					layout.Entities.Add(dim);
				}

				// Left skirt dimension.
				if (wall.EffectiveLeftGableExtension != 0)
				{
					DxfDimension.Linear dim;
					Point3D p1;
					Point3D p2;
					// When the wall has a left gable extension, this measures 0 to the roof left
					// edge. The right case measures the building length to the roof right edge.
					dim = new DxfDimension.Linear(dimStyle);
					p1 = new Point3D(0, 0, 0);
					p2 = new Point3D(wall.RoofLeft, 0, 0);
					dim.ExtensionLine1StartPoint = m.Transform(p1) + new Vector3D(0, -textLineHeight * 2, 0);
					dim.ExtensionLine2StartPoint = m.Transform(p2) + new Vector3D(0, -textLineHeight * 2, 0);
					dim.DimensionLineLocation = (m.Transform(p2)) + new Vector3D(0, -6 * textLineHeight, 0);
					layout.Entities.Add(dim);
				}

				// Right skirt dimension.
				if (wall.EffectiveRightGableExtension != 0)
				{
					DxfDimension.Linear dim;
					Point3D p1;
					Point3D p2;
					dim = new DxfDimension.Linear(dimStyle);
					p1 = new Point3D(building.Length, 0, 0);
					p2 = new Point3D(wall.RoofRight, 0, 0);
					dim.ExtensionLine1StartPoint = m.Transform(p1) + new Vector3D(0, -textLineHeight * 2, 0);
					dim.ExtensionLine2StartPoint = m.Transform(p2) + new Vector3D(0, -textLineHeight * 2, 0);
					dim.DimensionLineLocation = (m.Transform(p2)) + new Vector3D(0, -6 * textLineHeight, 0);
					layout.Entities.Add(dim);
				}

				// Bay length dimensions.
				double left = 0;
				// One dimension per side-wall bay, using EffectiveWidth, laid end to end from 0.
				foreach (SideWallBay sideWallBay in wall.SideWallBays)
				{
					double right = left + sideWallBay.EffectiveWidth;
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D p1 = new Point3D(left, heightForDimensions, 0);
					Point3D p2 = new Point3D(right, heightForDimensions, 0);
					dim.ExtensionLine1StartPoint = (m.Transform(p1));
					dim.ExtensionLine2StartPoint = (m.Transform(p2));
					dim.DimensionLineLocation = (m.Transform(p2)) + new Vector3D(0, textLineHeight * 2, 0);
					layout.Entities.Add(dim);
					left = right;
				}

				// Total wall height dimension.
				DxfDimension.Linear dim2 = new DxfDimension.Linear(dimStyle);
				// Height runs from the ground to the dimension height at the wall's right end,
				// rotated upright, with its line half a text width to the right.
				Point3D p = new Point3D(wall.Width, 0, 0);
				Point3D p3 = new Point3D(wall.Width, heightForDimensions, 0);
				dim2.Rotation = Math.PI * 0.5;
				dim2.ExtensionLine1StartPoint = (m.Transform(p));
				dim2.ExtensionLine2StartPoint = (m.Transform(p3));
				dim2.DimensionLineLocation = (m.Transform(p3)) + new Vector3D(0.5 * textWidthEstimate, 0, 0);
				layout.Entities.Add(dim2);

				// Left parapet height dimension.
				if (wall.IsParapet)
				{
					// For a parapet wall, a rotated dimension from the ground at x 0 to the eave
					// height at the roof left edge.
					double roofLeft = wall.RoofLeft;
					DxfDimension.Linear dimHeight = new DxfDimension.Linear(dimStyle);
					Point3D dimI1 = new Point3D(0, 0, 0);
					Point3D dimI2 = new Point3D(roofLeft, wall.EaveHeight, 0);
					dimHeight.Rotation = Math.PI * 0.5;
					dimHeight.ExtensionLine1StartPoint = m.Transform(dimI1);
					dimHeight.ExtensionLine2StartPoint = m.Transform(dimI2);
					dimHeight.DimensionLineLocation = (m.Transform(dimI2)) + new Vector3D(-0.5 * textWidthEstimate, 0, 0);
					layout.Entities.Add(dimHeight);
				}
			}
		}

		/// <summary>
		/// Matches a template text value against a marker; FindText takes either StringStartsWith
		/// or StringCompare.
		/// </summary>
		public delegate bool CompareStringDelegate(string a, string b);

		/// <summary>
		/// Floor plan page. It turns the view so the building's longer side lies along the
		/// viewport's longer side, then draws the walls as lines notched at openings, frame lines
		/// with columns, the inner and roof outlines, partition walls and mezzanines. It then adds
		/// overall and extension dimensions, wall names, inset labels, and one legend for the
		/// openings of all walls and partition walls.
		/// </summary>
		public class Floor : DxfApprovalDrawingCreator
		{
			private bool isViewRotated;

			public Floor(DxfLayout layout, Job job, Building building, int pageNumber, int pageCount, Dictionary<string, string> replacementStrings, params object[] infoProviders)
				: base (layout, job, building, pageNumber, pageCount, replacementStrings, infoProviders)
			{
			}

			/// <summary>
			/// Holds a meaningful value after DrawFloor has run; before that it is false.
			/// </summary>
			public bool IsViewRotated
			{
				get
				{
					return isViewRotated;
				}
			}

			public void DrawFloor()
			{
				// The description is written straight into the template text whose whole value
				// equals the marker, ignoring case. When no such text exists, nothing is written.
				DxfText descriptionText = GetText(DescriptionMarker);
				if (descriptionText != null)
				{
					descriptionText.Value = ALTENOR.Properties.Resources.FloorPlanDescription;
				}

				ReplaceTexts();

				// In floor coordinates, building length runs along Y and width along X. A -90°
				// turn is chosen when the longer building side would otherwise lie along the
				// shorter viewport side. For example, a 30 m by 12 m building in a 400 by 280
				// viewport is turned so its 30 m side lies along the 400 side; a square building
				// in a viewport taller than wide is turned too.
				double rotation = 0.0;
				bool rotated = false;
				if (building.Length > building.Width)
				{
					if (viewport.Size.X > viewport.Size.Y)
					{
						rotation = -Math.PI * 0.5;
						rotated = true;
					}
				}
				else
				{
					if (viewport.Size.X < viewport.Size.Y)
					{
						rotation = -Math.PI * 0.5;
						rotated = true;
					}
				}

				// Kept for callers that need to know the orientation after drawing.
				isViewRotated = rotated;

				// The turn is composed onto the base transform rather than the current one, so
				// calling DrawFloor again does not add a second turn. Every TransformToAcad call
				// after this uses the turned transform.
				MeterToAutocadTransform = BaseMeterToAutocadTransform
					* Transformation4D.RotateZ(rotation);

				DrawFloorInternal();
				ResizeViewport();
				DrawDimensions(rotation, rotated);
			}

			private void DrawFloorInternal()
			{
				// The building is centered on the origin: X runs from -W/2 to W/2 and Y from -L/2
				// to L/2. Each wall transform rotates wall-local X along one edge and moves the
				// wall's start to a corner, so wall-local negative Y points out of the building
				// and opening notches face outward. The left and right wall lines sit at Y = -L/2
				// plus the front wall's Left and Right.
				double halfWidth = 0.5 * building.Width;
				double halfLength = 0.5 * building.Length;

				double wallLeft = building.FrontWall.Left;
				double wallRight = building.FrontWall.Right;

				DrawWall(building.LeftWall, meterToAutocadTransform *
					Transformation4D.Translation(-halfWidth, -halfLength + wallLeft, 0)
					* Transformation4D.RotateZ(0.0));
				DrawWall(building.RightWall, meterToAutocadTransform *
					Transformation4D.Translation(halfWidth, -halfLength + wallRight, 0)
					* Transformation4D.RotateZ(Math.PI));
				DrawWall(building.FrontWall, meterToAutocadTransform *
					Transformation4D.Translation(+halfWidth, -halfLength, 0)
					* Transformation4D.RotateZ(Math.PI * 0.5));
				DrawWall(building.BackWall, meterToAutocadTransform *
					Transformation4D.Translation(-halfWidth, halfLength, 0)
					* Transformation4D.RotateZ(Math.PI * 1.5));

				DrawFrameLines();

				// Dotted inner outline across the full width between the two end-wall lines. A
				// negative outset shrinks it by 1% of the smaller plan dimension, for example 0.12
				// m for a 12 m by 30 m building.
				Polygon2D inner = new Polygon2D(
					new Point2D(-halfWidth, -halfLength + wallLeft),
					new Point2D(-halfWidth, -halfLength + wallRight),
					new Point2D(halfWidth, -halfLength + wallRight),
					new Point2D(halfWidth, -halfLength + wallLeft));
				double outset = -Math.Min(building.Width, building.Length) * 0.01;
				inner.Outset(outset);
				DxfLwPolyline innerPolyline = new DxfLwPolyline(Transform(meterToAutocadTransform, inner.ToArray()));
				innerPolyline.LineType = lineTypeDotted;
				innerPolyline.Closed = true;
				model.Entities.AddRange(new DxfEntity[]
					{
						innerPolyline,
					});

				// The roof extents are drawn as a closed dotted rectangle.
				double roofX1 = building.RoofX1;
				double roofX2 = building.RoofX2;
				double roofY1 = building.RoofY1;
				double roofY2 = building.RoofY2;
				DxfLwPolyline roofPolyline = new DxfLwPolyline(Transform(meterToAutocadTransform, new Point2D(roofX1, roofY1),
					new Point2D(roofX1, roofY2), new Point2D(roofX2, roofY2), new Point2D(roofX2, roofY1)));
				roofPolyline.Closed = true;
				roofPolyline.LineType = lineTypeDotted;
				model.Entities.Add(roofPolyline);

				DrawPartitionWalls();

				DrawMezzanines();
			}

			private void DrawPartitionWalls()
			{
				foreach (PartitionWall partitionWall in building.PartitionWalls)
				{
					DrawPartitionWall(partitionWall);
				}
			}

			private void DrawPartitionWall(PartitionWall partitionWall)
			{
				// Each partition wall is validated here. Any error switches its colour from
				// PartitionWallColor to ErrorColor.
				List<ValidationError> validationErrors = new List<ValidationError>();
				PartitionWallValidator.Validate(new ValidationContext(job, null), null, building, partitionWall, validationErrors);
				System.Drawing.Color lineColor = PartitionWallColor;
				if (validationErrors.Count > 0)
				{
					lineColor = ErrorColor;
				}

				// Without framed openings, the wall is one dotted line from start to end. With
				// openings, dotted pieces fill the gaps, and each opening becomes a closed box
				// around its span, offset 0.0508 m to both sides along the wall normal. Openings
				// are taken in list order, and each piece starts where the previous opening's
				// Right ended.
				if (partitionWall.FramedOpenings.Count == 0)
				{
					DxfLine line = new DxfLine(Transform(meterToAutocadTransform, partitionWall.Position), Transform(meterToAutocadTransform, partitionWall.EndPosition));
					line.Color = lineColor;
					line.LineType = LineTypeDotted;
					model.Entities.Add(line);
				}
				else
				{
					double prevDist = 0;
					Vector2D n = partitionWall.GetNormal2D();
					Vector2D o = n * 2 * 0.0254;
					foreach (PartitionWallFramedOpening framedOpening in partitionWall.FramedOpenings)
					{
						// The opening's Offset is passed to GetPosition as a distance along the
						// wall, and so is its Right.
						double a = framedOpening.Offset;
						Point2D p1 = partitionWall.GetPosition(prevDist);
						Point2D p2 = partitionWall.GetPosition(a);
						DxfLine line = new DxfLine(Transform(meterToAutocadTransform, p1), Transform(meterToAutocadTransform, p2));
						line.Color = lineColor;
						line.LineType = LineTypeDotted;
						model.Entities.Add(line);

						p1 = p2;
						p2 = partitionWall.GetPosition(framedOpening.Right);

						DxfLwPolyline outline = new DxfLwPolyline(
							Transform(meterToAutocadTransform, p1 + o),
							Transform(meterToAutocadTransform, p2 + o),
							Transform(meterToAutocadTransform, p2 - o),
							Transform(meterToAutocadTransform, p1 - o));
						outline.Color = lineColor;
						outline.Closed = true;
						model.Entities.Add(outline);

						prevDist = framedOpening.Right;
					}

					// The closing piece runs from the last opening's right end to the wall end.
					DxfLine lastLine = new DxfLine(Transform(meterToAutocadTransform, partitionWall.GetPosition(prevDist)), Transform(meterToAutocadTransform, partitionWall.EndPosition));
					lastLine.Color = lineColor;
					lastLine.LineType = LineTypeDotted;
					model.Entities.Add(lastLine);
				}
			}

			private void DrawMezzanines()
			{
				foreach (Mezzanine mezzanine in building.Mezzanines)
				{
					DrawMezzanine(mezzanine);
				}
			}

			/// <summary>
			/// Closed dotted rectangle inset by 0.0254 m on every side from the mezzanine's
			/// position, width and length. It goes through TransformToAcad, so the view turn
			/// applies.
			/// </summary>
			private void DrawMezzanine(Mezzanine mezzanine)
			{
				DxfLwPolyline line = new DxfLwPolyline();
				line.Vertices.Add(new DxfLwPolyline.Vertex(TransformToAcad(mezzanine.Position.X + 0.0254, mezzanine.Position.Y + 0.0254)));
				line.Vertices.Add(new DxfLwPolyline.Vertex(TransformToAcad(mezzanine.Position.X + mezzanine.Width - 0.0254, mezzanine.Position.Y + 0.0254)));
				line.Vertices.Add(new DxfLwPolyline.Vertex(TransformToAcad(mezzanine.Position.X + mezzanine.Width - 0.0254, mezzanine.Position.Y + mezzanine.Length - 0.0254)));
				line.Vertices.Add(new DxfLwPolyline.Vertex(TransformToAcad(mezzanine.Position.X + 0.0254, mezzanine.Position.Y + mezzanine.Length - 0.0254)));
				line.Closed = true;
				line.LineType = lineTypeDotted;
				model.Entities.Add(line);
			}

			private void DrawFrameLines()
			{
				// For each frame, a gray box 0.2 m thick is drawn across the full building width
				// at the frame's Y, with a 0.2 m square column at each effective column spacing,
				// accumulated from X = -W/2. minX carries the frame's Y position, while maxX and
				// minY are +W/2 and -W/2 in X. Y starts at -L/2 and advances by each roof bay's
				// EffectiveWidth. For example, two 7.5 m bays give frames at Y -7.4, 0 and 7.4,
				// because the first frame is moved 0.1 m inward and the last 0.1 m back.
				int i = 0;
				double minX = -0.5 * building.Length;
				double maxX = 0.5 * building.Width;
				double minY = -maxX;
				double bs = 0.1;
				double cs = 0.1;
				foreach (Frame frame in building.FrameLines)
				{
					double x = minX;
					if (i == 0)
					{
						x += bs;
					}
					else if (i == building.FrameLines.Count - 1)
					{
						x -= bs;
					}

					// Draw frame line.
					DxfPolyline2D line = new DxfPolyline2D(
						Transform(meterToAutocadTransform,
							new Point2D(maxX, x - bs),
							new Point2D(maxX, x + bs),
							new Point2D(minY, x + bs),
							new Point2D(minY, x - bs)));
					line.Color = System.Drawing.Color.Gray;
					line.Closed = true;
					model.Entities.Add(line);

					// Draw column.
					List<double> spacings = frame.GetEffectiveColumnSpacings(building);
					double ps = minY;
					foreach (double spacing in spacings)
					{
						ps += spacing;
						DxfPolyline2D polyline = new DxfPolyline2D(System.Drawing.Color.Black,
							Transform(meterToAutocadTransform, new Point2D(ps - cs, x - bs)),
							Transform(meterToAutocadTransform, new Point2D(ps - cs, x + bs)),
							Transform(meterToAutocadTransform, new Point2D(ps + cs, x + bs)),
							Transform(meterToAutocadTransform, new Point2D(ps + cs, x - bs)));
						polyline.Closed = true;
						model.Entities.Add(polyline);
					}

					// Frames past the roof bay count leave the position unchanged.
					if (i < building.RoofBays.Count)
					{
						minX += building.RoofBays[i].EffectiveWidth;
					}

					++i;
				}
			}

			private void DrawWall(Wall wall, Matrix4D toWorldTransform)
			{
				// Each wall is a line from its Left to its Right in wall-local X. Openings are
				// notched and cut out, and whatever remains is drawn as plain segments; bay
				// offsets start at 0 and advance by EffectiveWidth. An end-wall bay with a wide
				// opening is notched over its whole width. Other end-wall bays and side-wall bays
				// that are not inset get one notch per framed opening, and any other bay gets
				// none.
				Segment1D outer = new Segment1D(wall.Left, wall.Right);
				
				List<Segment1D> cutoutSegments = new List<Segment1D>();
				
                double left = 0;
				foreach (Bay bay in wall.Bays)
				{
					double right = left + bay.EffectiveWidth;
                    // Depth of each notch: 0.2 m outward from the wall line.
                    const double insetDistance = 0.2;

                    EndWallBay endWallBay = bay as EndWallBay;
	                SideWallBay sideWallBay = bay as SideWallBay;
	                if (endWallBay != null  &&  endWallBay.WideOpening != null)
                    {
						AddOpening(toWorldTransform, cutoutSegments, left, right, insetDistance);
                    }
					else if (endWallBay != null  ||  (sideWallBay != null  &&  !sideWallBay.IsInset))
					{
						foreach (FramedOpening framedOpening in bay.FramedOpenings)
						{
							double openingLeft = left + framedOpening.Offset;
							double openingRight = openingLeft + framedOpening.Width;
							AddOpening(toWorldTransform, cutoutSegments, openingLeft, openingRight, insetDistance);
						}
					}

					left = right;
				}

				// Subtracting the cut spans from the wall span leaves the pieces between openings.
				IList<Segment1D> remainingSegments = Segment1D.GetDifference(new Segment1D[] { outer }, cutoutSegments);
				foreach (Segment1D remainingSegment in remainingSegments)
				{
					DxfLine line = new DxfLine(toWorldTransform.Transform(new Point3D(remainingSegment.Start, 0, 0)),
						toWorldTransform.Transform(new Point3D(remainingSegment.End, 0, 0)));
					model.Entities.Add(line);
				}
			}

			private void AddOpening(Matrix4D toWorldTransform, List<Segment1D> cutoutSegments, double openingLeft,
				double openingRight, double insetDistance)
			{
				// An open polyline goes down from the wall line, across the opening and back up,
				// forming a three-sided notch. The span is also recorded so the wall line is
				// broken there.
				DxfLwPolyline openingLines = new DxfLwPolyline(toWorldTransform.TransformTo2D(new Point3D(openingLeft, 0, 0)),
					toWorldTransform.TransformTo2D(new Point3D(openingLeft, -insetDistance, 0)),
					toWorldTransform.TransformTo2D(new Point3D(openingRight, -insetDistance, 0)),
					toWorldTransform.TransformTo2D(new Point3D(openingRight, 0, 0)));
				model.Entities.Add(openingLines);

				cutoutSegments.Add(new Segment1D(openingLeft, openingRight));
			}

			private void DrawDimensions(double rotation, bool rotated)
			{
				Matrix4D m = viewport.GetTransform() * MeterToAutocadTransform;

				double halfWidth = building.Width * 0.5;
				double halfLength = building.Length * 0.5;

				Bounds2D roofXYBounds = building.GetRoofXYBounds();

				// Outward paper directions for each side. With no turn, left gives (0,-1) toward
				// the left wall at -Y, top gives (1,0) toward the front wall at +X, right gives
				// (0,1), and bottom gives (-1,0). A -90° turn rotates all four together with the
				// building.
				double leftRotation = -Math.PI * 0.5 + rotation;
				double topRotation = 0.0 + rotation;
				double rightRotation = Math.PI * 0.5 + rotation;
				double bottomRotation = Math.PI + rotation;

				double dimWidthOffset;

				// Width dimension.
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D dp1 = new Point3D(-halfWidth, -halfLength, 0);
					Point3D dp2 = new Point3D(halfWidth, -halfLength, 0);
					// The width dimension's line is anchored at X 0 on the roof bounds' minimum Y,
					// which is the left wall side.
					Point3D roofCorner1 = new Point3D(0, roofXYBounds.Corner1.Y, 0);
					dim.ExtensionLine1StartPoint = m.Transform(dp1);
					dim.ExtensionLine2StartPoint = m.Transform(dp2);
					Vector2D v = GetDirection(leftRotation);
					dim.DimensionLineLocation = m.Transform(roofCorner1) + textLineHeight * 4.5 * (Vector3D)v;
					dim.Rotation = rotation;
					layout.Entities.Add(dim);
				}

				// Length dimension.
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D dp1 = new Point3D(halfWidth, -halfLength, 0);
					Point3D dp2 = new Point3D(halfWidth, halfLength, 0);
					// The length dimension's line is anchored at Y 0 on the roof bounds' maximum
					// X, which is the front wall side.
					Point3D roofCorner1 = new Point3D(roofXYBounds.Corner2.X, 0, 0);
					dim.Rotation = Math.PI * 0.5 + rotation;
					dim.ExtensionLine1StartPoint = m.Transform(dp1);
					dim.ExtensionLine2StartPoint = m.Transform(dp2);
					Vector2D direction = GetDirection(rotation);
					dim.DimensionLineLocation = m.Transform(roofCorner1) + textLineHeight * 4.5 * (Vector3D)direction;
					layout.Entities.Add(dim);
				}

				// Left gable extension dimension.
				if (building.LeftWall.EffectiveGableExtension > 0)
				{
					// The left gable extension runs from -L/2 down by the extension at X = -W/2.
					// Its line sits at the roof's minimum X, midway between the two points, pushed
					// 3 lines further toward -X.
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D dp1 = new Point3D(-halfWidth, -halfLength, 0);
					Point3D dp2 = new Point3D(-halfWidth, -halfLength - building.LeftWall.EffectiveGableExtension, 0);
					Point3D roofCorner1 = new Point3D(roofXYBounds.Corner1.X, 0.5 * (dp1.Y + dp2.Y), 0);
					dim.ExtensionLine1StartPoint = m.Transform(dp1);
					dim.ExtensionLine2StartPoint = m.Transform(dp2);
					Vector2D direction = GetDirection(Math.PI + rotation);
					dim.DimensionLineLocation = m.Transform(roofCorner1) + textLineHeight * 3 * (Vector3D)direction;
					dim.Rotation = Math.PI * 0.5 + rotation;
					layout.Entities.Add(dim);
				}

				// Right gable extension dimension.
				if (building.RightWall.EffectiveGableExtension > 0)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					// The right gable extension is the mirror case past +L/2, anchored the same
					// way at the roof's minimum X.
					Point3D dp1 = new Point3D(-halfWidth, halfLength + building.RightWall.EffectiveGableExtension, 0);
					Point3D dp2 = new Point3D(-halfWidth, halfLength, 0);
					Point3D roofCorner1 = new Point3D(roofXYBounds.Corner1.X, 0.5 * (dp1.Y + dp2.Y), 0);
					dim.ExtensionLine1StartPoint = m.Transform(dp1);
					dim.ExtensionLine2StartPoint = m.Transform(dp2);
					Vector2D direction = GetDirection(Math.PI + rotation);
					dim.DimensionLineLocation = m.Transform(roofCorner1) + textLineHeight * 3 * (Vector3D)direction;
					dim.Rotation = Math.PI * 0.5 + rotation;
					layout.Entities.Add(dim);
				}

				// Front skirt dimension.
				double frontSkirtExtension = building.BackWall.GetMaxEaveExtension();
				// The back wall's largest eave extension is measured outward from -W/2 at Y =
				// +L/2, and the front wall's outward from +W/2 in the next block. Both are
				// anchored at the roof's maximum Y. On a turned view, the two extension points are
				// passed in reverse order.
				if (frontSkirtExtension > 0)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D dp1 = new Point3D(-halfWidth - frontSkirtExtension, halfLength, 0);
					Point3D dp2 = new Point3D(-halfWidth, halfLength, 0);
					Point3D roofCorner1 = new Point3D(0.5 * (dp1.X + dp2.X), roofXYBounds.Corner2.Y, 0);
					if (rotated)
					{
						MathUtil.Swap(ref dp1, ref dp2);
					}
					dim.ExtensionLine1StartPoint = m.Transform(dp1);
					dim.ExtensionLine2StartPoint = m.Transform(dp2);
					Vector2D v = GetDirection(Math.PI * 0.5 + rotation);
					dim.DimensionLineLocation = m.Transform(roofCorner1) + textLineHeight * 3 * (Vector3D)v;
					dim.Rotation = rotation;
					layout.Entities.Add(dim);
				}

				// Back skirt dimension.
				double backSkirtExtension = building.FrontWall.GetMaxEaveExtension();
				if (backSkirtExtension > 0)
				{
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);

					Point3D dp1 = new Point3D(halfWidth, halfLength, 0);
					Point3D dp2 = new Point3D(halfWidth + backSkirtExtension, halfLength, 0);
					Point3D roofCorner1 = new Point3D(0.5 * (dp1.X + dp2.X), roofXYBounds.Corner2.Y, 0);

					if (rotated)
					{
						MathUtil.Swap(ref dp1, ref dp2);
					}
					dim.ExtensionLine1StartPoint = m.Transform(dp1);
					dim.ExtensionLine2StartPoint = m.Transform(dp2);
					Vector2D v = GetDirection(Math.PI * 0.5 + rotation);
					dim.DimensionLineLocation = m.Transform(roofCorner1) + textLineHeight * 3 * (Vector3D)v;
					dim.Rotation = rotation;
					layout.Entities.Add(dim);
				}

				// Inset dimensions.
				if (building.NrOfLeftInsetBays > 0)
				{
					// An inset label is centered at X 0, halfway into the inset width from the
					// building end: from -L/2 here, and from +L/2 for the right inset.
					Point3D position = new Point3D(0, -halfLength + 0.5 * building.GetLeftInsetWidth(), 0);
					DxfText insetText = new DxfText(ALTENOR.Properties.Resources.InsetString, m.Transform(position), textHeight);
					insetText.AlignmentPoint2 = insetText.AlignmentPoint1;
					insetText.HorizontalAlignment = TextHorizontalAlignment.Center;
					insetText.VerticalAlignment = TextVerticalAlignment.Middle;
					layout.Entities.Add(insetText);
				}

				if (building.NrOfRightInsetBays > 0)
				{
					Point3D position = new Point3D(0, halfLength - 0.5 * building.GetRightInsetWidth(), 0);
					DxfText insetText = new DxfText(ALTENOR.Properties.Resources.InsetString, m.Transform(position), textHeight);
					insetText.AlignmentPoint2 = insetText.AlignmentPoint1;
					insetText.HorizontalAlignment = TextHorizontalAlignment.Center;
					insetText.VerticalAlignment = TextVerticalAlignment.Middle;
					layout.Entities.Add(insetText);
				}

				// Wall names go four text heights outside the middle of each roof-bounds edge.
				// Each name is center-aligned, and its rotation and top or bottom alignment are
				// chosen separately for the turned and unturned views.
				dimWidthOffset = 4.0 * textHeight;

				// Wall description texts.
				Point3D textPosition;
				DxfText text;

				textPosition = m.Transform(new Point3D(0, roofXYBounds.Corner1.Y, 0)) + dimWidthOffset * (Vector3D)GetDirection(leftRotation);
				text = new DxfText(ALTENOR.Properties.Resources.LeftWallDescription, textPosition, textHeight);
				text.AlignmentPoint2 = text.AlignmentPoint1;
				text.HorizontalAlignment = TextHorizontalAlignment.Center;
				if (rotated)
				{
					text.VerticalAlignment = TextVerticalAlignment.Bottom;
					text.Rotation = Math.PI * 0.5;
				}
				else
				{
					text.VerticalAlignment = TextVerticalAlignment.Top;
					text.Rotation = 0.0;
				}
				layout.Entities.Add(text);

				textPosition = m.Transform(new Point3D(0, roofXYBounds.Corner2.Y, 0)) + dimWidthOffset * (Vector3D)GetDirection(rightRotation);
				text = new DxfText(ALTENOR.Properties.Resources.RightWallDescription, textPosition, textHeight);
				text.AlignmentPoint2 = text.AlignmentPoint1;
				text.HorizontalAlignment = TextHorizontalAlignment.Center;
				if (rotated)
				{
					text.VerticalAlignment = TextVerticalAlignment.Top;
					text.Rotation = Math.PI * 0.5;
				}
				else
				{
					text.VerticalAlignment = TextVerticalAlignment.Bottom;
					text.Rotation = 0.0;
				}
				layout.Entities.Add(text);

				textPosition = m.Transform(new Point3D(roofXYBounds.Corner1.X, 0, 0)) + dimWidthOffset * (Vector3D)GetDirection(bottomRotation);
				text = new DxfText(ALTENOR.Properties.Resources.BackWallDescription, textPosition, textHeight);
				text.AlignmentPoint2 = text.AlignmentPoint1;
				text.HorizontalAlignment = TextHorizontalAlignment.Center;
				text.VerticalAlignment = TextVerticalAlignment.Bottom;
				if (rotated)
				{
					text.Rotation = 0.0;
				}
				else
				{
					text.Rotation = Math.PI * 0.5;
				}
				layout.Entities.Add(text);

				textPosition = m.Transform(new Point3D(roofXYBounds.Corner2.X, 0, 0)) + dimWidthOffset * (Vector3D)GetDirection(topRotation);
				text = new DxfText(ALTENOR.Properties.Resources.FrontWallDescription, textPosition, textHeight);
				text.AlignmentPoint2 = text.AlignmentPoint1;
				text.HorizontalAlignment = TextHorizontalAlignment.Center;
				text.VerticalAlignment = TextVerticalAlignment.Top;
				if (rotated)
				{
					text.Rotation = 0.0;
				}
				else
				{
					text.Rotation = Math.PI * 0.5;
				}
				layout.Entities.Add(text);

				// Door and window numbers, the legend row and column, and the item count are
				// shared by reference across the four walls. Numbering therefore continues d1, d2…
				// and w1, w2… in the order left, front, right, back. The row starts past the
				// per-column limit, so the first item opens column 0 with a header row.
				int nextDoorId = 1;
				int nextWindowId = 1;
				int legendNextLineNo = legendNoOfLinesPerColumn + 1;
				int legendNextColumnNo = -1;
				int legendItemCount = 0;
				double legendColumnWidth = 25.0 * textHeight;
				// This page's block is named "Legend" and added to the model before it is filled;
				// the wall pages name theirs "Legend " plus the layout name.
				DxfBlock legendBlock = new DxfBlock("Legend");
				model.Blocks.Add(legendBlock);

				// These wall transforms match those in DrawFloorInternal but start from the paper
				// transform m. Labels therefore land next to the openings drawn in model space.
				DrawWallOpeningDimensions(
					building.LeftWall,
					m * Transformation4D.Translation(-halfWidth, -halfLength + building.FrontWall.Left, 0) * Transformation4D.RotateZ(0.0),
					leftRotation,
					legendBlock,
					legendColumnWidth,
					ref nextDoorId,
					ref nextWindowId,
					ref legendNextLineNo,
					ref legendNextColumnNo,
					ref legendItemCount);
				DrawWallOpeningDimensions(
					building.FrontWall,
					m * Transformation4D.Translation(+halfWidth, -halfLength, 0) * Transformation4D.RotateZ(Math.PI * 0.5),
					topRotation,
					legendBlock,
					legendColumnWidth,
					ref nextDoorId,
					ref nextWindowId,
					ref legendNextLineNo,
					ref legendNextColumnNo,
					ref legendItemCount);
				DrawWallOpeningDimensions(
					building.RightWall,
					m * Transformation4D.Translation(+halfWidth, -halfLength + building.FrontWall.Right, 0) * Transformation4D.RotateZ(Math.PI),
					rightRotation,
					legendBlock,
					legendColumnWidth,
					ref nextDoorId,
					ref nextWindowId,
					ref legendNextLineNo,
					ref legendNextColumnNo,
					ref legendItemCount);
				DrawWallOpeningDimensions(
					building.BackWall,
					m * Transformation4D.Translation(-halfWidth, +halfLength, 0) * Transformation4D.RotateZ(Math.PI * 1.5),
					bottomRotation,
					legendBlock,
					legendColumnWidth,
					ref nextDoorId,
					ref nextWindowId,
					ref legendNextLineNo,
					ref legendNextColumnNo,
					ref legendItemCount);

				// Partition wall openings share the legend rows and columns but number themselves
				// pd and pw from 1.
				DrawPartitionWallOpeningDimensions(
					building,
					m,
					rotation,
					legendBlock,
					legendColumnWidth,
					ref legendNextLineNo,
					ref legendNextColumnNo,
					ref legendItemCount);

				// The table is drawn only if at least one item was counted.
				DrawLegendItems(legendColumnWidth, legendBlock, legendNextLineNo, legendNextColumnNo, legendItemCount);
			}

			private void DrawPartitionWallOpeningDimensions(
				Building building,
				Matrix4D buildingToPaperSpaceTransform,
				double buildingRotation,
				DxfBlock legendBlock,
				double legendColumnWidth,
				ref int legendLineNo,
				ref int legendColumnNo,
				ref int itemCount)
			{
				// Doors with a sill of exactly 0 are listed first as pd1, pd2…, then openings with
				// any other sill as pw; numbering continues across partition walls. Each label
				// sits two text heights from the opening center, in the direction of the wall's
				// turn plus the view turn plus 90°.
				int doorId = 1;
				int windowId = 1;
				foreach (PartitionWall partitionWall in building.PartitionWalls)
				{
					// GetWallToBuildingTransform places partition-wall meters in building
					// coordinates before m takes them to paper.
					Matrix4D wallToPaperSpaceTransform = buildingToPaperSpaceTransform * partitionWall.GetWallToBuildingTransform();
					double rotation = buildingRotation + partitionWall.GetRotation() + Math.PI * 0.5;
					foreach (PartitionWallFramedOpening openingEntity in partitionWall.FramedOpenings)
					{
						if (openingEntity.SillHeight == 0.0)
						{
							AddColumnHeaderIfNeeded(legendBlock, legendColumnWidth, ref legendLineNo, ref legendColumnNo);

							LegendItem legendItem = new LegendItem(openingEntity, "pd" + doorId, DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Top * meterToAutocadScaling));
							objectToLegendItem.Add(openingEntity, legendItem);
							++doorId;

							double left = openingEntity.Offset;
							double right = left + openingEntity.Width;
							Point3D pos = new Point3D(0.5 * (left + right), 0, 0);
							Point3D legendObjectPosition = wallToPaperSpaceTransform.Transform(pos) + 2.0 * textHeight * (Vector3D)GetDirection(0.0 + rotation);
							AddLegendLineToDrawing(legendBlock, legendLineNo, legendColumnNo, legendColumnWidth, legendItem, legendObjectPosition);
							legendLineNo++;
						}
					}

					foreach (PartitionWallFramedOpening openingEntity in partitionWall.FramedOpenings)
					{
						if (openingEntity.SillHeight != 0.0)
						{
							AddColumnHeaderIfNeeded(legendBlock, legendColumnWidth, ref legendLineNo, ref legendColumnNo);

							LegendItem legendItem = new LegendItem(openingEntity, "pw" + windowId, DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, (openingEntity.Top - openingEntity.SillHeight) * meterToAutocadScaling) + " (sill: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.SillHeight * meterToAutocadScaling) + ")");
							objectToLegendItem.Add(openingEntity, legendItem);
							++windowId;

							double left = openingEntity.Offset;
							double right = left + openingEntity.Width;
							Point3D pos = new Point3D(0.5 * (left + right), 0, 0);
							Point3D legendObjectPosition = wallToPaperSpaceTransform.Transform(pos) + 2.0 * textHeight * (Vector3D)GetDirection(0.0 + rotation);
							AddLegendLineToDrawing(legendBlock, legendLineNo, legendColumnNo, legendColumnWidth, legendItem, legendObjectPosition);
							++legendLineNo;
						}

						// The item count rises once per framed opening in this second pass, for
						// doors and windows alike.
						++itemCount;
					}
				}
			}

			private void DrawWallOpeningDimensions(Wall wall, Matrix4D wallSpaceToPaperSpaceTransform,
				double rotation, DxfBlock legendBlock, double legendColumnWidth, ref int doorId,
				ref int windowId, ref int legendLineNo, ref int legendColumnNo, ref int itemCount)
			{
				// Doors are listed across all bays first, then windows, so every door of a wall
				// comes before its windows in the table. A sill of exactly 0 counts as a door,
				// above 0 as a window, and a negative sill falls in neither group; inset bays are
				// included. Each label sits two text heights from the opening center on the wall
				// line, along the side's outward direction.
				double left = 0;
				foreach (Bay bay in wall.Bays)
				{
					foreach (FramedOpening openingEntity in bay.FramedOpenings)
					{
						if (openingEntity.SillHeight == 0.0)
						{
							AddColumnHeaderIfNeeded(legendBlock, legendColumnWidth, ref legendLineNo, ref legendColumnNo);

							// The door text reads width x top. Each length is multiplied by the
							// unit scaling and formatted by the dimension style overrides, so
							// imperial pages show architectural units.
							LegendItem legendItem = new LegendItem(openingEntity, "d" + doorId, DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Top * meterToAutocadScaling));
							objectToLegendItem.Add(openingEntity, legendItem);
							++doorId;
							++itemCount;

							double openingLeft = left + openingEntity.Offset;
							double openingRight = openingLeft + openingEntity.Width;
							Point3D pos = new Point3D(0.5 * (openingLeft + openingRight), 0, 0);
							Point3D legendObjectPosition = wallSpaceToPaperSpaceTransform.Transform(pos) + 2.0 * textHeight * (Vector3D)GetDirection(0.0 + rotation);
							AddLegendLineToDrawing(legendBlock, legendLineNo, legendColumnNo, legendColumnWidth, legendItem, legendObjectPosition);
							legendLineNo++;
						}
					}
					left += bay.EffectiveWidth;
				}

				left = 0;
				foreach (Bay bay in wall.Bays)
				{
					foreach (FramedOpening openingEntity in bay.FramedOpenings)
					{
						if (openingEntity.SillHeight > 0.0)
						{
							AddColumnHeaderIfNeeded(legendBlock, legendColumnWidth, ref legendLineNo, ref legendColumnNo);

							// The window text reads width x (top minus sill), then the sill in
							// parentheses. For example, top 2.1 and sill 0.9 give a height of 1.2.
							LegendItem legendItem = new LegendItem(openingEntity, "w" + windowId, DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, (openingEntity.Top - openingEntity.SillHeight) * meterToAutocadScaling) + " (sill: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.SillHeight * meterToAutocadScaling) + ")");
							objectToLegendItem.Add(openingEntity, legendItem);
							++windowId;
							++itemCount;

							double openingLeft = left + openingEntity.Offset;
							double openingRight = openingLeft + openingEntity.Width;
							Point3D pos = new Point3D(0.5 * (openingLeft + openingRight), 0, 0);
							Point3D legendObjectPosition = wallSpaceToPaperSpaceTransform.Transform(pos) + 2.0 * textHeight * (Vector3D)GetDirection(0.0 + rotation);
							AddLegendLineToDrawing(legendBlock, legendLineNo, legendColumnNo, legendColumnWidth, legendItem, legendObjectPosition);
							++legendLineNo;
						}
					}
					left += bay.EffectiveWidth;
				}
			}

			private void AddColumnHeaderIfNeeded(DxfBlock legendBlock, double legendColumnWidth, ref int legendLineNo, ref int legendColumnNo)
			{
				// Once the row passes the per-column limit, a new column starts with a header at
				// row 0, and items continue from row 1. With 5 rows per column, the first call
				// moves from column -1 to 0, and each column then holds 5 items.
				if (legendLineNo > legendNoOfLinesPerColumn)
				{
					legendLineNo = 0;
					++legendColumnNo;
					AddLegendLineToDrawing(legendBlock, legendLineNo, legendColumnNo, legendColumnWidth, new LegendItem(null, ALTENOR.Properties.Resources.PartIdTableHeaderString, ALTENOR.Properties.Resources.PartDescriptionHeaderString), null);
					++legendLineNo;
				}
			}

			private void ResizeViewport()
			{
				// Two text widths left and right, and six text lines at top and bottom.
				ResizeViewport(textWidthEstimate * 2, textWidthEstimate * 2, textLineHeight * 6, textLineHeight * 6);
			}
		}

		/// <summary>
		/// The setup order matters. The dimension style and unit scaling come before
		/// FillInformationFields, which formats the building size through them, and the legend
		/// marker is taken out before any page draws a legend.
		/// </summary>
		protected DxfApprovalDrawingCreator(DxfLayout layout,
			Job job, Building building, int pageNumber, int pageCount,
			Dictionary<string, string> replacementStrings,
			params object[] infoProviders)
		{
			model = layout.Model;
			this.job = job;
			this.building = building;
			this.pageNumber = pageNumber;
			this.pageCount = pageCount;
			this.replacementStrings = replacementStrings;
			this.infoProviders = infoProviders;
			this.layout = layout;
			viewport = null;
			// Only the first viewport with id 2 is used, and it is given Status 1. Without such a
			// viewport, viewport stays null.
			foreach (DxfViewport vp in layout.Viewports)
			{
				if (vp.Id == 2)
				{
					viewport = vp;
					vp.Status = 1;
					break;
				}
			}
			// The header dimension style is changed in place. These settings, and the linear scale
			// factor set later in ResizeViewport, therefore apply to every dimension that uses it.
			dimStyle = model.Header.DimensionStyle;
			dimStyle.TextInsideExtensions = true;
			dimStyleOverrides = model.Header.DimensionStyleOverrides;

			meterToAutocadScaling = 1.0;

			if (job.MeasurementsSystem == MeasurementsSystem.Imperial)
			{
				// 100 / 2.54 ≈ 39.37 drawing units per meter, so imperial drawing units are inches
				// and dimensions use architectural format. Metric keeps meters with decimal
				// format.
				meterToAutocadScaling = (1.0 / 2.54) * 100.0;
				baseMeterToAutocadTransform = Transformation4D.Scaling(meterToAutocadScaling);
				dimStyle.LinearUnitFormat = WW.Cad.Model.LinearUnitFormat.Architectural;
			}
			else
			{
				meterToAutocadScaling = 1.0;
				baseMeterToAutocadTransform = Matrix4D.Identity;
				dimStyle.LinearUnitFormat = WW.Cad.Model.LinearUnitFormat.Decimal;
			}

			meterToAutocadTransform = baseMeterToAutocadTransform;
			// The line type scale follows the unit scaling, so the dotted pattern keeps its length
			// in meters in both systems. For example, its 0.2 dash becomes about 7.87 drawing
			// units under imperial.
			model.Header.LineTypeScale = meterToAutocadScaling;

			textHeight = dimStyle.GetEffectiveTextHeight();
			// Text sizes derive from the dimension text height. A height of 2.5 gives a line
			// height of 3.5 and a width estimate of 17.5, the units used for every paper-space
			// margin and offset.
			textLineHeight = textHeight * 1.4;
			textWidthEstimate = 7.0 * textHeight;

			// Create dotted line type.
			if (!model.LineTypes.TryGetValue("dotted", out lineTypeDotted))
			{
				// A template's own "dotted" line type is kept. Otherwise a 0.2 dash with a 0.1 gap
				// is added; the negative value marks the gap.
				lineTypeDotted = new DxfLineType("dotted", new double[] { 0.2, -0.1, });
				model.LineTypes.Add(lineTypeDotted);
			}

			// The replacer formats lengths with the same measurement system, style and scaling.
			// Caller strings are added here, and the title-block fields follow in
			// FillInformationFields.
			textReplacer = new TextReplacer(job.MeasurementsSystem, dimStyle, meterToAutocadScaling);
			if (replacementStrings != null)
			{
				foreach (string key in replacementStrings.Keys)
				{
					textReplacer.AddReplaceString(key, replacementStrings[key]);
				}
			}

			// Runs before any legend is drawn: it takes the marker out of the layout and may
			// change the rows per legend column.
			GetAndRemoveLegendMark();
			FillInformationFields();
		}

		/// <summary>
		/// Reads the template embedded in this assembly; GetManifestResourceStream returns null
		/// when no resource has that name.
		/// </summary>
		public static DxfModel GetGuiDrawingTemplateDxfModel()
		{
			DxfModel model = DxfReader.Read(Assembly.GetExecutingAssembly().GetManifestResourceStream("ALTENOR.Resources.GuiDrawingTemplate.dxf"));
			return model;
		}

		public Building Building
		{
			get
			{
				return building;
			}
		}

		public DxfModel Model
		{
			get
			{
				return model;
			}
		}

		public DxfLayout Layout
		{
			get
			{
				return layout;
			}
		}

		public DxfViewport Viewport
		{
			get
			{
				return viewport;
			}
		}

		public DxfDimensionStyle DimStyle
		{
			get
			{
				return dimStyle;
			}
		}

		public double TextHeight
		{
			get
			{
				return textHeight;
			}
		}

		public Matrix4D BaseMeterToAutocadTransform
		{
			get
			{
				return baseMeterToAutocadTransform;
			}
		}

		/// <summary>
		/// Floor replaces this value to turn the view, and every TransformToAcad call reads the
		/// current value.
		/// </summary>
		public Matrix4D MeterToAutocadTransform
		{
			get
			{
				return meterToAutocadTransform;
			}
			set
			{
				meterToAutocadTransform = value;
			}
		}

		/// <summary>
		/// Chooses which model-bounds point ResizeViewport pins to which paper point. Left pins the
		/// model's minimum X to the left margin, Center pins the two centers together, and Right
		/// pins the maximum X to the right margin.
		/// </summary>
		public HorizontalAlignment ModelHorizontalAlignment
		{
			get
			{
				return modelHorizontalAlignment;
			}
			set
			{
				modelHorizontalAlignment = value;
			}
		}

		/// <summary>
		/// The same choice for Y: the bottom, center or top of the model bounds is pinned to the
		/// bottom margin, the paper center or the top margin.
		/// </summary>
		public VerticalAlignment ModelVerticalAlignment
		{
			get
			{
				return modelVerticalAlignment;
			}
			set
			{
				modelVerticalAlignment = value;
			}
		}

		/// <summary>
		/// When true, the opening dimension chain also breaks at every bay boundary.
		/// </summary>
		public bool ShowBayLinesInOpeningDimensions
		{
			get
			{
				return showBayLinesInOpeningDimensions;
			}
			set
			{
				showBayLinesInOpeningDimensions = value;
			}
		}

		/// <summary>
		/// When false, GenerateLegend leaves out all canopy rows.
		/// </summary>
		public bool ShowCanopyLegend
		{
			get
			{
				return showCanopyLegend;
			}
			set
			{
				showCanopyLegend = value;
			}
		}

		/// <summary>
		/// When false, every wall and wainscot hatch is drawn black instead of in its colour.
		/// </summary>
		public bool ColorWallPanels
		{
			get
			{
				return colorWallPanels;
			}
			set
			{
				colorWallPanels = value;
			}
		}

		public TextReplacer TextReplacer
		{
			get
			{
				return textReplacer;
			}
		}

		public DxfLineType LineTypeDotted
		{
			get
			{
				return lineTypeDotted;
			}
		}

		/// <summary>
		/// Unit vector at an angle in radians: 0 gives (1,0), π/2 gives (0,1), and π gives (-1,0).
		/// </summary>
		public static Vector2D GetDirection(double rotation)
		{
			return new Vector2D(Math.Cos(rotation), Math.Sin(rotation));
		}

		/// <summary>
		/// Colour for partition walls that fail validation.
		/// </summary>
		public System.Drawing.Color ErrorColor
		{
			get
			{
				return errorColor;
			}
			set
			{
				errorColor = value;
			}
		}

		public System.Drawing.Color PartitionWallColor
		{
			get
			{
				return partitionWallColor;
			}
			set
			{
				partitionWallColor = value;
			}
		}

		/// <summary>
		/// Hands the info providers to the replacer; this is called at the end of
		/// FillInformationFields.
		/// </summary>
		public void AddReplacementStrings()
		{
			textReplacer.AddReplaceStrings(infoProviders);
		}

		public void ReplaceTexts()
		{
			textReplacer.ReplaceAll(model, layout);
		}

		/// <summary>
		/// Canopies are the only part drawn by this shared step for every wall view.
		/// </summary>
		protected void DrawWallCommonParts(Wall wall)
		{
			DrawCanopies(wall);
		}

		/// <summary>
		/// Fits the model's bounds into the viewport minus the margins. The paper rectangle is
		/// centered on 0: for a 400 by 280 viewport with margins 35, 35, 49 and 21, its corners are
		/// (-165, -119) and (165, 91). The alignment settings pick the model point and paper point
		/// that must coincide, and the scale transform built from them sets the view center, the
		/// view height and the dimension scale.
		/// </summary>
		protected void ResizeViewport(double marginLeft, double marginRight, double marginTop, double marginBottom)
		{
			// Size the viewport.
			if (viewport != null)
			{
				BoundsCalculator calc = new BoundsCalculator();
				calc.GetBounds(model);
				Bounds3D modelBounds = calc.Bounds;

				Point3D paperCorner1 = new Point3D(-viewport.Size.X * 0.5 + marginLeft, -viewport.Size.Y * 0.5 + marginBottom, 0);
				Point3D paperCorner2 = new Point3D(viewport.Size.X * 0.5 - marginRight, viewport.Size.Y * 0.5 - marginTop, 0);
				Point3D paperCenter = (Point3D)((((Vector3D)paperCorner1) + ((Vector3D)paperCorner2)) * 0.5);

				double scale;
				Point3D worldCenter = Point3D.Zero;
				Point3D destCenter = Point3D.Zero;
				switch (modelHorizontalAlignment)
				{
					case HorizontalAlignment.Left:
						worldCenter.X = modelBounds.Corner1.X;
						destCenter.X = paperCorner1.X;
						break;
					case HorizontalAlignment.Center:
						worldCenter.X = modelBounds.Center.X;
						destCenter.X = paperCenter.X;
						break;
					case HorizontalAlignment.Right:
						worldCenter.X = modelBounds.Corner2.X;
						destCenter.X = paperCorner2.X;
						break;
				}
				switch (modelVerticalAlignment)
				{
					case VerticalAlignment.Bottom:
						worldCenter.Y = modelBounds.Corner1.Y;
						destCenter.Y = paperCorner1.Y;
						break;
					case VerticalAlignment.Center:
						worldCenter.Y = modelBounds.Center.Y;
						destCenter.Y = paperCenter.Y;
						break;
					case VerticalAlignment.Top:
						worldCenter.Y = modelBounds.Corner2.Y;
						destCenter.Y = paperCorner2.Y;
						break;
				}
				Matrix4D matrix = WW.Cad.Base.DxfUtil.GetScaleTransform(
					modelBounds.Corner1, modelBounds.Corner2,
					worldCenter,
					paperCorner1, paperCorner2,
					destCenter, out scale);
				Matrix4D inverseMatrix = matrix.GetInverse();

				// Center on world center.
				viewport.ViewCenter = inverseMatrix.TransformTo2D(Point3D.Zero);
				// The view height in model units is the viewport height divided by the scale. For
				// example, 280 paper units at scale 5 show 56 model units.
				viewport.ViewHeight = viewport.Size.Y / scale;

				// Dimensions must have the correct scale.
				dimStyle.LinearScaleFactor = -1.0 / scale;
			}
		}

		protected void FillInformationFields()
		{
			string eaveString;
			// The two eave heights count as equal within 1e-5, which gives a single "eave height"
			// entry. Otherwise the back wall's is given as the left and the front wall's as the
			// right.
			if (MathUtil.AreApproxEqual(building.BackWall.EffectiveEaveHeight, building.FrontWall.EffectiveEaveHeight,
				1e-05))
			{
				eaveString = "eave height: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, building.BackWall.EffectiveEaveHeight * meterToAutocadScaling);
			}
			else
			{
				eaveString = "left eave height: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, building.BackWall.EffectiveEaveHeight * meterToAutocadScaling) + ", right eave height: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, building.FrontWall.EffectiveEaveHeight * meterToAutocadScaling);
			}
			// The size field reads width x length x eave text, then the peak height. Every length
			// is multiplied by the unit scaling before formatting.
			SetField(SizeMarker, DxfDimension.GetLinearMeasurementText(dimStyleOverrides, building.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, building.Length * meterToAutocadScaling) + " x " + eaveString + ", peak height: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, building.GetRoofPeakHeight() * meterToAutocadScaling));
			SetField(DrawnByMarker, string.Empty);
			SetField(CheckedByMarker, string.Empty);
			SetField(ScaleMarker, Resources.NoneString);
			// The sheet field is the page number over the page count, for example "3/7".
			SetField(SheetNoMarker, pageNumber.ToString() + "/" + pageCount.ToString());
			AddReplacementStrings();
		}

		/// <summary>
		/// Registers the value with the replacer. Texts change on the next ReplaceTexts, so the
		/// page methods set fields before calling it.
		/// </summary>
		private void SetField(string marker, string value)
		{
			textReplacer.AddReplaceString(marker, value);
		}

		/// <summary>
		/// Collects cut positions along the wall: the wall start (or every bay start when bay lines
		/// are shown), the wall width, both edges of each framed opening, and both edges of a bay
		/// with a wide opening. The sorted list gives a chain of dimensions between neighbours,
		/// with text turned 90°. For example, a 10 m single-bay wall with an opening at offset 2
		/// and 3 wide gives 0, 2, 5, 10 and dimensions of 2, 3 and 5. wallLeft shifts the chain in
		/// X, and the two dy values move the extension lines and the dimension line in paper units.
		/// </summary>
		protected void AddOpeningDimensions(Wall wall, Matrix4D m, double wallLeft, double dyExtensionLinePaperSpace, double dyDimensionLinePaperSpace)
		{
			double left = 0.0;

			List<double> cutIntervals = new List<double>();
			double cutX = 0.0;
			if (showBayLinesInOpeningDimensions)
			{
				foreach (Bay bay in wall.Bays)
				{
					cutIntervals.Add(cutX);
					cutX += bay.EffectiveWidth;
				}
			}
			else
			{
				cutIntervals.Add(0.0);
			}
			cutIntervals.Add(wall.Width);

			foreach (Bay bay in wall.Bays)
			{
				double right = left + bay.EffectiveWidth;

				EndWallBay endWallBay = bay as EndWallBay;
				// A wide opening makes its whole bay one cut, so framed openings in that bay are
				// not listed. Inset bays are listed like any other.
				if (endWallBay != null  &&  endWallBay.WideOpening != null)
				{
					CutIntervals(cutIntervals, left, right);
				}
				else
				{
					foreach (FramedOpening framedOpening in bay.FramedOpenings)
					{
						double openingLeft = left + framedOpening.Offset;
						double openingRight = openingLeft + framedOpening.Width;
						CutIntervals(cutIntervals, openingLeft, openingRight);
					}
				}

				left = right;
			}
			cutIntervals.Sort();

			// With only the wall start and the width in the list, no chain is drawn.
			if (cutIntervals.Count > 2)
			{
				double intP1 = cutIntervals[0];
				for (int i = 1; i < cutIntervals.Count; ++i)
				{
					double intP2 = cutIntervals[i];
					DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
					Point3D p1 = new Point3D(wallLeft + intP1, 0, 0);
					Point3D p2 = new Point3D(wallLeft + intP2, 0, 0);
					Point3D wallCenter = new Point3D(0.5 * (p1.X + p2.X), 0, 0);
					// Extension lines start dyExtensionLinePaperSpace above the mapped ground
					// point, and the dimension line sits dyDimensionLinePaperSpace from the
					// segment's middle.
					dim.ExtensionLine1StartPoint = m.Transform(p1) + new Vector3D(0, dyExtensionLinePaperSpace, 0);
					dim.ExtensionLine2StartPoint = m.Transform(p2) + new Vector3D(0, dyExtensionLinePaperSpace, 0);
					dim.DimensionLineLocation = m.Transform(wallCenter) + new Vector3D(0, dyDimensionLinePaperSpace, 0);
					dim.DimensionStyleOverrides.TextInsideExtensions = true;
					dim.TextRotation = Math.PI * 0.5;
					layout.Entities.Add(dim);
					intP1 = intP2;
				}
			}
		}

		/// <summary>
		/// For each bay with an elevation above 0, except inset side-wall bays, this adds a
		/// vertical dimension from the ground up to the elevation at the bay's middle. X advances
		/// by each bay's Width.
		/// </summary>
		protected void AddBayElevationDimensions(Wall wall, Matrix4D m, double wallLeft)
		{
			double left = 0.0;
			foreach (Bay bay in wall.Bays)
			{
				SideWallBay sideWallBay = bay as SideWallBay;
				if (sideWallBay == null  ||  !sideWallBay.IsInset)
				{
					double elevation = bay.Elevation;
					if (elevation > 0.0)
					{
						DxfDimension.Linear dim = new DxfDimension.Linear(dimStyle);
						Point3D p1 = new Point3D(wallLeft + left + 0.5 * bay.Width, 0, 0);
						Point3D p2 = new Point3D(p1.X, elevation, 0);
						Point3D wallCenter = p1;
						dim.ExtensionLine1StartPoint = m.Transform(p1);
						dim.ExtensionLine2StartPoint = m.Transform(p2);
						dim.DimensionLineLocation = m.Transform(wallCenter);
						dim.DimensionStyleOverrides.TextInsideExtensions = false;
						dim.Rotation = Math.PI * 0.5;
						layout.Entities.Add(dim);
					}
				}

				left += bay.Width;
			}
		}

		/// <summary>
		/// Adds each value not already present. List.Contains uses exact equality, so positions
		/// that differ only by rounding are both kept.
		/// </summary>
		private void CutIntervals(List<double> points, params double[] newPoints)
		{
			foreach (double v in newPoints)
			{
				if (!points.Contains(v))
				{
					points.Add(v);
				}
			}
		}
		#region Wall face drawing.

		/// <summary>
		/// Subtracts opening rectangles from the given wall contours with a tolerance of 1e-5. x
		/// starts as the wall's offset and then tracks each bay's left edge. A wide opening removes
		/// its whole bay from the ground up to the wedge top, and framed openings remove sill to
		/// top over their width. Zero-width or zero-height openings, and every inset side-wall bay,
		/// remove nothing.
		/// </summary>
		protected static List<Polygon2D> CutoutOpeningsFromWallFace(Wall wall, double x, IList<Polygon2D> wallContourPolygons)
		{
			List<Polygon2D> wallOpeningPolygons = new List<Polygon2D>();

			foreach (Bay bay in wall.Bays)
			{
				double right = x + bay.EffectiveWidth;

				EndWallBay endWallBay = bay as EndWallBay;
				SideWallBay sideWallBay = bay as SideWallBay;
				if (sideWallBay == null  ||  !sideWallBay.IsInset)
				{
					if (endWallBay != null  &&  endWallBay.WideOpening != null)
					{
						WideOpening wideOpening = endWallBay.WideOpening;
						if (x != right  &&  wideOpening.ClearOpeningHeight != 0)
						{
							double wideOpeningTop = wideOpening.WedgeTop;
							Polygon2D wideOpeningPolygon = new Polygon2D(
								new Point2D(right, 0.0),
								new Point2D(right, wideOpeningTop),
								new Point2D(x, wideOpeningTop),
								new Point2D(x, 0.0));
							wallOpeningPolygons.Add(wideOpeningPolygon);
						}
					}
					else
					{
						foreach (FramedOpening framedOpening in bay.FramedOpenings)
						{
							double openingLeft = x + framedOpening.Offset;
							double openingRight = openingLeft + framedOpening.Width;
							if (openingLeft != openingRight  &&  framedOpening.Top != framedOpening.SillHeight)
							{
								Polygon2D windowOpeningPolygon = new Polygon2D(
									new Point2D(openingRight, framedOpening.SillHeight),
									new Point2D(openingRight, framedOpening.Top),
									new Point2D(openingLeft, framedOpening.Top),
									new Point2D(openingLeft, framedOpening.SillHeight));
								wallOpeningPolygons.Add(windowOpeningPolygon);
							}
						}
					}
				}
				
				x = right;
			}

			List<Polygon2D> wallFacePolygons = Polygon2D.GetDifference(wallContourPolygons, wallOpeningPolygons, 1e-05);
			return wallFacePolygons;
		}

		/// <summary>
		/// Draws the parts of columns and opening frames that no sheeting covers, by intersecting
		/// their rectangles with the wall's unsheeted contours. Columns are ColumnWidth wide and
		/// reach from the ground to the roof peak height. On a lean-to building, the left wall
		/// skips its right column, the right wall skips its left column, and the front wall draws
		/// its columns dotted.
		/// </summary>
		protected void DrawVisiblePartOfColumns(Wall wall, double x, bool drawInteriorColumnsIfWallOpen)
		{
			// Nothing is drawn when sheeting is shown, no bay is open, and either no bay is raised
			// or a wainscot covers the bottom.
			if (building.ShowWallSheeting(wall)  &&  (wall.GetMaxBayElevation() == 0  ||  building.WainscotHeight > 0)  &&  !wall.HasOpenBays())
			{
				// Column not visible.
				return;
			}

			// These sides lean up to the building so that part is not visible.
			bool drawLeftColumn = true;
			bool drawRightColumn = true;
			bool useDottedLine = false;
			if (wall.Side == Side.Left)
			{
				drawRightColumn = !building.IsLeanTo;
			}
			else if (wall.Side == Side.Right)
			{
				drawLeftColumn = !building.IsLeanTo;
			}
			else if (wall.Side == Side.Front)
			{
				useDottedLine = building.IsLeanTo;
			}

			List<Polygon2D> unsheetedWallContours = wall.GetUnsheetedWallContours();
			Matrix3D translationMatrix = Transformation3D.Translation(x, 0);

			// Transform unsheeted wall contours.
			foreach (Polygon2D unsheetedWallContour in unsheetedWallContours)
			{
				// Each unsheeted contour point is shifted by x, so the contours and the column
				// rectangles share one frame.
				for (int i = 0; i < unsheetedWallContour.Count; ++i)
				{
					unsheetedWallContour[i] = translationMatrix.Transform(unsheetedWallContour[i]);
				}
			}

			double height = building.GetRoofPeakHeight();

			bool firstColumn = true;
			double halfWidth = 0.5 * ColumnWidth;
			// Interior columns are considered when the caller asks for them or when sheeting is
			// shown.
			bool drawInteriorColumns = drawInteriorColumnsIfWallOpen || building.ShowWallSheeting(wall);
			Bay prevBay = null;
			foreach (Bay bay in wall.Bays)
			{
				double right = x + bay.EffectiveWidth;

				EndWallBay endWallBay = (bay as EndWallBay);
				SideWallBay sideWallBay = (bay as SideWallBay);

				double left = x;
				// A column is drawn at a bay's left edge if it is the first and the left column is
				// wanted, if it is interior and interior columns are wanted, or if the bay on
				// either side is open. The first column is moved half a width inward so it sits
				// inside the wall end.
				bool drawColumn =
					(firstColumn  &&  drawLeftColumn)  ||  (!firstColumn  &&  drawInteriorColumns)  ||  (prevBay != null  &&  prevBay.IsOpen)  ||  bay.IsOpen;
				if (firstColumn)
				{
					firstColumn = false;
					left += halfWidth;
				}
				if (drawColumn)
				{
					// Draw column part that is not covered by wall sheeting.
					Polygon2D columnSegmentPolygon = new Polygon2D(
						new Point2D(left - halfWidth, 0),
						new Point2D(left + halfWidth, 0),
						new Point2D(left + halfWidth, height),
						new Point2D(left - halfWidth, height));

					IList<Polygon2D> visibleColumnPolygons = Polygon2D.GetIntersection(unsheetedWallContours, new Polygon2D[] { columnSegmentPolygon });
					foreach (Polygon2D visibleColumnPolygon in visibleColumnPolygons)
					{
						DxfLwPolyline outline = new DxfLwPolyline(TransformToAcad(visibleColumnPolygon));
						outline.Closed = true;
						if (useDottedLine)
						{
							outline.LineType = lineTypeDotted;
						}
						model.Entities.Add(outline);
					}
				}

				// Inset side-wall bays and bays with a wide opening get no frames.
				if (!(sideWallBay != null  &&  sideWallBay.IsInset))
				{
					if (endWallBay != null  &&  endWallBay.WideOpening != null)
					{
						// Don't draw door frames for wide openings.
					}
					else
					{
						foreach (FramedOpening framedOpening in bay.FramedOpenings)
						{
							if (framedOpening.SillHeight == 0.0)
							{
								double openingLeft = x + framedOpening.Offset;
								double openingRight = openingLeft + framedOpening.Width;
								double openingLeftOutside = openingLeft - DoorFrameWidth;
								double openingRightOutside = openingRight + DoorFrameWidth;
								double openingTopOutside = framedOpening.Top + DoorFrameWidth;

								// Door frame.
								Polygon2D doorFrameLeftPolygon = new Polygon2D(
									new Point2D(openingLeft, 0),
									new Point2D(openingLeft, framedOpening.Top),
									new Point2D(openingRight, framedOpening.Top),
									new Point2D(openingRight, 0),
									new Point2D(openingRightOutside, 0),
									new Point2D(openingRightOutside, openingTopOutside),
									new Point2D(openingLeftOutside, openingTopOutside),
									new Point2D(openingLeftOutside, 0));

								// The door frame polygon runs up the inside of the opening, across
								// its top and down. It then returns around the outside,
								// DoorFrameWidth wider at both sides and the top, forming a U with
								// the bottom open.
								IList<Polygon2D> visibleDoorFramePolygons = Polygon2D.GetIntersection(unsheetedWallContours, new Polygon2D[] { doorFrameLeftPolygon });
								foreach (Polygon2D visibleDoorFramePolygon in visibleDoorFramePolygons)
								{
									DxfLwPolyline outline = new DxfLwPolyline(TransformToAcad(visibleDoorFramePolygon));
									outline.Closed = true;
									model.Entities.Add(outline);
								}
							}
							else
							{
								// Window.
								double openingLeft = x + framedOpening.Offset;
								double openingRight = openingLeft + framedOpening.Width;
								double openingBottom = framedOpening.SillHeight;
								double openingTop = framedOpening.Top;
								double openingLeftOutside = openingLeft - WindowFrameWidth;
								double openingRightOutside = openingRight + WindowFrameWidth;
								double openingBottomOutside = openingBottom - WindowFrameWidth;
								double openingTopOutside = openingTop + WindowFrameWidth;

								// Vertical frame next to opening.
								Polygon2D windowFrameLeftPolygon = new Polygon2D(
									new Point2D(openingLeft, openingBottom),
									new Point2D(openingLeft, openingTop),
									new Point2D(openingRight, openingTop),
									new Point2D(openingRight, openingBottom));
								// Horizontal frame above and below opening.
								Polygon2D windowFrameHorizontalPolygon = new Polygon2D(
									new Point2D(openingLeftOutside, openingBottomOutside),
									new Point2D(openingRightOutside, openingBottomOutside),
									new Point2D(openingRightOutside, openingTopOutside),
									new Point2D(openingLeftOutside, openingTopOutside));

								// Two rectangles are intersected with the unsheeted contours: the
								// opening, and the opening grown by WindowFrameWidth on every
								// side. Each visible piece is outlined.
								IList<Polygon2D> visibleDoorFramePolygons = Polygon2D.GetIntersection(unsheetedWallContours, new Polygon2D[] { windowFrameHorizontalPolygon, windowFrameLeftPolygon });
								foreach (Polygon2D visibleDoorFramePolygon in visibleDoorFramePolygons)
								{
									DxfLwPolyline outline = new DxfLwPolyline(TransformToAcad(visibleDoorFramePolygon));
									outline.Closed = true;
									model.Entities.Add(outline);
								}
							}
						}
					}
				}

				x = right;
				prevBay = bay;
			}

			// Last column.
			if (drawRightColumn)
			{
				// The last column ends flush with the wall end: its rectangle spans from x minus a
				// full column width to x.
				double left = x - halfWidth;
				// Draw column part that is not covered by wall sheeting.
				Polygon2D columnSegmentPolygon = new Polygon2D(
					new Point2D(left - halfWidth, 0),
					new Point2D(left + halfWidth, 0),
					new Point2D(left + halfWidth, height),
					new Point2D(left - halfWidth, height));

				IList<Polygon2D> visibleColumnPolygons = Polygon2D.GetIntersection(unsheetedWallContours, new Polygon2D[] { columnSegmentPolygon });
				foreach (Polygon2D visibleColumnPolygon in visibleColumnPolygons)
				{
					DxfLwPolyline outline = new DxfLwPolyline(TransformToAcad(visibleColumnPolygon));
					outline.Closed = true;
					if (useDottedLine)
					{
						outline.LineType = lineTypeDotted;
					}
					model.Entities.Add(outline);
				}
			}
		}

		/// <summary>
		/// All polygons share one hatch, with one boundary path each. The pattern is vertical lines
		/// with an offset of 0.3048 m times the unit scaling, about 12 units under imperial.
		/// Outlines in the wall line colour follow.
		/// </summary>
		protected void DrawWallFacePolygon(List<Polygon2D> polygonContours, bool fill, System.Drawing.Color fillColor)
		{
			if (fill)
			{
				DxfHatch hatch = new DxfHatch();
				if (!colorWallPanels)
				{
					fillColor = System.Drawing.Color.Black;
				}
				hatch.Color = fillColor;
				foreach (Polygon2D polygonContour in polygonContours)
				{
					DxfHatch.BoundaryPath boundaryPath = new DxfHatch.BoundaryPath();
					boundaryPath.Type = BoundaryPathType.Polyline;
					hatch.BoundaryPaths.Add(boundaryPath);
					boundaryPath.PolylineData = new DxfHatch.BoundaryPath.Polyline(true, TransformToAcad(polygonContour));
				}
				double scalingFactor = meterToAutocadScaling;
				DxfPattern pattern = new DxfPattern();
				DxfPattern.Line line = new DxfPattern.Line();
				pattern.Lines.Add(line);
				line.Angle = Math.PI * 0.5;
				line.Offset = new Vector2D(0.3048 * scalingFactor, 0);
				hatch.Pattern = pattern;
				model.Entities.Add(hatch);
			}

			foreach (Polygon2D polygonContour in polygonContours)
			{
				DxfLwPolyline wallOutline = new DxfLwPolyline(wallLineColor, TransformToAcad(polygonContour));
				wallOutline.Closed = true;
				model.Entities.Add(wallOutline);
			}
		}

		/// <summary>
		/// Canopies over merged bays run from the left of their first bay to the right of their
		/// last. Opening canopies span their opening, with bays laid out by Width. Heights run from
		/// the low side bottom to the high side top at the roof trim width, and the canopies of the
		/// walls on either side are then drawn edge-on at this wall's ends.
		/// </summary>
		protected void DrawCanopies(Wall wall)
		{
			List<MergedBayCanopy> mergedCanopies = MergedBayCanopy.GetMergedBayCanopies(wall);
			foreach (MergedBayCanopy mergedBayCanopy in mergedCanopies)
			{
				Canopy canopy = mergedBayCanopy.Canopy;

				double bottom = canopy.LowSideBottom;
				double top = canopy.GetHighSideTop(building.RoofTrim.Width);

				double left = wall.GetBayLeft(mergedBayCanopy.StartBayIndex);
				double right = wall.GetBayRight(mergedBayCanopy.EndBayIndex);

				DrawCanopy(canopy, left, right, bottom, top);
			}

			var bays = wall.Bays;
			double bayLeft = 0.0;
			for (int i = 0; i < bays.Count; i++)
			{
				Bay bay = bays[i];
				double bayRight = bayLeft + bay.Width;

				// Framed opening canopies.
				foreach (FramedOpening opening in bay.FramedOpenings)
				{
					if (opening.Canopy != null)
					{
						Canopy canopy = opening.Canopy;
						double bottom = canopy.LowSideBottom;
						double top = canopy.GetHighSideTop(building.RoofTrim.Width);
						double left = bayLeft + opening.Offset;
						double right = left + opening.Width;

						DrawCanopy(canopy, left, right, bottom, top);
					}
				}

				bayLeft = bayRight;
			}

			DrawCanopiesOfRelativeLeftWall(wall);
			DrawCanopiesOfRelativeRightWall(wall);
		}

		/// <summary>
		/// Draws a neighbouring wall's canopy seen from the end, as an open four-point line. It
		/// starts at this wall's left edge at canopy height, goes down and out by the canopy width
		/// to the low side bottom, moves back along the unit vector (-slope, 1) by the roof trim
		/// width, and ends at the high side top at the wall edge.
		/// </summary>
		private void DrawCanopiesOfRelativeLeftWall(Wall wall)
		{
			Wall leftWall = wall.RelativeLeftWall;
			List<Canopy> displayedSideViewCanopies = GetDisplayedSideViewCanopies(leftWall);
			double x = wall.Left;

			foreach (Canopy canopy in displayedSideViewCanopies)
			{
				Point2D outerTopSide = new Point2D(x, canopy.Height);
				Point2D outerBottomSide = new Point2D(x - canopy.Width, canopy.LowSideBottom);
				Vector2D direction = new Vector2D(-canopy.Slope, 1.0).GetUnit();
				Point2D innerBottomSide = outerBottomSide + direction * building.RoofTrim.Width;
				Point2D innerTopSide = new Point2D(x, canopy.GetHighSideTop(building.RoofTrim.Width));

				DxfLwPolyline wallAccessoryTopLine = new DxfLwPolyline(wallLineColor, TransformToAcad(outerTopSide, outerBottomSide, innerBottomSide, innerTopSide));
				model.Entities.Add(wallAccessoryTopLine);
			}
		}

		/// <summary>
		/// Mirror of the left case at the wall's right edge, reaching out toward +X.
		/// </summary>
		private void DrawCanopiesOfRelativeRightWall(Wall wall)
		{
			Wall rightWall = wall.RelativeRightWall;
			List<Canopy> displayedSideViewCanopies = GetDisplayedSideViewCanopies(rightWall);
			double x = wall.Right;

			foreach (Canopy canopy in displayedSideViewCanopies)
			{
				Point2D outerTopSide = new Point2D(x, canopy.Height);
				Point2D outerBottomSide = new Point2D(x + canopy.Width, canopy.LowSideBottom);
				Vector2D direction = new Vector2D(canopy.Slope, 1.0).GetUnit();
				Point2D innerBottomSide = outerBottomSide + direction * building.RoofTrim.Width;
				Point2D innerTopSide = new Point2D(x, canopy.GetHighSideTop(building.RoofTrim.Width));

				DxfLwPolyline wallAccessoryTopLine = new DxfLwPolyline(wallLineColor, TransformToAcad(outerTopSide, outerBottomSide, innerBottomSide, innerTopSide));
				model.Entities.Add(wallAccessoryTopLine);
			}
		}

		/// <summary>
		/// Gathers the bay and opening canopies of a wall and keeps one from each set of
		/// value-equal canopies. The side profile depends only on canopy values and the wall edge,
		/// so equal canopies would draw the same lines.
		/// </summary>
		private List<Canopy> GetDisplayedSideViewCanopies(Wall wall)
		{
			List<Canopy> displayedCanopies = new List<Canopy>();

			IList<Bay> bays = wall.Bays;
			foreach (Bay bay in bays)
			{
				if (bay.Canopy != null) AddCanopyIfDifferent(displayedCanopies, bay.Canopy);
				foreach (FramedOpening framedOpening in bay.FramedOpenings)
				{
					if (framedOpening.Canopy != null) AddCanopyIfDifferent(displayedCanopies, framedOpening.Canopy);
				}
			}

			return displayedCanopies;
		}

		private void AddCanopyIfDifferent(List<Canopy> displayedCanopies, Canopy canopy)
		{
			// The flag is cleared when a value-equal canopy is already listed, so identical
			// canopies are shown once.
			bool isNew = true;
			foreach (Canopy displayedCanopy in displayedCanopies)
			{
				if (Canopy.AreValuesEqual(displayedCanopy, canopy))
				{
					isNew = false;
					break;
				}
			}
			if (isNew) displayedCanopies.Add(canopy);
		}

		/// <summary>
		/// Closed outline from left to right and from bottom to top, plus a dotted line across at
		/// canopy.Height.
		/// </summary>
		private void DrawCanopy(Canopy canopy, double left, double right, double bottom, double top)
		{
			// Draw outline.
			DxfLwPolyline wallAccessoryOutLine = new DxfLwPolyline(wallLineColor, TransformToAcad(
				new Point2D(left, top),
				new Point2D(right, top),
				new Point2D(right, bottom),
				new Point2D(left, bottom)
				));
			wallAccessoryOutLine.Closed = true;
			model.Entities.Add(wallAccessoryOutLine);

			// Draw dotted center line.
			DxfLine wallAccessoryDottedLine = new DxfLine(wallLineColor, TransformToAcad(new Point2D(left, canopy.Height)), TransformToAcad(new Point2D(right, canopy.Height)));
			wallAccessoryDottedLine.LineType = lineTypeDotted;
			model.Entities.Add(wallAccessoryDottedLine);
		}

		/// <summary>
		/// The transform helpers map meter points to drawing units through the current
		/// meterToAutocadTransform, or through an explicit matrix in the static ones. The 2D forms
		/// drop Z.
		/// </summary>
		protected List<Point2D> TransformToAcad(IEnumerable<Point2D> points)
		{
			List<Point2D> transformedPoints = new List<Point2D>();
			foreach (Point2D point in points)
			{
				transformedPoints.Add(meterToAutocadTransform.TransformTo2D((Point3D)point));
			}
			return transformedPoints;
		}

		protected List<Point2D> TransformToAcad(params Point2D[] points)
		{
			return Transform(meterToAutocadTransform, points);
		}

		protected static List<Point2D> Transform(Matrix4D m, params Point2D[] points)
		{
			List<Point2D> transformedPoints = new List<Point2D>();
			foreach (Point2D point in points)
			{
				transformedPoints.Add(m.TransformTo2D((Point3D)point));
			}
			return transformedPoints;
		}

		protected static Point2D Transform(Matrix4D m, Point2D p)
		{
			return m.TransformTo2D((Point3D)p);
		}

		protected Point2D TransformToAcad(double x, double y)
		{
			return meterToAutocadTransform.TransformTo2D(new Point3D(x, y, 0));
		}

		protected Point2D TransformToAcad(Point2D p)
		{
			return meterToAutocadTransform.TransformTo2D((Point3D)p);
		}

		protected Point3D TransformToAcad(Point3D p)
		{
			return meterToAutocadTransform.Transform(p);
		}

		#endregion

		/// <summary>
		/// Generate the legend from the specified wall.
		/// </summary>
		/// <param name="toViewportTransform">Transform that translate wall position to the floorViewport.</param>
		protected void GenerateLegend(Wall wall, Matrix4D toViewportTransform, double wallLeft)
		{
			// Without a legend marker in the template, nothing is listed or labelled. Otherwise
			// rows are added in this order: doors in non-inset bays (d), windows (w), then, with
			// the canopy legend on, merged bay canopies (c), door canopies (dc) and window
			// canopies (wc). Each item gets a table row and an id at the object's middle, mapped
			// to paper by toViewportTransform.
			if (legendMark == null) return;

			double legendColumnWidth = 25.0 * textHeight;
			// The block name includes the layout name, so pages whose layouts have different names
			// get separate blocks.
			DxfBlock legendBlock = new DxfBlock("Legend " + layout.Name);
			model.Blocks.Add(legendBlock);
			// Starting past the per-column limit makes the first item open column 0 with a header
			// row.
			int legendNextLineNo = legendNoOfLinesPerColumn + 1;
			int legendNextColumnNo = -1;

			int legendNextId = 1;
			int legendItemCount = 0;

			double cutX = wallLeft;
			foreach (Bay bay in wall.Bays)
			{
				SideWallBay sideWallBay = bay as SideWallBay;
				if (sideWallBay == null || !sideWallBay.IsInset)
				{
					foreach (FramedOpening framedOpening in bay.FramedOpenings)
					{
						if (framedOpening.SillHeight == 0.0)
						{
							LegendMoveToNextColumnIfNeeded(legendColumnWidth, legendBlock, ref legendNextLineNo, ref legendNextColumnNo);

							// The door size reads width x (top minus sill), which equals width x
							// top for a sill of 0.
							LegendItem legendItem = new LegendItem(framedOpening,
								"d" + legendNextId,
								DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, (framedOpening.Top - framedOpening.SillHeight) * meterToAutocadScaling));
							objectToLegendItem.Add(framedOpening, legendItem);
							++legendNextId;
							++legendItemCount;

							// The label goes at the opening's middle. X is the running bay left
							// plus the offset plus half the width, and Y is halfway between sill
							// and top.
							double pointX = cutX + framedOpening.Offset + 0.5 * framedOpening.Width;
							double pointY = 0.5 * (framedOpening.Top + framedOpening.SillHeight);
							AddLegendLineToDrawing(legendBlock, legendNextLineNo, legendNextColumnNo, legendColumnWidth, legendItem, toViewportTransform.Transform(new Point3D(pointX, pointY, 0)));
							legendNextLineNo++;
						}
					}
				}		

				cutX += bay.EffectiveWidth;
			}

			int legendNextWindowId = 1;
			double cutX2 = wallLeft;
			foreach (Bay bay in wall.Bays)
			{
				SideWallBay sideWallBay = bay as SideWallBay;
				if (sideWallBay == null || !sideWallBay.IsInset)
				{
					foreach (FramedOpening framedOpening in bay.FramedOpenings)
					{
						if (framedOpening.SillHeight > 0.0)
						{
							LegendMoveToNextColumnIfNeeded(legendColumnWidth, legendBlock, ref legendNextLineNo, ref legendNextColumnNo);

							LegendItem legendItem = new LegendItem(framedOpening,
								"w" + legendNextWindowId,
								DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.Width * meterToAutocadScaling) + " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, (framedOpening.Top - framedOpening.SillHeight) * meterToAutocadScaling) + " (sill: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.SillHeight * meterToAutocadScaling) + ")");
							objectToLegendItem.Add(framedOpening, legendItem);
							++legendNextWindowId;
							++legendItemCount;

							double pointX = cutX2 + framedOpening.Offset + 0.5 * framedOpening.Width;
							double pointY = 0.5 * (framedOpening.Top + framedOpening.SillHeight);
							AddLegendLineToDrawing(legendBlock, legendNextLineNo, legendNextColumnNo, legendColumnWidth, legendItem, toViewportTransform.Transform(new Point3D(pointX, pointY, 0)));
							legendNextLineNo++;
						}
					}
				}

				cutX2 += bay.EffectiveWidth;
			}

			if (showCanopyLegend)
			{
				// Canopy rows give the canopy's length and width, then the slope as rise per 12.
				// For example, a slope of 0.25 reads "3.0 : 12".
				var mergedCanopies = MergedBayCanopy.GetMergedBayCanopies(wall);
				int legendNextCanopyId = 1;
				foreach (MergedBayCanopy mergedBayCanopy in mergedCanopies)
				{
					LegendMoveToNextColumnIfNeeded(legendColumnWidth, legendBlock, ref legendNextLineNo, ref legendNextColumnNo);

					LegendItem legendItem = new LegendItem(mergedBayCanopy,
						"c" + legendNextCanopyId,
						"L: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, mergedBayCanopy.Length * meterToAutocadScaling) + ", W: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, mergedBayCanopy.Canopy.Width * meterToAutocadScaling) + " slope: " + (mergedBayCanopy.Canopy.Slope * 12).ToString("0.0") + " : 12");
					objectToLegendItem.Add(mergedBayCanopy, legendItem);
					++legendNextCanopyId;
					++legendItemCount;

					double pointX = wall.GetBayLeft(mergedBayCanopy.StartBayIndex) + 0.5 * mergedBayCanopy.Length;
					// The label height uses the high side top at a fixed 0.2032 m.
					double pointY = 0.5 * (mergedBayCanopy.Canopy.LowSideBottom + mergedBayCanopy.Canopy.GetHighSideTop(0.2032));
					AddLegendLineToDrawing(legendBlock, legendNextLineNo, legendNextColumnNo, legendColumnWidth, legendItem, toViewportTransform.Transform(new Point3D(pointX, pointY, 0)));
					legendNextLineNo++;
				}

				// Door and window canopy rows go through every bay, inset bays included, with x
				// advanced by each bay's Width. The length shown is the opening width.
				int nextDoorCanopyId = 1;
				double width = 0.0;
				foreach (Bay bay in wall.Bays)
				{
					foreach (FramedOpening openingEntity in bay.FramedOpenings)
					{
						if (openingEntity.SillHeight == 0.0  &&  openingEntity.Canopy != null)
						{
							Canopy canopy = openingEntity.Canopy;
							LegendMoveToNextColumnIfNeeded(legendColumnWidth, legendBlock, ref legendNextLineNo, ref legendNextColumnNo);

							LegendItem legendItem = new LegendItem(canopy,
								"dc" + nextDoorCanopyId,
								"L: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Width * meterToAutocadScaling) + ", W: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, canopy.Width * meterToAutocadScaling) + " slope: " + (canopy.Slope * 12).ToString("0.0") + " : 12");
							objectToLegendItem.Add(canopy, legendItem);
							++nextDoorCanopyId;
							++legendItemCount;

							double x = width + openingEntity.Offset + 0.5 * openingEntity.Width;
							double y = 0.5 * (canopy.LowSideBottom + canopy.GetHighSideTop(0.2032));
							AddLegendLineToDrawing(legendBlock, legendNextLineNo, legendNextColumnNo, legendColumnWidth, legendItem, toViewportTransform.Transform(new Point3D(x, y, 0)));
							++legendNextLineNo;
						}
					}				
					width += bay.Width;
				}

				int nextWindowCanopyId = 1;
				double width2 = 0;
				foreach (Bay bay in wall.Bays)
				{
					foreach (FramedOpening openingEntity in bay.FramedOpenings)
					{
						if (openingEntity.SillHeight > 0.0  &&  openingEntity.Canopy != null)
						{
							Canopy canopy = openingEntity.Canopy;
							LegendMoveToNextColumnIfNeeded(legendColumnWidth, legendBlock, ref legendNextLineNo, ref legendNextColumnNo);

							LegendItem legendItem = new LegendItem(canopy,
								"wc" + nextWindowCanopyId,
								"L: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, openingEntity.Width * meterToAutocadScaling) + ", W: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, canopy.Width * meterToAutocadScaling) + " slope: " + (canopy.Slope * 12).ToString("0.0") + " : 12");
							objectToLegendItem.Add(canopy, legendItem);
							++nextWindowCanopyId;
							++legendItemCount;

							double x = width2 + openingEntity.Offset + 0.5 * openingEntity.Width;
							double y = 0.5 * (canopy.LowSideBottom + canopy.GetHighSideTop(0.2032));
							AddLegendLineToDrawing(legendBlock, legendNextLineNo, legendNextColumnNo, legendColumnWidth, legendItem, toViewportTransform.Transform(new Point3D(x, y, 0)));
							++legendNextLineNo;
						}
					}				
					width2 += bay.Width;
				}
			}

			// Draws the table when at least one item was listed.
			DrawLegendItems(legendColumnWidth, legendBlock, legendNextLineNo, legendNextColumnNo, legendItemCount);
		}

		/// <summary>
		/// Same column break as AddColumnHeaderIfNeeded: a header at row 0, then items from row 1.
		/// </summary>
		private void LegendMoveToNextColumnIfNeeded(double legendColumnWidth, DxfBlock block, ref int lineNo, ref int columnNo)
		{
			if (lineNo > legendNoOfLinesPerColumn)
			{
				lineNo = 0;
				++columnNo;
				AddLegendLineToDrawing(block, lineNo, columnNo, legendColumnWidth, new LegendItem(null, ALTENOR.Properties.Resources.PartIdTableHeaderString, ALTENOR.Properties.Resources.PartDescriptionHeaderString), null);
				++lineNo;
			}
		}

		/// <summary>
		/// Draws the grid into the block and inserts it at the legend marker. At least two rows are
		/// drawn, and once a second column exists every column gets the full height of the row
		/// limit plus one. For example, three items in one column leave lineNo at 4, giving five
		/// horizontal lines and four rows: the header and three items. Vertical lines mark each
		/// column's start, the divider four text heights in, and the right edge.
		/// </summary>
		protected void DrawLegendItems(double legendColumnWidth, DxfBlock block, int lineNo, int columnNo, int itemCount)
		{
			if (itemCount > 0)
			{
				if (lineNo < 2)
				{
					lineNo = 2;
				}
				if (columnNo > 0)
				{
					lineNo = legendNoOfLinesPerColumn + 1;
				}

				Size2D size = new Size2D((columnNo + 1) * legendColumnWidth, textLineHeight * lineNo);

				System.Drawing.Color lineColor = System.Drawing.Color.Gray;

				// Horizontal.
				for (int i = 0; i <= lineNo; i++)
				{
					double y = -i * textLineHeight;
					DxfLine line1 = new DxfLine(lineColor, new Point3D(0, y, 0), new Point3D(size.X, y, 0));
					block.Entities.Add(line1);
				}

				// Vertical.
				List<double> verticalLines = new List<double>();
				double pos = 0;
				for (int i = 0; i <= columnNo; ++i)
				{
					verticalLines.Add(pos);
					verticalLines.Add(pos + textHeight * 4);
					pos += legendColumnWidth;
				}
				verticalLines.Add(size.X);

				foreach (double x in verticalLines)
				{
					DxfLine line = new DxfLine(lineColor, new Point3D(x, 0, 0), new Point3D(x, -size.Y, 0));
					block.Entities.Add(line);
				}

				// Place the legend.
				Point3D legendPosition = legendMark.AlignmentPoint2 == null ? legendMark.AlignmentPoint1 : (Point3D)legendMark.AlignmentPoint2;
				// Horizontally, the insertion point shifts left by the table width for
				// right-aligned marks and by half for centered ones. Vertically, it shifts down by
				// the full height for baseline or bottom marks and by half for middle marks.
				switch (legendMark.HorizontalAlignment)
				{
					case TextHorizontalAlignment.Right:
						legendPosition.X -= size.X;
						break;
					case TextHorizontalAlignment.Center:
					case TextHorizontalAlignment.Middle:
						legendPosition.X -= 0.5 * size.X;
						break;
					default:
						break;
				}
				switch (legendMark.VerticalAlignment)
				{
					case TextVerticalAlignment.Baseline:
					case TextVerticalAlignment.Bottom:
						legendPosition.Y -= size.Y;
						break;
					case TextVerticalAlignment.Middle:
						legendPosition.Y -= 0.5 * size.Y;
						break;
					default:
						break;
				}
				DxfInsert insert = new DxfInsert(block, legendPosition);
				layout.Entities.Add(insert);
			}
		}

		/// <summary>
		/// Row r sits at -r line heights plus a tenth of a line, with top-aligned text. The id goes
		/// half a text height into the column and the description 4.5 text heights in, just past
		/// the divider at 4. When a position is given, the id is also written centered at the
		/// object on the layout; header rows pass none.
		/// </summary>
		private void AddLegendLineToDrawing(DxfBlock legendBlock, int lineNr, int columnNr, double legendColumnWidth, LegendItem legendItem, Point3D? legendObjectPosition)
		{
			double legendX = columnNr * legendColumnWidth;
			double legendY = -lineNr * textLineHeight + textLineHeight * 0.1;
			DxfText idText = new DxfText(legendItem.Id, new Point3D(legendX + textHeight * 0.5, legendY, 0), textHeight);
			idText.AlignmentPoint2 = idText.AlignmentPoint1;
			idText.VerticalAlignment = TextVerticalAlignment.Top;
			legendBlock.Entities.Add(idText);
			DxfText descriptionText = new DxfText(legendItem.Description, new Point3D(legendX + textHeight * 4.5, legendY, 0), textHeight);
			descriptionText.AlignmentPoint2 = descriptionText.AlignmentPoint1;
			descriptionText.VerticalAlignment = TextVerticalAlignment.Top;
			legendBlock.Entities.Add(descriptionText);

			if (legendObjectPosition.HasValue)
			{
				DxfText legendObjectText = new DxfText(legendItem.Id, legendObjectPosition.Value, textHeight);
				legendObjectText.AlignmentPoint2 = legendObjectText.AlignmentPoint1;
				legendObjectText.HorizontalAlignment = TextHorizontalAlignment.Center;
				legendObjectText.VerticalAlignment = TextVerticalAlignment.Middle;
				layout.Entities.Add(legendObjectText);
			}
		}

		protected DxfText GetAndRemoveLegendMark()
		{
			DxfEntityCollection ownerEntities;
			int legendMarkIndex;
			// Finds the first text that starts with the legend marker, ignoring case, searching
			// inside inserted blocks too, and removes it from the collection that holds it. A
			// number in parentheses sets the rows per column; for example, "_Legend(8)" gives 8.
			// int.Parse throws FormatException when the text between the parentheses is not an
			// integer.
			legendMark = FindText(LegendMarker, StringStartsWith, layout.Entities, out ownerEntities, out legendMarkIndex);
			if (legendMark != null)
			{
				ownerEntities.RemoveAt(legendMarkIndex);
				
				// Search for extra input like (10) which defines the legend size.
				int indexOfOpenPar = legendMark.Value.IndexOf('(');
				int indexOfClosePar = legendMark.Value.IndexOf(')');
				if (indexOfOpenPar >= 0  &&  indexOfClosePar >= 0)
				{
					string inputStr = legendMark.Value.Substring(indexOfOpenPar + 1, indexOfClosePar - indexOfOpenPar - 1);
					legendNoOfLinesPerColumn = int.Parse(inputStr);
				}
			}
			return legendMark;
		}

		protected DxfText GetText(string text)
		{
			DxfEntityCollection ownerEntities;
			int legendMarkIndex;
			DxfText foundText = FindText(text, StringCompare, layout.Entities, out ownerEntities, out legendMarkIndex);
			return foundText;
		}

		/// <summary>
		/// a is the template text and b the marker. Returns true when a begins with b, ignoring
		/// case under the invariant culture.
		/// </summary>
		public bool StringStartsWith(string a, string b)
		{
			return a.StartsWith(b, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Whole-string equality ignoring case, under the current culture.
		/// </summary>
		public bool StringCompare(string a, string b)
		{
			return string.Compare(a, b, true) == 0;
		}

		/// <summary>
		/// Depth-first search. Each text is tested in order, and each insert's block is searched
		/// where the insert stands, so the first match in drawing order wins. The owner collection
		/// and index are returned so the caller can remove the text. With no match, the result is
		/// null, the owner is null and the index is -1.
		/// </summary>
		protected static DxfText FindText(string text, CompareStringDelegate stringCompare, DxfEntityCollection rootEntities, out DxfEntityCollection ownerEntityCollection, out int index)
		{
			DxfText foundText = null;
			ownerEntityCollection = null;
			index = -1;
			for (int i = 0; i < rootEntities.Count; ++i)
			{
				DxfEntity entity = rootEntities[i];
				DxfText textEntity = entity as DxfText;
				if (textEntity != null && stringCompare(textEntity.Value, text))
				{
					foundText = textEntity;
					index = i;
					ownerEntityCollection = rootEntities;
					break;
				}
				else
				{
					DxfInsert insert = entity as DxfInsert;
					if (insert != null)
					{
						foundText = FindText(text, stringCompare, insert.Block.Entities, out ownerEntityCollection, out index);
						if (foundText != null) break;
					}
				}
			}

			return foundText;
		}

		/// <summary>
		/// Created on first use and added to the model once per instance; later calls reuse it. The
		/// symbol is two horizontal lines one text height long, half a height above and below the
		/// center, joined by a vertical line.
		/// </summary>
		protected DxfBlock GetICrossSectionBlock()
		{
			if (iBeamCrossSectionBlock == null)
			{
				iBeamCrossSectionBlock = new DxfBlock();
				model.Blocks.Add(iBeamCrossSectionBlock);

				// Create the line representing the I-beam cross section.
				double halfLength = textHeight * 0.5;
				DxfLine topLine = new DxfLine(new Point3D(-halfLength, -halfLength, 0), new Point3D(halfLength, -halfLength, 0));
				DxfLine bottomLine = new DxfLine(new Point3D(-halfLength, halfLength, 0), new Point3D(halfLength, halfLength, 0));
				DxfLine centerLine = new DxfLine(new Point3D(0, -halfLength, 0), new Point3D(0, halfLength, 0));
				iBeamCrossSectionBlock.Entities.AddRange(new DxfEntity[] { topLine, bottomLine, centerLine });
			}
			return iBeamCrossSectionBlock;
		}

		/// <summary>
		/// Inserts the symbol into the layout, so the position is in paper units.
		/// </summary>
		protected void DrawICrossSection(Point3D position)
		{
			layout.Entities.Add(new DxfInsert(GetICrossSectionBlock(), position));
		}

		/// <summary>
		/// Lengths in meters, the unit the wall geometry uses.
		/// </summary>
		public const double ColumnWidth = 0.1524;
		public const double WallTrimWidth = 0.1524;
		public const double DoorFrameWidth = 0.1016;
		public const double WindowFrameWidth = 0.1016;
		/// <summary>
		/// Template text markers. The legend marker is matched by prefix and the description by
		/// whole text in Floor; all except the legend marker are handed to the replacer through
		/// SetField.
		/// </summary>
		private const string LegendMarker = "_Legend";
		private const string DescriptionMarker = "_Description";
		private const string SizeMarker = "_BuildingSize";
		private const string DrawnByMarker = "_DrawnBy";
		private const string CheckedByMarker = "_CheckedBy";
		private const string ScaleMarker = "_Scale";
		private const string SheetNoMarker = "_SheetNo";
		private HorizontalAlignment modelHorizontalAlignment = HorizontalAlignment.Center;
		private VerticalAlignment modelVerticalAlignment = VerticalAlignment.Center;
		private bool showBayLinesInOpeningDimensions = true;
		private bool showCanopyLegend = true;
		private bool colorWallPanels = true;
		private TextReplacer textReplacer;
		/// <summary>
		/// Drawing units per meter: 1 for metric and about 39.37 for imperial. Every length written
		/// as text is multiplied by it.
		/// </summary>
		private double meterToAutocadScaling = 1.0;
		private Matrix4D baseMeterToAutocadTransform = Matrix4D.Identity;
		/// <summary>
		/// The transform every TransformToAcad call uses. It equals the base transform until Floor
		/// adds its turn.
		/// </summary>
		private Matrix4D meterToAutocadTransform = Matrix4D.Identity;
		/// <summary>
		/// Maps each listed opening or canopy to its legend entry. Dictionary.Add throws
		/// ArgumentException if the same object is listed twice on one instance.
		/// </summary>
		private Dictionary<object, LegendItem> objectToLegendItem = new Dictionary<object, LegendItem>();
		/// <summary>
		/// Rows per legend column: 5, unless the legend marker gives a number.
		/// </summary>
		private int legendNoOfLinesPerColumn = 5;
		private Dictionary<string, string> replacementStrings;
		private object[] infoProviders;
		private DxfDimensionStyle dimStyle;
		private DxfDimensionStyleOverrides dimStyleOverrides;
		private System.Drawing.Color wallLineColor = System.Drawing.Color.White;
		private System.Drawing.Color doorLineColor = System.Drawing.Color.White;
		private System.Drawing.Color errorColor = System.Drawing.Color.Red;
		private System.Drawing.Color partitionWallColor = System.Drawing.Color.Black;
		private DxfLineType lineTypeDotted;
		private int pageNumber;
		private int pageCount;
		private DxfModel model;
		private DxfLayout layout;
		/// <summary>
		/// Null when the layout has no viewport with id 2.
		/// </summary>
		private DxfViewport viewport;
		private Job job;
		private Building building;
		private double textHeight;
		private double textLineHeight;
		private double textWidthEstimate;
		/// <summary>
		/// The removed legend marker text. Its alignment point and alignment decide where the
		/// legend table goes; it is null when the template had none.
		/// </summary>
		private DxfText legendMark;
		private DxfBlock iBeamCrossSectionBlock;
	}
}
