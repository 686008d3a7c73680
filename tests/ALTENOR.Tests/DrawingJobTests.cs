/*
 * Checks a job's drawing output with xUnit. It covers the 3D scene built from a job's buildings
 * and wrapped corners, the approval and on-screen wall and floor pages filled from DXF templates,
 * and the quote sheet saved as DXF and PDF. It also covers placeholder filling in DXF texts and
 * PDF forms, and GDI, metafile, OpenGL and plain-text printing. The tests that draw a whole
 * building start from a job made by TestJobs and add doors or girts to its front wall. DXF
 * templates are built in code from the Sheet, Text and Door helpers and passed through
 * WriteAndRead, so the code under test gets a model as loaded from a file. Job lengths are metres,
 * so expected values are feet times 0.3048 or formatted feet-and-inches strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Drawing;
using ALTENOR.Drawing.Printing;
using ALTENOR.Dxf;
using ALTENOR.Dxf.Approval;
using ALTENOR.Presentation;
using TallComponents.PDF;
using TallComponents.PDF.Forms.Fields;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>
    /// J40-J44: the 3D scene, approval drawings, quote sheet, placeholder texts, rendering and printing.
    /// </summary>
    public class DrawingJobTests
    {
        // ---- J40: the job's 3D scene ----

        [Fact]
        public void J40_JobScene_DrawsEachBuildingAndTheWrappedCornerOnTheSceneLayers()
        {
            // The footprint assert below shows this job holds the main building and lean-tos on
            // its front and left sides. A girt line and a door are added to the main building's
            // front wall before the scene is built.
            Job job = TestJobs.WithWrappedCorner(out JobBuilding main, out _, out _);
            main.Building.FrontWall.GirtLocations.Add(2.0);
            main.Building.FrontWall.SideWallBays[1].FramedOpenings.Add(Door(0.5));

            SceneDrawing scene = new SceneDrawing(new RenderingOptions());
            JobSceneBuilder.PopulateJobBuildings(scene, job);

            DxfModel model = scene.Model;
            // Every name in LayerNames.All must exist as a model layer, and the name doubles as
            // the failure message.
            Assert.All(LayerNames.All, name => Assert.True(model.Layers.Contains(name), name));
            // Each of these six scene layers must hold at least one entity, and the layer's name
            // is the failure message.
            foreach (DxfLayer layer in new[] { scene.LayerWallSurfaces, scene.LayerFrameLines, scene.LayerWallGirts, scene.LayerRoofPurlins, scene.LayerRoofSurface, scene.LayerFramedOpenings })
            {
                Assert.True(model.Entities.Any(e => e.Layer == layer), layer.Name);
            }
            // Main 40' x 60' at the origin, the 20' lean-tos on its front (+X) and left (-Y) sides, and the
            // corner between them (feet x 0.3048, x from -W/2 to +W/2, y from -L/2 to +L/2).
            List<string> floors = model.Entities.OfType<DxfPolyfaceMesh>().Where(e => e.Layer == scene.LayerFloorSurface)
                .Select(mesh => Footprint(mesh.Vertices.Select(v => v.Position))).ToList();
            // The floors are compared in drawing order: main, front lean-to, left lean-to, corner.
            // 40' is 12.192 m and 60' is 18.288 m, so the main building spans ±6.096 by ±9.144. A
            // 20' (6.096 m) lean-to then runs x from 6.096 to 12.192, or y from -15.24 to -9.144,
            // and the corner takes both of those ranges.
            Assert.Equal(new[]
            {
                "-6.096,-9.144 6.096,9.144",
                "6.096,-9.144 12.192,9.144",
                "-6.096,-15.24 6.096,-9.144",
                "6.096,-15.24 12.192,-9.144"
            }, floors);
        }

        [Fact]
        public void J40_WallSheeting_CoversTheWallsLessTheDoor()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            main.Building.FrontWall.SideWallBays[1].FramedOpenings.Add(Door(0.5));
            SceneDrawing scene = new SceneDrawing(new RenderingOptions());

            JobSceneBuilder.PopulateJobBuildings(scene, job);

            double area = 0;
            foreach (DxfPolyfaceMesh mesh in scene.Model.Entities.OfType<DxfPolyfaceMesh>().Where(e => e.Layer == scene.LayerWallSurfaces))
            {
                foreach (DxfMeshFace face in mesh.Faces)
                {
                    // Each face is fanned from its first corner into triangles (0, i, i+1). Half
                    // the length of a triangle's edge cross product is its area, so the sum is
                    // exact for flat convex faces. A four-corner face gives two triangles, at i =
                    // 1 and i = 2.
                    for (int i = 1; i + 1 < face.Corners.Count; i++)
                    {
                        Vector3D a = face.Corners[i].Vertex.Position - face.Corners[0].Vertex.Position;
                        Vector3D b = face.Corners[i + 1].Vertex.Position - face.Corners[0].Vertex.Position;
                        area += 0.5 * Vector3D.CrossProduct(a, b).GetLength();
                    }
                }
            }
            // Side walls 2 x 60' x 14', end walls 2 x (40' x 14' + the gable 40' x 1'-8" / 2), less the 10' x 8' door.
            double expected = 2 * 18.288 * 4.2672 + 2 * (12.192 * 4.2672 + 0.5 * 12.192 * 0.508) - 3.048 * 2.4384;
            // The expected total works out to about 258.89 m². Assert.Equal with precision 3
            // rounds both values to three decimals before comparing.
            Assert.Equal(expected, area, 3);
        }

        // J40: no girt crosses a door as wide as its bay.
        [Fact]
        public void J40_Girts_StopAtADoorAsWideAsItsBay()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            main.Building.FrontWall.GirtLocations.Add(1.2);
            SceneDrawing withoutDoor = new SceneDrawing(new RenderingOptions());
            JobSceneBuilder.PopulateJobBuildings(withoutDoor, job);
            // The door is added only after the first scene is built, so one job yields both girt
            // counts. At offset 0 and 20' (6.096 m) wide it fills bay 1, and at 8' high it covers
            // the girt at 1.2 m.
            main.Building.FrontWall.SideWallBays[1].FramedOpenings.Add(Door(0, 20));
            SceneDrawing withDoor = new SceneDrawing(new RenderingOptions());

            JobSceneBuilder.PopulateJobBuildings(withDoor, job);

            int girts = withoutDoor.Model.Entities.Count(e => e.Layer == withoutDoor.LayerWallGirts);
            // Exactly one girt entity, the run across bay 1, must be gone.
            Assert.Equal(girts - 1, withDoor.Model.Entities.Count(e => e.Layer == withDoor.LayerWallGirts));
        }

        // With both its lean-tos the corner is drawn (J40_JobScene_DrawsEachBuildingAndTheWrappedCornerOnTheSceneLayers).
        [Fact]
        public void J40_WrappedCorner_IsNotDrawnWithoutItsEndWallLeanTo()
        {
            // Only the main building and its front lean-to exist, so the front-left wrapped corner
            // set here has no left end-wall lean-to to meet.
            Job job = TestJobs.WithFrontLeanTo(out JobBuilding main, out _);
            main.Building.WrappedCorners = WrappedCorners.FswLew;
            SceneDrawing scene = new SceneDrawing(new RenderingOptions());

            JobSceneBuilder.PopulateJobBuildings(scene, job);

            // There are two floors, the main building's and the front lean-to's, and no corner
            // floor.
            Assert.Equal(2, scene.Model.Entities.Count(e => e.Layer == scene.LayerFloorSurface));
        }

        /// <summary>
        /// WrappedCorners is a flags enum, so corners combine with |. The expected sides are
        /// compared in order, so the two-corner row also fixes that Right comes before Left.
        /// </summary>
        [Theory]
        [InlineData(WrappedCorners.FswLew, Side.Front, new[] { Side.Right })]
        [InlineData(WrappedCorners.FswLew, Side.Left, new[] { Side.Left })]
        [InlineData(WrappedCorners.FswLew, Side.Back, new Side[0])]
        [InlineData(WrappedCorners.BswRew, Side.Back, new[] { Side.Right })]
        [InlineData(WrappedCorners.FswLew | WrappedCorners.FswRew, Side.Front, new[] { Side.Right, Side.Left })]
        [InlineData(WrappedCorners.None, Side.Front, new Side[0])]
        public void J40_GetSuppressedEndWalls_NamesTheLeanToEndsTheCornersCover(WrappedCorners corners, Side attachmentSide, Side[] expected)
        {
            Assert.Equal(expected, DxfWrapCornerDrawingCreator.GetSuppressedEndWalls(corners, attachmentSide));
        }

        [Theory]
        [InlineData("FSW-LEW", 1, 1, 34, 50, "REW", "LEW")]
        [InlineData("FSW-REW", 1, -1, 34, -50, "LEW", "REW")]
        [InlineData("BSW-REW", -1, -1, -34, -50, "REW", "LEW")]
        public void J40_WrapCornerGeometry_ComputeFrame_GivesItsDocumentedValues(string cornerId, int sigmaX, int sigmaZ, double ox, double oz, string sidewallEnd, string endwallEnd)
        {
            // Every row uses the same sizes, and only the corner id changes the signs and the
            // wrapped ends. The expected Ox and Oz equal SigmaX × (48/2 + 10) and SigmaZ × (80/2 +
            // 10). 7.5 equals 10 − 10 × 3/12, and 10√2 is the diagonal of a 10 by 10 plan.
            WrapCornerFrame frame = WrapCornerGeometry.ComputeFrame(48, 80, cornerId, 10, 10, 3);

            Assert.Equal(sigmaX, frame.SigmaX);
            Assert.Equal(sigmaZ, frame.SigmaZ);
            Assert.Equal(ox, frame.Ox);
            Assert.Equal(oz, frame.Oz);
            Assert.Equal(7.5, frame.LowEave, 9);
            Assert.Equal(10 * Math.Sqrt(2), frame.HipPlanLength, 9);
            Assert.Equal(sidewallEnd, frame.SidewallWrappedEnd);
            Assert.Equal(endwallEnd, frame.EndwallWrappedEnd);
        }

        [Fact]
        public void J40_WrapCornerGeometry_PurlinsAndPanelStrips_FollowTheirDocumentedSpacing()
        {
            Assert.Equal(0.5292, WrapCornerGeometry.MemberInset, 4);

            // A flat wrap whose purlin run is 11 along the slope: purlins at 1, 5, 9, then the eave strut at 11.
            WrapCornerFrame flat = WrapCornerGeometry.ComputeFrame(48, 80, "FSW-LEW", 11 + WrapCornerGeometry.RoofOverhang + WrapCornerGeometry.BeamDepth, 10, 0);
            List<WrapCornerPurlinStub> stubs = WrapCornerGeometry.ComputePurlinStubs(flat);
            // T is rounded to nine places so that spacing sums off in the last bits still match
            // exactly. The purlins sit 4 apart starting at 1, and the eave strut closes the run at
            // 11.
            Assert.Equal(new[] { 1.0, 5, 9, 11 }, stubs.Select(s => Math.Round(s.T, 9)));
            Assert.Equal(new[] { false, false, false, true }, stubs.Select(s => s.IsEaveStrut));
            // A purlin's offset from the wall is MemberInset plus its T, so the second purlin sits
            // at 0.5292 + 5.
            Assert.Equal(WrapCornerGeometry.MemberInset + 5, stubs[1].OffsetFromWall, 9);

            // Depth 10.5: ten strips of 1 and one of 0.5, the first running out to the edge plus the overhang.
            List<WrapCornerPanelStrip> strips = WrapCornerGeometry.ComputePanelStrips(WrapCornerGeometry.ComputeFrame(48, 80, "FSW-LEW", 10.5, 10, 0));
            // Strips are whole units of 1 until the remainder, here 10.5 − 10 = 0.5, which comes
            // last.
            Assert.Equal(Enumerable.Repeat(1.0, 10).Concat(new[] { 0.5 }), strips.Select(s => s.Width));
            Assert.Equal(10.5 + 2.5 / 12, strips[0].SlopeLength, 9);
        }

        // ---- J41: approval drawings ----

        [Fact]
        public void J41_ApprovalDrawings_FromTemplate_GiveSevenFilledPages()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            main.Building.FrontWall.SideWallBays[1].FramedOpenings.Add(Door(0.5));
            // The template has three layouts: two fixed sheets and one drawing sheet that is
            // reused for each wall and the floor. Text gives 0.1 high text whose tokens start with
            // an underscore.
            DxfModel template = new DxfModel();
            template.Layouts.Add(Sheet("Cover", Text("_JobName", 1, 1), Text("SHEET: _SheetNo", 1, 2)));
            template.Layouts.Add(Sheet("Notes", Text("SHEET: _SheetNo", 1, 2)));
            // The viewport gets Id 2 because DXF keeps viewport 1 of a layout for the paper-space
            // view itself.
            template.Layouts.Add(Sheet("Drawing", new DxfViewport { Id = 2, Center = new Point3D(5.5, 4.5, 0), Size = new Size2D(10, 7) },
                Text("_Legend", 10, 8), Text("_Description", 0.5, 0.8), Text("_BuildingSize", 0.5, 0.5), Text("SHEET: _SheetNo", 8, 0.5)));

            // The template goes through WriteAndRead first, so the drawings are built from a model
            // as read back from a DXF file. The dictionary supplies the job-name token.
            DxfApprovalDrawings drawings = new DxfApprovalDrawings(WriteAndRead(template), job, main, true,
                new Dictionary<string, string> { { "_JobName", "Example Shop" } });

            // There are seven pages: the two fixed sheets, then the drawing sheet once for each of
            // the four walls and the floor.
            Assert.Equal(new[] { "Cover", "Notes", "Left wall", "Right wall", "Front wall", "Back wall", "Floor" }, drawings.Pages.Select(p => p.Name));
            // _SheetNo becomes the page number over the page count on each page, running from 1/7
            // to 7/7.
            for (int i = 0; i < 7; i++)
            {
                Assert.Contains("SHEET: " + (i + 1) + "/7", Texts(drawings.Pages[i]));
            }
            Assert.Contains("Example Shop", Texts(drawings.CoverSheet));

            DxfLayout left = drawings.LeftWallDrawing;
            Assert.Contains("Left End Wall", Texts(left));
            Assert.Contains("40'-0\" x 60'-0\" x eave height: 14'-0\", peak height: 15'-8\"", Texts(left));
            Assert.Contains(left.Model.Entities, e => e is DxfHatch);
            // The dimension strings are sorted so the check does not depend on drawing order.
            // 15'-8" is the 14' eave plus the 1'-8" gable rise that J40_WallSheeting also uses.
            Assert.Equal(new[] { "14'-0\"", "14'-0\"", "15'-8\"", "20'-0\"", "20'-0\"", "40'-0\"" }, Dimensions(left).OrderBy(s => s));

            // Front wall: the 10' door in the middle bay, 0.5 m (1'-7 11/16") from its left side, in the
            // opening dimensions and, as "d1", in the legend and on the door.
            DxfLayout front = drawings.FrontWallDrawing;
            Assert.Contains("1'-7 11/16\"", Dimensions(front));
            // This is what is left of the 20' (6.096 m) bay right of the door: 6.096 − 0.5 − 3.048
            // = 2.548 m. That is 100.31", shown as 8'-4 5/16".
            Assert.Contains("8'-4 5/16\"", Dimensions(front));
            Assert.Contains("d1", Texts(front));
            // The legend is a block insert named after the page, and Single also fails if two
            // legends are drawn.
            DxfInsert legend = front.Entities.OfType<DxfInsert>().Single(i => i.Block.Name == "Legend Front wall");
            // The door is listed as width by height: 10' wide and 2.4384 m (8') tall.
            Assert.Contains("10'-0\" x 8'-0\"", legend.Block.Entities.OfType<DxfText>().Select(t => t.Text));
        }

        // Right/top: the embedded template's mark, in J41_GuiPages_AreDrawnOnTheEmbeddedTemplate.
        [Theory]
        [InlineData(TextHorizontalAlignment.Left, TextVerticalAlignment.Baseline, false, 10, 7.72)]
        [InlineData(TextHorizontalAlignment.Left, TextVerticalAlignment.Top, true, 9, 7)]
        [InlineData(TextHorizontalAlignment.Center, TextVerticalAlignment.Middle, true, 7.75, 6.86)]
        [InlineData(TextHorizontalAlignment.Middle, TextVerticalAlignment.Bottom, true, 7.75, 6.72)]
        public void J41_Legend_IsPlacedByTheAlignmentOfItsMark(TextHorizontalAlignment horizontal, TextVerticalAlignment vertical, bool secondPoint, double x, double y)
        {
            // Text height 0.1: a legend of one door is a 25 x 0.1 wide column of 2 rows of 1.4 x 0.1.
            DxfText mark = Text("_Legend", 10, 8);
            // Each row takes the mark at (10, 8), or at (9, 7) when AlignmentPoint2 is set. The
            // legend is 2.5 wide (25 × 0.1) and 0.28 high (2 × 1.4 × 0.1). Left keeps x, while
            // Center and Middle move it 1.25 left to 7.75. Top keeps y, Middle lowers it by 0.14
            // to 6.86, and Bottom and Baseline lower it by the full 0.28.
            mark.HorizontalAlignment = horizontal;
            mark.VerticalAlignment = vertical;
            mark.AlignmentPoint2 = secondPoint ? new Point3D(9, 7, 0) : (Point3D?)null;

            DxfInsert legend = DrawFrontWallLegend(mark, Door(0.5));

            Assert.Equal(x, legend.InsertionPoint.X, 9);
            Assert.Equal(y, legend.InsertionPoint.Y, 9);
        }

        /// <summary>
        /// The doors are 6' (1.8288 m) wide at offsets 0.2 and 3.0 m, two to a bay. The two in one
        /// 6.096 m bay therefore do not overlap: 0.2 + 1.8288 = 2.0288 &lt; 3.0, and 3.0 + 1.8288 =
        /// 4.8288 &lt; 6.096.
        /// </summary>
        [Fact]
        public void J41_Legend_OpensAFullHeightColumnWhenTheMarkedLineCountIsReached()
        {
            // "(3)": three doors fill the first column under its header, the fourth opens a second
            // column, and the table keeps the full 4 rows (of 0.14) although that column holds 2.
            DxfInsert legend = DrawFrontWallLegend(Text("_Legend(3)", 10, 8), Door(0.2, 6), Door(3.0, 6), Door(0.2, 6), Door(3.0, 6));

            // The table height is four rows of 0.14 (1.4 × 0.1): the header plus the first
            // column's three doors. That puts the insertion at 8 − 0.56 = 7.44.
            Assert.Equal(8 - 4 * 0.14, legend.InsertionPoint.Y, 9);
            List<string> texts = legend.Block.Entities.OfType<DxfText>().Select(t => t.Text).ToList();
            Assert.Equal(2, texts.Count(t => t == "Part ID"));
            // Ids are numbered in the order the doors were added, across both columns. The filter
            // keeps the two-character texts that start with d.
            Assert.Equal(new[] { "d1", "d2", "d3", "d4" }, texts.Where(t => t.Length == 2 && t[0] == 'd'));
            // 5 row lines, and per column its left and id-cell lines, plus the closing right line.
            Assert.Equal(5 + 5, legend.Block.Entities.OfType<DxfLine>().Count());
        }

        // The pages JobPresentation gives the client: left and front wall out of the four wall pages,
        // the end wall with its bay dimensions, and the floor.
        [Fact]
        public void J41_GuiPages_AreDrawnOnTheEmbeddedTemplate()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            main.Building.FrontWall.SideWallBays[1].FramedOpenings.Add(Door(0.5));
            // The presentation is disposed at the end of the using block, so every page is read
            // inside it.
            using (JobPresentation presentation = new JobPresentation(job, null, null, null, null))
            {
                DxfLayout endWallPage = presentation.Drawing2DLeftWall.Layouts["Layout1"];
                DxfModel sideWallModel = presentation.Drawing2DFrontWall;
                DxfLayout sideWallPage = sideWallModel.Layouts["Layout1"];
                // DrawFloor runs here, before the floor model's layout is checked at the end of
                // the block.
                presentation.GetFloorDrawing2D(1, 1, out DxfModel floorModel).DrawFloor();

                // The page keeps the template's viewport with Id 2.
                Assert.Contains(endWallPage.Viewports, v => v.Id == 2);
                Assert.Contains("Left End Wall", Texts(endWallPage));
                Assert.Contains("SHEET: 1/4", Texts(endWallPage));
                // After the six wall dimensions come the bays. 4.1656 m is 164" (13'-8") and
                // 3.8608 m is 152" (12'-8"), together 480", which is the 40' end wall.
                Assert.Contains("DRAWN BY: ", Texts(endWallPage));
                // With bay dimensions shown, the end wall's bays (4.1656, 3.8608, 4.1656 m) follow the others.
                Assert.Equal(new[] { "13'-8\"", "12'-8\"", "13'-8\"" }, Dimensions(endWallPage).Skip(6));
                Assert.Contains("Front Wall", Texts(sideWallPage));
                Assert.Contains("40'-0\" x 60'-0\" x eave height: 14'-0\", peak height: 15'-8\"", Texts(sideWallPage));
                // The left end wall is sheet 1 and the front wall sheet 4 of the four wall pages.
                Assert.Contains("SHEET: 4/4", Texts(sideWallPage));
                Assert.Contains(sideWallModel.Entities, e => e is DxfHatch);
                // The template's legend mark is right/top aligned at (10.55, 8.05): the legend hangs left of it.
                DxfInsert legend = sideWallPage.Entities.OfType<DxfInsert>().Single(i => i.Block.Name == "Legend Layout1");
                // Right alignment puts the insertion 2.5 (25 × 0.1) left of the mark, and top
                // alignment keeps the mark's y.
                Assert.Equal(10.55 - 25 * 0.1, legend.InsertionPoint.X, 9);
                Assert.Equal(8.05, legend.InsertionPoint.Y, 9);
                Assert.Contains("Floor Plan", Texts(floorModel.Layouts["Layout1"]));
                // The dimensions are sorted as strings, so the order they are drawn in is not
                // checked.
                Assert.Equal(new[] { "40'-0\"", "60'-0\"" }, Dimensions(floorModel.Layouts["Layout1"]).OrderBy(d => d));
            }
        }

        // ---- J42: quote sheet ----

        [Fact]
        public void J42_QuoteSheet_HasAPagePerSheetAndSavesAsDxfAndPdf()
        {
            DxfModel template = new DxfModel();
            // Architectural format makes length tokens render as feet and inches. For example,
            // 3.81 m / 0.3048 = 12.5', asserted below as 12'-6".
            template.Header.DimensionStyle.LinearUnitFormat = LinearUnitFormat.Architectural;
            DxfBlock titleBlock = new DxfBlock("Title");
            titleBlock.Entities.Add(Text("_ProjectName", 0, 0));
            template.Blocks.Add(titleBlock);
            // Tokens sit in a plain text, in a multiline text and, through the insert, inside a
            // block; the asserts check that all three are filled.
            template.Layouts.Add(Sheet("Quote", Text("Customer: _Customer", 1, 10), new DxfMText("Width: _Width", new Point3D(1, 9, 0), 0.2),
                new DxfInsert(titleBlock, new Point3D(1, 8, 0))));
            // _Nothing has no value, so it is removed and only " here" is left. The line gives
            // this page its 8 × 4 extents for the PDF check.
            template.Layouts.Add(Sheet("Terms", Text("_Nothing here", 1, 1), new DxfLine(new Point3D(0, 0, 0), new Point3D(8, 4, 0))));

            // QuoteInfo adds its attribute-marked values, among them _Width, alongside the
            // dictionary's tokens.
            DxfQuoteSheet quoteSheet = new DxfQuoteSheet(WriteAndRead(template),
                new Dictionary<string, string> { { "_Customer", "Pat Builder" }, { "_ProjectName", "Example Shop" } },
                new object[] { new QuoteInfo() });

            // There is one page per template layout, in template order.
            Assert.Equal(new[] { "Quote", "Terms" }, quoteSheet.Pages.Select(p => p.DxfLayout.Name));
            string dxfPath = TempFile(".dxf"), pdfPath = TempFile(".pdf");
            try
            {
                // The DXF is read back with DxfReader, so the saved file is checked rather than
                // the in-memory model.
                quoteSheet.SaveToDxf(dxfPath);
                quoteSheet.SaveToPdf(pdfPath);

                DxfModel saved;
                using (FileStream stream = File.OpenRead(dxfPath))
                {
                    saved = DxfReader.Read(stream);
                }
                DxfLayout quote = saved.Layouts["Quote"];
                Assert.Contains("Customer: Pat Builder", Texts(quote));
                Assert.Equal("Width: 12'-6\"", quote.Entities.OfType<DxfMText>().Single().Text);
                Assert.Equal("Example Shop", ((DxfText)quote.Entities.OfType<DxfInsert>().Single().Block.Entities[0]).Text);
                Assert.Equal(" here", Texts(saved.Layouts["Terms"]).Single());

                // The PDF bytes are searched as ASCII text, so the operator asserts below only
                // pass if the page content is written uncompressed.
                string pdf = Encoding.ASCII.GetString(File.ReadAllBytes(pdfPath));
                Assert.StartsWith("%PDF", pdf);
                // /Count 2 means one PDF page per layout.
                Assert.Contains("/Count 2", pdf);
                // This explains the line check that follows. Letter paper is 612 × 792 pt, so the
                // centre is at 306 and the top margin at 792 − 36 = 756. 8 units at 63 pt make 504
                // pt, so x runs from 306 − 252 = 54 to 558, and y from 756 − 4 × 63 = 504 up to
                // 756.
                Assert.Contains("(Customer: Pat Builder) Tj", pdf);
                // The Terms page's 8 x 4 extents fill the 7" (504 pt) width of letter paper at 63 pt a unit,
                // centred on the page (306 pt) and hung from 1/2" below its top (756 pt).
                Assert.Contains("54 504 m\n558 756 l\n", pdf);
            }
            finally
            {
                // File.Delete does not throw for a missing file, so cleanup also works when a save
                // failed before writing.
                File.Delete(dxfPath);
                File.Delete(pdfPath);
            }
        }

        [Fact]
        public void J42_SaveToPdf_ReportsAWriteFailureAsAnApplicationException()
        {
            DxfModel template = new DxfModel();
            template.Layouts.Add(Sheet("Quote", Text("Quote", 1, 1)));
            DxfQuoteSheet quoteSheet = new DxfQuoteSheet(template, new Dictionary<string, string>(), new object[0]);

            // TempFile("") names a directory that does not exist, so writing the PDF inside it
            // fails with DirectoryNotFoundException.
            ApplicationException error = Assert.Throws<ApplicationException>(() => quoteSheet.SaveToPdf(Path.Combine(TempFile(""), "QuoteSheet.pdf")));

            // SaveToPdf wraps the failure in an ApplicationException and keeps the original error
            // as its inner exception.
            Assert.IsType<DirectoryNotFoundException>(error.InnerException);
        }

        // ---- J43: placeholder texts ----

        [Theory]
        [InlineData(MeasurementsSystem.Imperial, LinearUnitFormat.Architectural, 39.370078740157474, "Shop: 12'-6\", 90 MPH, 220 LBS, 3'-3 3/8\" ")]
        [InlineData(MeasurementsSystem.Metric, LinearUnitFormat.Decimal, 1.0, "Shop: 3.8100, 90 MPH, 100 kg, 1.0000 ")]
        public void J43_TextReplacer_FillsTokensInTheUnitsOfTheDrawing(MeasurementsSystem units, LinearUnitFormat format, double meterToDrawingUnits, string expected)
        {
            DxfModel model = new DxfModel();
            model.Header.DimensionStyle.LinearUnitFormat = format;
            // _Unknown has no value and disappears, which leaves the trailing space seen in both
            // expected strings.
            DxfLayout page = Sheet("Page", Text("_Name: _Width, _Wind, _Weight, _OneMeter _Unknown", 0, 0));
            model.Layouts.Add(page);
            // The third argument converts metres to drawing units: 39.370… (1 / 0.0254) inches per
            // metre in the imperial row, and 1 in the metric row.
            TextReplacer replacer = new TextReplacer(units, model.Header.DimensionStyle, meterToDrawingUnits);
            // The null entry is passed in with the info object, and the replacement still
            // completes.
            replacer.AddReplaceStrings(new object[] { new QuoteInfo(), null });

            replacer.ReplaceAll(model);

            // Imperial gives 3.81 m as 12'-6", 100 kg as 220 LBS (100 × 2.2046, rounded), and one
            // metre (39.37") as 3'-3 3/8". Metric prints decimals to four places. The wind prints
            // as 90 MPH in both rows.
            Assert.Equal(expected, Texts(page).Single());
        }

        /// <summary>
        /// The rows show that tokens may follow each other directly, that an underscore followed by
        /// a space is plain text, and that a line break ends a token.
        /// </summary>
        [Theory]
        [InlineData("_A_B", "xy")]
        [InlineData("a_ b", "a_ b")]
        [InlineData("_A\nB", "x\nB")]
        [InlineData("plain", "plain")]
        public void J43_TextReplacer_TokenRules(string text, string expected)
        {
            TextReplacer replacer = new TextReplacer(MeasurementsSystem.Imperial, new DxfModel().Header.DimensionStyle, 1);
            replacer.AddReplaceString("_A", "x");
            replacer.AddReplaceString("_B", "y");

            // ReplaceAll takes the string by ref, so text itself holds the result afterwards.
            replacer.ReplaceAll(ref text);

            Assert.Equal(expected, text);
        }

        [Fact]
        public void J43_TextReplacer_RefusesAnIntegerLength()
        {
            TextReplacer replacer = new TextReplacer(MeasurementsSystem.Imperial, new DxfModel().Header.DimensionStyle, 1);

            // The int member marked as a length is refused as soon as the info object is added,
            // before any replacement runs.
            Assert.Throws<ApplicationException>(() => replacer.AddReplaceStrings(new object[] { new IntegerLengthInfo() }));
        }

        [Fact]
        public void J43_ReplacementStrings_FillThePurchaseOrderKeysAndTheSupplierOverrides()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            job.Customer = new Customer();
            job.Customer.FirstName = "Pat";
            job.Customer.LastName = "Builder";
            job.JobQuote = new JobQuote();
            // Colours from the contract data; the building has gutters and a 3' wainscot.
            job.JobData.RoofColor = BuildingColor.Galvalume;
            job.JobData.WallColor = BuildingColor.Galvalume;
            job.JobData.RoofTrimColor = BuildingColor.Galvalume;
            job.JobData.WallTrimColor = BuildingColor.Galvalume;
            job.JobData.DownspoutsColor = BuildingColor.Galvalume;
            main.Building.HasGutters = true;
            main.Building.WainscotHeight = 0.9144;
            // Bays 0 and 2 are open, and the string numbers bays from 1, which gives Bay 1 and Bay
            // 3.
            main.Building.FrontWall.Bays[0].IsOpen = true;
            main.Building.FrontWall.Bays[2].IsOpen = true;
            CompanyT supplier = new CompanyT();
            supplier.Name = "Metal Supply";
            // The supplier's default sales person gives the dealer phone, and a null address does
            // not stop the strings from being built.
            supplier.DefaultSalesPerson = new PersonnelT { Address = null, Phone = "555-0100" };
            JobCompanyInfo supplierInfo = new JobCompanyInfo(supplier);
            // The web site comes from the override on the job's entry for this supplier; only Name
            // is set on the supplier record itself.
            supplierInfo.JobCompanyVarOverrides[JobVariableId.DealerWebSite] = "www.example.com";
            job.JobCompanyInfoCollection.Add(supplierInfo);
            // Imperial units make the size keys come out in feet, as the 40' and 60' asserts below
            // show.
            PurchaseOrderInfo order = new PurchaseOrderInfo(new UnitConverterProvider(MeasurementsSystem.Imperial), job, main,
                supplier, null, new CompanyT(), new JobMarkup(), new JobPrices(), new BuildingMarkup(), new BuildingPrices(),
                new BuildingOptionPrices(), new DrawingInfoContext(new DxfModel().Header.DimensionStyle, 1), false, 0);

            Dictionary<string, string> strings = ReplacementStrings.GetReplacementStrings(order);

            Assert.Equal("Metal Supply", strings["_DealerName"]);
            Assert.Equal("www.example.com", strings["_DealerWebSite"]);
            Assert.Equal("555-0100", strings["_DealerMainPhone"]);
            Assert.Equal("Bay 1: open, Bay 3: open", strings["_FswPartialHeight"]);
            Assert.Equal("Pat Builder", strings["_CustomerFullName"]);
            Assert.Equal("N.A.", strings["_SalesMan"]);
            Assert.Equal("1", strings["_JobRevision"]);
            // Whole-foot sizes print as feet alone: 40', 60' and 14'.
            Assert.Equal("40'", strings["_Width"]);
            Assert.Equal("60'", strings["_Length"]);
            Assert.Equal("14'", strings["_EaveHeight"]);
            Assert.Equal("GV", strings["_DC"]);
            // A 0.9144 m wainscot is 3'.
            Assert.Equal("3'", strings["_WainscotHeight"]);
        }

        [Fact]
        public void J43_PdfReplacementStrings_FillOnlyTheColorChartKeys()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            job.JobNumber = "1001";
            job.Customer = new Customer();
            job.Customer.FirstName = "Pat";
            job.Customer.LastName = "Builder";
            Dictionary<string, string> approval = new Dictionary<string, string>();
            Dictionary<string, string> colorChart = new Dictionary<string, string>();

            // The same job fills two dictionaries: the approval-documents template adds no keys,
            // and the colour chart adds eleven.
            PdfReplacementStrings.GetReplacementStrings(PdfTemplate.ApprovalDocuments, ref approval, job);
            PdfReplacementStrings.GetReplacementStrings(PdfTemplate.ColorChart, ref colorChart, job);

            Assert.Empty(approval);
            // The keys are compared in sequence, so the order they are added in is part of the
            // check.
            Assert.Equal(new[] { "_customer", "_jobnumber", "_title", "_accepted", "_roofcolor", "_wallcolor", "_rooftrim", "_cornertrim", "_gutter", "_covertrim", "_date" }, colorChart.Keys);
            // _accepted holds the customer's first and last name joined by a space.
            Assert.Equal("Pat Builder", colorChart["_accepted"]);
            Assert.Equal("1001", colorChart["_jobnumber"]);
            Assert.Equal(main.Building.RoofColor.Name, colorChart["_roofcolor"]);
        }

        [Fact]
        public void J43_PdfTextReplacer_FillsTheFormFields()
        {
            // FormPdf builds the form in memory, and FileNode carries its bytes under a file name.
            FileNode form = new FileNode("form.pdf", FormPdf());
            // _notAField matches no form field, and the fill must still complete.
            Dictionary<string, string> values = new Dictionary<string, string>
            {
                { "_customer", "Pat Builder" }, { "_size", "1" }, { "_insulated", "yes" }, { "_notAField", "ignored" }
            };

            MemoryStream filled = new PdfTextReplacer().ReplaceAll(values, form);

            // The stream is rewound so Document reads from the first byte.
            filled.Position = 0;
            Document document = new Document(filled);
            Assert.Equal("Pat Builder", ((TextField)document.Fields["_customer"]).Value);
            RadioButtonField size = (RadioButtonField)document.Fields["_size"];
            // The value "1" selects the radio option at index 1.
            Assert.Same(size.Options[1], size.RadioButtonValue);
            // A ticked check box is set to the default state (unticked), whatever the value.
            Assert.Equal(CheckState.Off, ((CheckBoxField)document.Fields["_insulated"]).CheckBoxValue);
        }

        // ---- J44: rendering and printing ----

        [Fact]
        public void J44_DxfGdiDrawing_PrintsAndPaintsTheLayoutOntoABitmap()
        {
            DxfModel model = new DxfModel();
            DxfLayout page = Sheet("Page", new DxfLine(Color.Red, new Point3D(0, 0, 0), new Point3D(10, 5, 0)));
            model.Layouts.Add(page);
            DxfGdiDrawing drawing = new DxfGdiDrawing(model, Color.White);
            // ShowActiveLayout is turned off so the layout set next is the one drawn, as
            // J44_DxfGdiDrawing_DrawsTheActiveLayoutTheSetLayoutOrTheModel checks.
            drawing.ShowActiveLayout = false;
            drawing.DxfLayout = page;

            using (Bitmap bitmap = new Bitmap(100, 100))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Printed with thin lines before anything was painted, onto the same 100 x 100.
                graphics.Clear(Color.White);
                Rectangle margins = new Rectangle(0, 0, 100, 100);
                // The page bounds and margin bounds are both the whole 100 × 100 bitmap.
                drawing.PrintPage(new PrintDocument { PrintController = new PreviewPrintController() }, new PrintPageEventArgs(graphics, margins, margins, null), false);
                Color printed = bitmap.GetPixel(50, 50);
                // The centre pixel must be mostly red; the loose thresholds allow for blending at
                // the line's edges.
                Assert.True(printed.R > 200 && printed.G < 100 && printed.B < 100, printed.ToString());

                graphics.Clear(Color.White);
                Bounds3D bounds = drawing.Bounds;
                // Scale 10 (the 10 x 5 line into 100 x 100), Y flipped: (0,0) -> (0,75), (10,5) -> (100,25).
                drawing.Paint(graphics, WW.Cad.Base.DxfUtil.GetScaleTransform(bounds.Corner1, bounds.Corner2, bounds.Center,
                    new Point3D(0, 100, 0), new Point3D(100, 0, 0), new Point3D(50, 50, 0)), new Rectangle(0, 0, 100, 100));

                // The line's midpoint (5, 2.5) maps to (50, 50), so that pixel is on the line.
                // (50, 75) lies below the line and must stay white.
                Color middle = bitmap.GetPixel(50, 50);
                Assert.True(middle.R > 200 && middle.G < 100 && middle.B < 100, middle.ToString());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 75).ToArgb());
            }
        }

        [Theory]
        [InlineData(true, false, 10, 5)]
        [InlineData(false, true, 2, 1)]
        [InlineData(false, false, 10, 5)]
        public void J44_DxfGdiDrawing_DrawsTheActiveLayoutTheSetLayoutOrTheModel(bool showActiveLayout, bool setLayout, double maxX, double maxY)
        {
            DxfModel model = new DxfModel();
            model.Entities.Add(new DxfLine(new Point3D(0, 0, 0), new Point3D(10, 5, 0)));
            DxfLayout page = Sheet("Page", new DxfLine(new Point3D(0, 0, 0), new Point3D(2, 1, 0)));
            model.Layouts.Add(page);
            DxfGdiDrawing drawing = new DxfGdiDrawing(model, Color.White);
            drawing.ShowActiveLayout = showActiveLayout;
            drawing.DxfLayout = setLayout ? page : null;

            // With ShowActiveLayout on and no layout set, the result is the model line's corner
            // (10, 5). A set layout with it off gives the page line's (2, 1). With neither, the
            // result is the model's corner again.
            Assert.Equal(new Point3D(maxX, maxY, 0), drawing.Bounds.Corner2);
        }

        [Fact]
        public void J44_DxfConverter_GivesAnEnhancedMetafileOfTheLayout()
        {
            DxfModel model = new DxfModel();
            DxfLayout page = Sheet("Page", new DxfLine(new Point3D(0, 0, 0), new Point3D(10, 5, 0)));
            model.Layouts.Add(page);

            // The target size is 1100 × 850; the metafile itself is only checked to be an EMF.
            using (Metafile metafile = DxfConverter.GetMetafile(page, new Size2D(1100, 850)))
            {
                Assert.Equal(MetafileType.Emf, metafile.GetMetafileHeader().Type);
            }
            // Mono records nothing into the metafile, so where the layout went is read from the
            // transform it was drawn with: scale 110 (10 x 5 onto 1100 x 850), Y flipped, centred.
            Matrix4D transform = WW.Cad.Drawing.GDI.GDIGraphics3D.LastDrawTransform;
            // The scale of 110 is the smaller of 1100/10 = 110 and 850/5 = 170. The 550-high
            // drawing is centred in 850, leaving 150 above and below, so y = 0 maps to 700 and y =
            // 5 to 150.
            Assert.Equal(new Point3D(0, 700, 0), transform.Transform(new Point3D(0, 0, 0)));
            Assert.Equal(new Point3D(1100, 150, 0), transform.Transform(new Point3D(10, 5, 0)));
        }

        [Fact]
        public void J44_GLDrawing_CreateBitmaps_GivesABitmapPerView()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            SceneDrawing scene = new SceneDrawing(new RenderingOptions());
            JobSceneBuilder.PopulateJobBuildings(scene, job);
            BoundsCalculator calculator = new BoundsCalculator();
            calculator.GetBounds(scene.Model);
            Bounds3D bounds = calculator.Bounds;
            // The front view uses the identity and the side view a quarter turn about Z. The
            // second call's distance and clip outputs replace the first call's and feed the
            // projection.
            Matrix4D front = GeoUtil.GetStandardModelViewTransform(Matrix4D.Identity, bounds, out double distance, out double frontClip, out double backClip);
            Matrix4D side = GeoUtil.GetStandardModelViewTransform(Transformation4D.RotateZ(Math.PI / 2), bounds, out distance, out frontClip, out backClip);
            Matrix4D projection = GeoUtil.GetStandardPerspectiveProjectionTransform(bounds, distance, frontClip, backClip, 64, 48);

            // One bitmap is expected per model-view transform passed in.
            Bitmap[] bitmaps = GLDrawing.CreateBitmaps(scene, bounds, 64, 48, new[] { front, side }, projection);

            Assert.Equal(2, bitmaps.Length);
        }

        [Fact]
        public void J44_GeoUtil_ViewMath_GivesItsDocumentedValues()
        {
            Bounds3D bounds = new Bounds3D(new Point3D(1, 2, 3), new Point3D(7, 10, 3));   // diagonal 10, centre (4,6,3)

            Matrix4D modelView = GeoUtil.GetStandardModelViewTransform(Matrix4D.Identity, bounds, out double distance, out double frontClip, out double backClip);
            Size2D frontPlane = GeoUtil.Get3DViewingFrontPlaneSize(bounds, 800, 600);
            Size2D tallFrontPlane = GeoUtil.Get3DViewingFrontPlaneSize(bounds, 600, 800);
            Matrix4D projection = GeoUtil.GetStandardPerspectiveProjectionTransform(bounds, distance, frontClip, backClip, 800, 600);

            // Distance 20 is twice the diagonal, and the clip planes lie 12 either side of it: 20
            // − 12 = 8 and 20 + 12 = 32.
            Assert.Equal(new[] { 20.0, 8, 32 }, new[] { distance, frontClip, backClip });
            // The bounds centre lands on the view axis at depth −20, so the view looks down −Z
            // from that distance.
            Assert.Equal(new Point3D(0, 0, -20), modelView.Transform(new Point3D(4, 6, 3)));
            // At 800 × 600 the shorter side of the front plane equals the diagonal, 10, and the
            // longer side follows the 4:3 aspect, 40/3. The tall 600 × 800 window swaps the two.
            Assert.Equal(40.0 / 3, frontPlane.X, 9);
            Assert.Equal(10.0, frontPlane.Y, 9);
            Assert.Equal(10.0, tallFrontPlane.X, 9);
            Assert.Equal(40.0 / 3, tallFrontPlane.Y, 9);
            // Half width 20/3 and half height 5 at distance 20 give focal scales 3 and 4; the front
            // plane goes to depth -1 and the back plane to +1.
            Assert.Equal(3.0, projection.M00, 9);
            Assert.Equal(4.0, projection.M11, 9);
            // An M32 of −1 makes clip w equal to −z, the perspective divide for a view looking
            // down −Z.
            Assert.Equal(-1.0, projection.M32);
            Assert.Equal(-1.0, DepthAt(projection, -frontClip), 9);
            Assert.Equal(1.0, DepthAt(projection, -backClip), 9);
        }

        [Fact]
        public void J44_TextPrintDocument_CarriesTheTextOverPages()
        {
            // The text has 25 lines: the first 12 end in \r\n and the rest in \n, so both kinds of
            // break must count.
            string text = string.Join("\r\n", Enumerable.Range(1, 12).Select(i => "line " + i)) + "\n" + string.Join("\n", Enumerable.Range(13, 13).Select(i => "line " + i));
            PageTextPrintDocument document = new PageTextPrintDocument(text);
            int lineHeight;
            using (Font font = new Font(new FontFamily("Courier new"), 7f))
            {
                lineHeight = font.Height;
            }
            // A page draws lines until one crosses the 100 high margin, which is still drawn.
            int linesPerPage = 100 / lineHeight + 1;
            // This is the ceiling of 25 over the lines per page. With a line height of 11, for
            // example, 100 / 11 + 1 = 10 lines a page, which gives 3 pages.
            int pages = (25 + linesPerPage - 1) / linesPerPage;

            using (Bitmap bitmap = new Bitmap(200, 200))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                document.StartPrint();
                List<bool> morePages = new List<bool>();
                // Pages print until one reports no more; 100 pages is a stop in case that never
                // happens.
                do
                {
                    morePages.Add(document.PrintNextPage(graphics));
                }
                while (morePages.Last() && morePages.Count < 100);
                // Starting again must rewind to the first line. The first page then reports more
                // pages exactly when the text needs more than one.
                document.StartPrint();
                bool firstPageAgain = document.PrintNextPage(graphics);

                Assert.Equal(Enumerable.Repeat(true, pages - 1).Concat(new[] { false }), morePages);
                Assert.Equal(pages > 1, firstPageAgain);
            }
        }

        // ---- helpers ----

        /// <summary>A door 8' high (sill 0), 10' wide unless told, at the offset (metres) in its bay.</summary>
        private static FramedOpening Door(double offset, double widthFeet = 10)
        {
            // Widths are given in feet and stored in metres, and the top at 2.4384 m is 8'.
            return new FramedOpening { Offset = offset, Width = widthFeet * 0.3048, Top = 2.4384 };
        }

        private static DxfText Text(string text, double x, double y)
        {
            // Text height is 0.1, the height the legend sizes in the tests are built on.
            return new DxfText(text, new Point3D(x, y, 0), 0.1);
        }

        private static DxfLayout Sheet(string name, params DxfEntity[] entities)
        {
            DxfLayout layout = new DxfLayout();
            layout.Name = name;
            layout.Entities.AddRange(entities);
            return layout;
        }

        private static List<string> Texts(DxfLayout layout)
        {
            // Only DxfText entities are listed; DxfMText entities are left out.
            return layout.Entities.OfType<DxfText>().Select(t => t.Text).ToList();
        }

        private static List<string> Dimensions(DxfLayout layout)
        {
            // Only linear dimensions are listed, as their measurement text, in drawing order.
            return layout.Entities.OfType<DxfDimension.Linear>().Select(d => d.GetMeasurementText()).ToList();
        }

        private static string Footprint(IEnumerable<Point3D> points)
        {
            Bounds3D bounds = new Bounds3D();
            foreach (Point3D p in points)
            {
                bounds.Update(p);
            }
            // The invariant culture keeps the decimal separator a dot on any machine, and rounding
            // to six places hides float noise such as 6.0960000001.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1} {2},{3}",
                Math.Round(bounds.Corner1.X, 6), Math.Round(bounds.Corner1.Y, 6), Math.Round(bounds.Corner2.X, 6), Math.Round(bounds.Corner2.Y, 6));
        }

        /// <summary>The front wall page of the main building with the doors two to a bay, on a one-sheet template.</summary>
        private static DxfInsert DrawFrontWallLegend(DxfText mark, params FramedOpening[] doors)
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            for (int i = 0; i < doors.Length; i++)
            {
                // i / 2 puts doors 0 and 1 in bay 0, and doors 2 and 3 in bay 1.
                main.Building.FrontWall.SideWallBays[i / 2].FramedOpenings.Add(doors[i]);
            }
            DxfModel template = new DxfModel();
            // The header text height of 0.1 matches the size the legend tests' expected numbers
            // are built from.
            template.Header.DimensionStyle.TextHeight = 0.1;
            template.Layouts.Add(Sheet("Sheet", new DxfViewport { Id = 2, Center = new Point3D(5.5, 4.5, 0), Size = new Size2D(10, 7) }, mark));
            // The page is taken from the round-tripped model, not from template.
            DxfLayout page = WriteAndRead(template).Layouts["Sheet"];

            // Only the front wall is drawn, straight onto the page, where the legend appears as an
            // insert.
            new DxfApprovalDrawingCreator.SideWall(page, job, main.Building, 1, 1, null).DrawFrontWall();

            // The legend block is named Legend plus the layout name.
            return page.Entities.OfType<DxfInsert>().Single(i => i.Block.Name == "Legend Sheet");
        }

        private static DxfModel WriteAndRead(DxfModel model)
        {
            string path = TempFile(".dxf");
            try
            {
                // The model is written to a real file and read back, so it is exactly as DxfReader
                // builds it.
                DxfWriter.Write(path, model, false);
                using (FileStream stream = File.OpenRead(path))
                {
                    return DxfReader.Read(stream);
                }
            }
            finally
            {
                // This runs after the using block has closed the stream, so the file is no longer
                // open when it is deleted.
                File.Delete(path);
            }
        }

        private static string TempFile(string extension)
        {
            // A new GUID per call (32 hex digits with "N") keeps names unique across tests running
            // at the same time.
            return Path.Combine(Path.GetTempPath(), "drawing-job-" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>Clip depth over clip w of the eye-space point (0, 0, z).</summary>
        private static double DepthAt(Matrix4D projection, double z)
        {
            // Matrix4D.Transform drops the fourth row, so the divide by w is done here for the
            // eye-space point (0, 0, z, 1).
            return (projection.M22 * z + projection.M23) / (projection.M32 * z + projection.M33);
        }

        /// <summary>A one-page form: the text field "_customer" and the radio group "_size" (Small, Large).</summary>
        private static byte[] FormPdf()
        {
            // The objects are numbered from 1 in array order, so a reference "n 0 R" points at
            // array index n − 1.
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R 5 0 R 9 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R 6 0 R 7 0 R 9 0 R] >>",
                "<< /FT /Tx /T (_customer) /Type /Annot /Subtype /Widget /Rect [10 150 190 170] /P 3 0 R >>",
                "<< /FT /Btn /Ff 49152 /T (_size) /V /Off /Kids [6 0 R 7 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /Parent 5 0 R /Rect [10 100 30 120] /P 3 0 R /AS /Off /AP << /N << /Small 8 0 R /Off 8 0 R >> >> >>",
                "<< /Type /Annot /Subtype /Widget /Parent 5 0 R /Rect [40 100 60 120] /P 3 0 R /AS /Off /AP << /N << /Large 8 0 R /Off 8 0 R >> >> >>",
                "<< /Length 0 >>\nstream\n\nendstream",
                "<< /FT /Btn /T (_insulated) /V /Yes /AS /Yes /Type /Annot /Subtype /Widget /Rect [10 50 30 70] /P 3 0 R /AP << /N << /Yes 8 0 R /Off 8 0 R >> >> >>"
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                // Each object's offset is taken before it is written; StringBuilder length equals
                // the byte count because the text is ASCII.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            // startxref must point at the xref keyword.
            int xref = pdf.Length;
            // Entry 0 is the free-list head, so the table holds one more entry than there are
            // objects.
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                // Each entry is a ten-digit offset, generation 0 and n, making 20 bytes with its "
                // \n" ending.
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            // /Size counts entry 0 too.
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>An info provider as the quoting client hands in: members marked with their placeholder.</summary>
        private class QuoteInfo
        {
            /// <summary>
            /// Each attribute ties a placeholder to a member. A Quantity makes the value converted
            /// and formatted in the drawing's units, as the J43 tests check.
            /// </summary>
            [DrawingReplaceId("_Name")]
            public string Name { get { return "Shop"; } }

            [DrawingReplaceId("_Width", Quantity.Length)]
            public double Width { get { return 3.81; } }

            [DrawingReplaceId("_Wind", Quantity.Speed)]
            public int Wind { get { return 90; } }

            [DrawingReplaceId("_Weight", Quantity.Mass)]
            public double Weight { get { return 100; } }

            /// <summary>
            /// This is a method member that takes a DrawingInfoContext. It formats the context's
            /// metre-to-drawing scaling as a length, which is one metre in drawing units.
            /// </summary>
            [DrawingReplaceId("_OneMeter")]
            public string OneMeter(DrawingInfoContext context)
            {
                return DxfDimension.GetLinearMeasurementText(context.DimStyleOverrides, context.MeterToAutocadScaling);
            }
        }

        private class IntegerLengthInfo
        {
            /// <summary>
            /// This is a length quantity on an int member, which AddReplaceStrings refuses.
            /// </summary>
            [DrawingReplaceId("_Span", Quantity.Length)]
            public int Span { get { return 3; } }
        }

        /// <summary>Prints pages of the document on a graphics with 100 high margins, as a print controller would.</summary>
        private class PageTextPrintDocument : TextPrintDocument
        {
            public PageTextPrintDocument(string text) : base(text)
            {
            }

            /// <summary>
            /// These members expose the protected print events, so the test can drive pages without
            /// a printer.
            /// </summary>
            public void StartPrint()
            {
                OnBeginPrint(new PrintEventArgs());
            }

            public bool PrintNextPage(Graphics graphics)
            {
                // The margin box is 200 × 100; its height of 100 sets how many lines fit on a
                // page.
                Rectangle margins = new Rectangle(0, 0, 200, 100);
                PrintPageEventArgs e = new PrintPageEventArgs(graphics, margins, margins, null);
                OnPrintPage(e);
                // HasMorePages, as set by OnPrintPage, tells whether another page follows.
                return e.HasMorePages;
            }
        }
    }
}
