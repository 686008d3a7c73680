using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Logic;
using ALTENOR.Services;
using ALTENOR.Validation;
using WW.Math;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>
    /// Jobs J7–J9: bay widths, wall and roof geometry, opening placement. The default building
    /// (BuildingFactory) is 12.192 m wide and 18.288 m long, with 4.2672 m eaves, a 1:12 gable
    /// roof, side wall bays of 6.096 m and end wall bays of 4.1656, 3.8608 and 4.1656 m.
    /// </summary>
    public class GeometryJobTests
    {
        private static double[] Round(IEnumerable<double> values)
        {
            return values.Select(v => System.Math.Round(v, 6)).ToArray();
        }

        private static void AssertPoints(double[] expectedXY, IEnumerable<Point2D> points)
        {
            Assert.Equal(expectedXY, Round(points.SelectMany(p => new[] { p.X, p.Y })));
        }

        private static ValidationErrorCode[] Validate(Wall wall)
        {
            var errors = new List<ValidationError>();
            wall.ValidateFramedOpenings(new ValidationTarget(ValidationTargetType.Wall), errors);
            return errors.Select(e => e.ErrorCode).ToArray();
        }

        // J7: the 12 x 14 ft door gets jamb columns at 10 and 22; the 38 ft bay is split at the
        // window edge nearest its middle (40), which leaves bays within 20 ft.
        [Fact]
        public void EndWallBayCalculator_SplitsAroundTwoOpenings()
        {
            var result = EndWallBayCalculator.Calculate(60, new[]
            {
                new EndWallOpeningInput { OffsetLeft = 10, Width = 12, Height = 14 },
                new EndWallOpeningInput { OffsetLeft = 40, Width = 4, Height = 4 },
            });

            Assert.Equal(new[] { 0.0, 10, 22, 40, 60 }, Round(result.ColumnPositions));
            Assert.Equal(new[] { 10.0, 12, 18, 20 }, Round(result.BayWidths));
        }

        // J7: without openings bays are spread evenly at most 20 ft; an opening wider than 20 ft
        // allows bays up to 25 ft.
        [Fact]
        public void EndWallBayCalculator_EvenSplitAndWideOpeningLimit()
        {
            Assert.Equal(new[] { 16.666667, 16.666667, 16.666667 }, Round(EndWallBayCalculator.Calculate(50, null).BayWidths));

            var wide = EndWallBayCalculator.Calculate(50, new[] { new EndWallOpeningInput { OffsetLeft = 13, Width = 24, Height = 16 } });
            Assert.Equal(new[] { 13.0, 24, 13 }, Round(wide.BayWidths));
        }

        // J7: end wall bays 0 and 1 each with an opening (ending at 3 and at 1.5 in their bay).
        [Fact]
        public void BayWidthUpdater_EndWallBaysKeepTheirOpenings()
        {
            EndWall wall = BuildingFactory.CreateDefaultBuilding().LeftWall;
            wall.EndWallBays[0].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 2, Top = 2.1 });
            wall.EndWallBays[1].FramedOpenings.Add(new FramedOpening { Offset = 0.5, Width = 1, Top = 2.1 });

            double left, right;
            BayWidthUpdater.GetMinBayWidths(wall.EndWallBays[0], wall.EndWallBays[1], out left, out right);

            Assert.Equal(3, left, 6);
            Assert.Equal(1.5, right, 6);
        }

        // J7: a right end wall bay with a wide opening keeps its own minimum of 20 ft.
        [Fact]
        public void BayWidthUpdater_RightBayKeepsItsOwnMinimum()
        {
            EndWall wall = BuildingFactory.CreateDefaultBuilding().LeftWall;
            wall.EndWallBays[1].WideOpening = new WideOpening();

            double left, right;
            BayWidthUpdater.GetMinBayWidths(wall.EndWallBays[0], wall.EndWallBays[1], out left, out right);

            Assert.Equal(0.3048, left, 6);
            Assert.Equal(6.096, right, 6);
        }

        // J7: side walls also keep room for the openings in the back wall bays under the same
        // roof bays; side wall openings stay 1 ft from the bay edge.
        [Fact]
        public void BayWidthUpdater_SideWallBaysIncludeTheOppositeWall()
        {
            Building building = BuildingFactory.CreateDefaultBuilding();
            building.FrontWall.Bays[0].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 3, Top = 2.1 });
            building.RoofBays[1].BackBay.FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 4, Top = 2.1 });

            double left, right;
            BayWidthUpdater.GetMinBayWidths(building.FrontWall.Bays[0], building.FrontWall.Bays[1], out left, out right);
            Assert.Equal(4.3048, left, 6);
            Assert.Equal(5.3048, right, 6);

            BayWidthUpdater.GetMinBayWidths(building.BackWall.Bays[1], building.BackWall.Bays[2], out left, out right);
            Assert.Equal(5.3048, left, 6);
            Assert.Equal(4.3048, right, 6);
        }

        // J8: ridge 6.096 m in at 4.2672 + 6.096 / 12 = 4.7752 m.
        [Fact]
        public void DefaultBuilding_WallAndRoofGeometry()
        {
            Building building = BuildingFactory.CreateDefaultBuilding();

            AssertPoints(new[] { -6.096, 4.2672, 0, 4.7752, 6.096, 4.2672 }, building.GetRoofContour());
            Assert.Equal(4.7752, building.GetRoofPeakHeight(), 6);
            AssertPoints(new[] { 12.192, 0, 12.192, 4.2672, 6.096, 4.7752, 0, 4.2672, 0, 0 }, building.LeftWall.GetWallContour());
            Assert.Equal(55.1224704, building.LeftWall.GetArea(), 6); // 12.192 x 4.2672 + 12.192 x 0.508 / 2
            AssertPoints(new[] { 18.288, 0, 18.288, 4.2672, 0, 4.2672, 0, 0 }, building.FrontWall.GetWallContour());
            Assert.Equal(78.0385536, building.FrontWall.GetArea(), 6);
            Assert.Equal(85.344, building.FrontWall.GetPanelLength(0.9144, 0), 6); // 20 panels of 4.2672
            // End wall bay 1 runs from 4.1656 to 8.0264 under the ridge at 6.096.
            AssertPoints(new[] { 3.8608, 4.614333, 1.9304, 4.7752, 0, 4.614333, 0, 0, 3.8608, 0 },
                building.LeftWall.Bays[1].GetContour(false));

            building.RoofBays[0].BackBay.EaveExtension = 1.2192;
            AssertPoints(new[] { -7.3152, 4.1656, -6.096, 4.2672, 0, 4.7752, 6.096, 4.2672 }, building.GetRoofContour(0));
        }

        // J8: a single slope lean-to falls from its front eave (3.2672) to its back eave
        // (3.2672 - 6.096 / 12 = 2.7592).
        [Fact]
        public void LeanTo_SingleSlopeRoofAndEndWall()
        {
            Building leanTo = BuildingFactory.CreateDefaultLeanToBuilding(BuildingFactory.CreateDefaultBuilding(), Side.Back);

            AssertPoints(new[] { -3.048, 2.7592, 3.048, 3.2672 }, leanTo.GetRoofContour());
            Assert.Equal(3.2672, leanTo.GetRoofPeakHeight(), 6);
            AssertPoints(new[] { 6.096, 0, 6.096, 3.2672, 0, 2.7592, 0, 0 }, leanTo.LeftWall.GetWallContour());
            Assert.Equal(18.3684672, leanTo.LeftWall.GetArea(), 6);
        }

        // J8: the back eave is lower, so panels run from the front eave down: 7 panels of 3 ft
        // whose tops are 3.2672 - k x 0.9144 / 12, k = 0..6, in all 7 x 3.2672 - 21 x 0.0762.
        [Fact]
        public void EndWall_PanelLengthOfSingleSlopeRoof()
        {
            Building leanTo = BuildingFactory.CreateDefaultLeanToBuilding(BuildingFactory.CreateDefaultBuilding(), Side.Back);

            Assert.Equal(21.2702, leanTo.LeftWall.GetPanelLength(0.9144, 0), 6);
            Assert.Equal(21.2702 + 7 * 0.1, leanTo.RightWall.GetPanelLength(0.9144, 0.1), 6);
        }

        // J8
        [Fact]
        public void MergedBayCanopy_MergesEqualNeighbours()
        {
            SideWall wall = BuildingFactory.CreateDefaultBuilding().FrontWall;
            wall.Bays[0].Canopy = new Canopy();
            wall.Bays[1].Canopy = new Canopy();

            MergedBayCanopy merged = Assert.Single(MergedBayCanopy.GetMergedBayCanopies(wall));
            Assert.Equal(0, merged.StartBayIndex);
            Assert.Equal(1, merged.EndBayIndex);
            Assert.Equal(12.192, merged.Length, 6);
            Assert.Equal(3, merged.NumberOfBeams);

            wall.Bays[2].Canopy = new Canopy { Height = wall.Bays[0].Canopy.Height + 1 };
            Assert.Equal(new[] { 0, 2 }, MergedBayCanopy.GetMergedBayCanopies(wall).Select(m => m.StartBayIndex).ToArray());
        }

        // J9
        [Fact]
        public void ValidateFramedOpenings_FindsOverlap()
        {
            SideWall wall = BuildingFactory.CreateDefaultBuilding().FrontWall;
            Bay bay = wall.Bays[1];
            bay.FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1.2, Top = 2.1 });
            Assert.Empty(Validate(wall));

            bay.FramedOpenings.Add(new FramedOpening { Offset = 1.5, Width = 1.2, Top = 2.1 });
            var errors = new List<ValidationError>();
            wall.ValidateFramedOpenings(new ValidationTarget(ValidationTargetType.Wall), errors);
            ValidationError overlap = Assert.Single(errors, e => e.ErrorCode == ValidationErrorCode.FramedOpeningsOverlap);
            Assert.Equal(1, overlap.Target.Index);
            Assert.Equal(ValidationTargetType.FramedOpening, overlap.Target.Type);
        }

        // J9: in a 6.096 m side wall bay an opening keeps 1 ft from both bay edges; in an end
        // wall bay (no margin) an opening in the next bay keeps it 18 in away.
        [Fact]
        public void FramedOpeningConstraints_KeepTheOpeningInsideItsBay()
        {
            Building building = BuildingFactory.CreateDefaultBuilding();
            var opening = new FramedOpening { Offset = 1, Width = 1.2, Top = 2.1 };
            building.FrontWall.Bays[1].FramedOpenings.Add(opening);
            double min, max, maxWidth;
            building.FrontWall.GetFramedOpeningOffsetConstraints(opening, out min, out max);
            building.FrontWall.GetFramedOpeningWidthConstraints(opening, out maxWidth);
            Assert.Equal(0.3048, min, 6);
            Assert.Equal(4.5912, max, 6); // 6.096 - 1.2 - 0.3048
            Assert.Equal(4.7912, maxWidth, 6); // 6.096 - 0.3048 - 1

            EndWall end = building.LeftWall;
            var first = new FramedOpening { Offset = 1, Width = 1.2, Top = 2.1 };
            end.EndWallBays[0].FramedOpenings.Add(first);
            end.EndWallBays[1].FramedOpenings.Add(new FramedOpening { Offset = 0.2, Width = 1, Top = 2.1 });
            end.GetFramedOpeningOffsetConstraints(first, out min, out max);
            end.GetFramedOpeningWidthConstraints(first, out maxWidth);
            Assert.Equal(0, min, 6);
            Assert.Equal(2.7084, max, 6); // 4.1656 + 0.2 - 0.4572 - 1.2
            Assert.Equal(2.9084, maxWidth, 6); // 4.1656 + 0.2 - 0.4572 - 1

            // Moved past its limits, both openings break the 18 in gutter.
            first.Offset = 3;
            Assert.Equal(new[] { ValidationErrorCode.InvalidFramedOpeningOffset, ValidationErrorCode.InvalidFramedOpeningWidth,
                ValidationErrorCode.InvalidFramedOpeningOffset }, Validate(end));
        }

        // J9: a door under a window must share its columns or keep them 1 ft apart; dragging the
        // door right snaps it to the nearest valid offset ahead (1 ft right of the window's left).
        [Fact]
        public void StackedOpenings_ColumnsAndSnapping()
        {
            SideWall wall = BuildingFactory.CreateDefaultBuilding().FrontWall;
            Bay bay = wall.Bays[1];
            bay.FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1, SillHeight = 3, Top = 4 });
            var door = new FramedOpening { Offset = 1, Width = 1, Top = 2.1 };
            bay.FramedOpenings.Add(door);
            Assert.Empty(Validate(wall));

            door.Offset = 1.1;
            Assert.Equal(new[] { ValidationErrorCode.StackedOpeningColumnsTooClose }, Validate(wall));

            Assert.Equal(1.3048, wall.SnapOffsetForStackedColumns(door, 1.1, 0.5), 6);
            Assert.Equal(0.6952, wall.SnapOffsetForStackedColumns(door, 0.9, 1.5), 6); // dragging left
            Assert.Equal(2.5, wall.SnapOffsetForStackedColumns(door, 2.5, 1.5), 6); // no conflict
        }
    }
}
