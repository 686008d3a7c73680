/*
 * Exercises BuildingManagerService and the services around it on jobs of buildings: creating main,
 * lean-to and attached buildings, removing them, validating the configuration, normalizing
 * sheeting and framing, placing lean-tos and deriving their lengths, ordering dependencies,
 * cloning and locking, and choosing door sizes. Most tests start from an empty Job and add
 * buildings through the shared service field, then check the buildings, positions and error codes
 * that result. Lengths are in metres, and the comments convert them from feet (1 ft = 0.3048 m).
 * Doubles are compared to six decimal places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Services;
using ALTENOR.Validation;
using ALTENOR.Validation.Business;
using WW.Math;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>
    /// Jobs J1–J6, J10 and J11: buildings, placement, dependencies, cloning and door models.
    /// Default buildings are 12.192 m (40 ft) wide, 18.288 m (60 ft) long with 3 roof bays of
    /// 6.096 m, 4.2672 m (14 ft) eaves and a 1:12 roof; a default lean-to is 6.096 m wide with its
    /// high eave 1 m below the parent's.
    /// </summary>
    public class ModelJobTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so this service never carries a job or
        /// building from one test to the next.
        /// </summary>
        private readonly BuildingManagerService service = new BuildingManagerService();

        /// <summary>
        /// Keeps the errors in the order they were reported, so an array comparison checks both the
        /// order and the count of the codes.
        /// </summary>
        private static ValidationErrorCode[] Codes(ValidationResult result)
        {
            return result.Errors.Select(e => e.ErrorCode).ToArray();
        }

        /// <summary>
        /// Both coordinates are compared to six decimal places, which absorbs the rounding of
        /// feet-to-metre sums such as 6.096 + 3.048.
        /// </summary>
        private static void AssertPosition(double x, double y, Building building)
        {
            Assert.Equal(x, building.Position.X, 6);
            Assert.Equal(y, building.Position.Y, 6);
        }

        // J1
        [Fact]
        public void CreateBuilding_MainLeanToAndAttached_AreAddedWithTheirRelationship()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            // 15 + 20 + 25 ft make 60 ft, so the building keeps its 18.288 m length.
            main.Building.RoofBays[0].Width = 4.572; // bays of 15, 20 and 25 ft
            // The lean-to is created after the width change, so its bay widths checked below are
            // drawn from the altered 15, 20 and 25 ft bays.
            var leanTo = service.CreateBuilding(job, main, BuildingRelationshipType.LeanTo, Side.Front);
            var attached = service.CreateBuilding(job, main, BuildingRelationshipType.Attached, Side.Right);

            // Buildings are appended to the job in the order they were created.
            Assert.Equal(new[] { main, leanTo, attached }, job.Buildings.ToArray());
            Assert.Equal("Main", main.DisplayName);
            Assert.Equal(3, main.Building.RoofBays.Count);
            // Three roof bays give four frame lines, one at each bay boundary, numbered 0 to 3.
            Assert.Equal(4, main.Building.FrameLines.Count);
            Assert.Equal(3, main.Building.LeftWall.EndWallBays.Count);
            // After a lean-to has been added, the main building is expected to report
            // PreparedForLeanTo.
            Assert.True(main.Building.PreparedForLeanTo);

            Assert.Equal(BuildingRelationshipType.LeanTo, leanTo.RelationshipType);
            Assert.Same(main, leanTo.ParentBuilding);
            Assert.Equal(Side.Front, leanTo.AttachmentSide);
            // The default name depends on the side; a left lean-to is named "LTLEW" in the later
            // tests.
            Assert.Equal("LTFSW", leanTo.DisplayName);
            Assert.Equal(0, leanTo.StartFramelineIndex);
            Assert.Equal(3, leanTo.EndFramelineIndex);
            Building lt = leanTo.Building;
            Assert.Equal(FrameProfile.LeanTo, lt.FrameProfile);
            // Turned by π, the front lean-to takes the parent's bays in reverse, so in site
            // coordinates its frame lines stand on the parent's and clear a door in the middle bay.
            Assert.Equal(new[] { 7.62, 6.096, 4.572 }, lt.RoofBays.Select(r => Math.Round(r.EffectiveWidth, 6)).ToArray());
            Assert.Equal(Enumerable.Range(0, 4).Select(i => Math.Round(main.Building.GetFrameY(i), 6)),
                Enumerable.Range(0, 4).Select(i => Math.Round(lt.Position.Y + Math.Cos(lt.OrientationAngle) * lt.GetFrameY(3 - i), 6)));
            // A 10 ft door set 2 ft into the parent's 6.096 m front bay 1 ends at 3.6576 m, inside
            // that bay. With the lean-to frames on the parent's lines, LeanToValidator reports
            // nothing.
            main.Building.FrontWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 0.6096, Width = 3.048, Top = 2.4384 });
            var errors = new List<ValidationError>();
            LeanToValidator.Validate(leanTo, errors);
            Assert.Empty(errors);
            // 4.2672 - 1 = 3.2672 at the front. The back eave falls 6.096 / 12 = 0.508 m across
            // the lean-to's width, giving 2.7592.
            Assert.Equal(3.2672, lt.FrontWall.EaveHeight, 6);
            Assert.Equal(2.7592, lt.BackWall.EffectiveEaveHeight, 6);

            Assert.Equal("Attached Building (Right Side)", attached.DisplayName);
            Assert.Same(main, attached.ParentBuilding);
            Assert.Equal(7.3152, attached.Building.Width, 6); // 0.6 x parent width
            // 0.6 x the parent's 18.288 m length.
            Assert.Equal(10.9728, attached.Building.Length, 6);
        }

        // J1: a roof-only type given by the caller gets roof-only framing.
        [Fact]
        public void CreateLeanTo_RoofOnlyType_GetsRigidEndsAndPortalFrames()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            // The given name and building type replace the defaults. A left lean-to is placed by
            // foot offsets, not frame lines, so both offsets are 0 and StartFramelineIndex stays
            // null.
            var leanTo = service.CreateLeanTo(job, main, Side.Left, "Shed", BuildingType.RoofOnlyToRemainOpen);

            Building lt = leanTo.Building;
            Assert.Equal("Shed", leanTo.DisplayName);
            Assert.Equal(0.0, leanTo.StartOffsetFeet);
            Assert.Equal(0.0, leanTo.EndOffsetFeet);
            Assert.Null(leanTo.StartFramelineIndex);
            Assert.Equal(BuildingType.RoofOnlyToRemainOpen, lt.BuildingType);
            // The roof-only type gives the same framing as normalizing an all-open building in the
            // J4 test: rigid end walls and portal frames on both side walls.
            Assert.Equal(EndWallCondition.NonExpandableRigid, lt.LeftWall.EndWallCondition);
            Assert.Equal(EndWallCondition.NonExpandableRigid, lt.RightWall.EndWallCondition);
            Assert.Equal(WindFramingType.PortalFrame, lt.FrontWall.WindFramingType);
            Assert.Equal(WindFramingType.PortalFrame, lt.BackWall.WindFramingType);
        }

        // J2
        [Fact]
        public void RemoveBuilding_RefusesLastAndParent_RemovesPlainLeanTo()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            // A lone building is refused even though nothing depends on it.
            Assert.Equal(new[] { ValidationErrorCode.CannotRemoveLastBuilding }, Codes(service.RemoveBuilding(job, main)));

            var leanTo = service.CreateLeanTo(job, main, Side.Left);
            // Removing a parent that still has a lean-to fails. The error's values name the
            // dependent, and the job keeps both buildings.
            var refused = service.RemoveBuilding(job, main);
            Assert.Equal(new[] { ValidationErrorCode.BuildingHasDependencies }, Codes(refused));
            Assert.Equal(new object[] { "LTLEW" }, refused.Errors[0].Values.ToArray());
            Assert.Equal(2, job.Buildings.Count);

            // A lean-to with no dependents of its own is removed, which leaves only the main
            // building.
            Assert.True(service.RemoveBuilding(job, leanTo).IsValid);
            Assert.Equal(new[] { main }, job.Buildings.ToArray());
        }

        // J2
        [Fact]
        public void AttachLeanTo_ClampsLengthAndEaveToTheParent()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            // This building is not in the job. Its 30 m length and 8 m eave both exceed what the
            // parent allows.
            var other = new JobBuilding(BuildingFactory.CreateDefaultBuilding());
            other.Building.Length = 30;
            other.Building.FrontWall.EaveHeight = 8;

            // Attaching at the back cuts the length to the parent's 18.288 m and brings both eaves
            // down to 1 m below the parent's 4.2672 m eave.
            service.AttachLeanTo(main, other, Side.Back);

            Building b = other.Building;
            Assert.Equal(BuildingRelationshipType.LeanTo, other.RelationshipType);
            Assert.Same(main, other.ParentBuilding);
            Assert.Equal(18.288, b.Length, 6);
            Assert.Equal(3.2672, b.FrontWall.EaveHeight, 6);
            Assert.Equal(3.2672, b.BackWall.EaveHeight, 6);
            AssertPosition(-12.192, 0, b); // 6.096 + half its 12.192 width behind the parent
            // The back side keeps orientation 0, as in the Back row of the placement theory.
            Assert.Equal(0, b.OrientationAngle, 6);
        }

        // J2: on an active single slope lean-to the back eave follows the front; the front
        // (high) eave must still end 1 m below the parent's eave.
        [Fact]
        public void AttachLeanTo_SingleSlopeLeanTo_HighEaveEndsBelowParent()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            var tall = BuildingFactory.CreateDefaultBuilding();
            tall.FrontWall.EaveHeight = 8;
            // The lean-to is made from a taller building than the one it is attached to, so
            // attaching has to lower its eaves.
            var leanTo = new JobBuilding(BuildingFactory.CreateDefaultLeanToBuilding(tall, Side.Back));

            service.AttachLeanTo(main, leanTo, Side.Back);

            // 4.2672 - 1 = 3.2672, whatever eave the lean-to brought with it.
            Assert.Equal(3.2672, leanTo.Building.FrontWall.EaveHeight, 6);
            Assert.Equal(2.7592, leanTo.Building.BackWall.EffectiveEaveHeight, 6); // 3.2672 - 6.096/12
        }

        // J3
        [Fact]
        public void ValidateBuildingConfiguration_ReportsMissingMainAndParent()
        {
            var job = new Job();
            // An empty job yields NoBuildingsDefined and no other code.
            Assert.Equal(new[] { ValidationErrorCode.NoBuildingsDefined }, Codes(service.ValidateBuildingConfiguration(job)));

            var orphan = new JobBuilding(BuildingFactory.CreateDefaultBuilding());
            // This lean-to has no parent, and the job has no main building.
            orphan.RelationshipType = BuildingRelationshipType.LeanTo;
            job.Buildings.Add(orphan);

            var result = service.ValidateBuildingConfiguration(job);
            // Two codes in this order: first the missing main, then the parent error for the
            // lean-to.
            Assert.Equal(new[] { ValidationErrorCode.NoMainBuildingDefined, ValidationErrorCode.InvalidParentBuilding },
                Codes(result));
            Assert.Equal(new object[] { "LTLEW" }, result.Errors[1].Values.ToArray()); // the lean-to's name
        }

        // J3: BuildingValidationService rules as the manager applies them.
        [Fact]
        public void BuildingValidationService_BlocksSecondMainDeepHierarchyAndLastMainChange()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            var leanTo = service.CreateLeanTo(job, main, Side.Front);
            var rules = new BuildingValidationService();

            // A second main in the same job throws InvalidOperationException instead of returning
            // an error result.
            Assert.Throws<InvalidOperationException>(() => service.CreateBuilding(job, null, BuildingRelationshipType.Main));
            // A lean-to cannot be the parent of another lean-to. The refused call adds no building
            // and leaves the lean-to unprepared.
            Assert.Throws<InvalidOperationException>(() => service.CreateLeanTo(job, leanTo, Side.Back));
            Assert.False(leanTo.Building.PreparedForLeanTo);
            Assert.Equal(2, job.Buildings.Count);

            // A building cannot be chosen as its own parent.
            Assert.Equal(new[] { ValidationErrorCode.InvalidParentBuilding }, Codes(rules.ValidateParentSelection(main, main, job)));
            // The only main building cannot be turned into a lean-to.
            Assert.Equal(new[] { ValidationErrorCode.CannotChangeLastMainBuilding },
                Codes(rules.ValidateMainBuildingTypeChange(main, BuildingRelationshipType.LeanTo, job)));
            // Promoting the lean-to to main is allowed, since the job would then still have a
            // main.
            Assert.True(rules.ValidateMainBuildingTypeChange(leanTo, BuildingRelationshipType.Main, job).IsValid);
            // Two unsaved mains, both with an empty Id: either may change.
            leanTo.RelationshipType = BuildingRelationshipType.Main;
            // With two mains in the job, demoting one still leaves a main.
            Assert.True(rules.ValidateMainBuildingTypeChange(main, BuildingRelationshipType.LeanTo, job).IsValid);
        }

        // J3
        [Fact]
        public void MakeUniqueDisplayName_NumbersFromTwoIgnoringCase()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            // "Main" is already taken, so the name gets the first free number, which is 2.
            var second = service.CreateLeanTo(job, main, Side.Left, "Main");

            Assert.Equal("Main2", second.DisplayName);
            // The input is trimmed and compared without regard to case. "Main" and "Main2" are
            // both taken, so the trimmed upper-case name becomes MAIN3.
            Assert.Equal("MAIN3", BuildingManagerService.MakeUniqueDisplayName(job, " MAIN ", null));
            // Passing the building being renamed as the one to skip lets it keep its own name.
            Assert.Equal("Main", BuildingManagerService.MakeUniqueDisplayName(job, "Main", main));
            Assert.Equal("Main.2", BuildingManagerService.MakeUniqueDisplayName(job, "Main.", null)); // "Main." collides with "Main"
            // A name that is blank after trimming throws ArgumentException.
            Assert.Throws<ArgumentException>(() => BuildingManagerService.MakeUniqueDisplayName(job, "  ", null));
        }

        // J4
        [Fact]
        public void NormalizeSheetingAndFraming_OpenWalls()
        {
            var roofOnly = BuildingFactory.CreateDefaultBuilding();
            // Opening every wall leaves only the roof.
            foreach (Wall wall in roofOnly.Walls)
                wall.IsOpen = true;
            BuildingManagerService.NormalizeSheetingAndFraming(roofOnly);
            Assert.Equal(BuildingType.RoofOnlyToRemainOpen, roofOnly.BuildingType);
            Assert.Equal(EndWallCondition.NonExpandableRigid, roofOnly.LeftWall.EndWallCondition);
            Assert.Equal(EndWallCondition.NonExpandableRigid, roofOnly.RightWall.EndWallCondition);
            Assert.Equal(WindFramingType.PortalFrame, roofOnly.FrontWall.WindFramingType);
            Assert.Equal(WindFramingType.PortalFrame, roofOnly.BackWall.WindFramingType);

            var partly = BuildingFactory.CreateDefaultBuilding();
            partly.BackWall.IsOpen = true;
            // With one open wall the building is partially sheeted to remain open. Only that wall
            // gets portal frames; the closed front keeps panel shear and the end walls keep
            // bearing frames.
            BuildingManagerService.NormalizeSheetingAndFraming(partly);
            Assert.Equal(BuildingType.PartiallySheetedToRemainOpen, partly.BuildingType);
            Assert.Equal(WindFramingType.PortalFrame, partly.BackWall.WindFramingType);
            Assert.Equal(WindFramingType.PanelShear, partly.FrontWall.WindFramingType);
            Assert.Equal(EndWallCondition.BearingFrame, partly.LeftWall.EndWallCondition);
        }

        // J4: all-open bays become an open wall; the open front of a lean-to alone keeps it
        // enclosed; a framed opening over 20 ft upgrades only a default end wall.
        [Fact]
        public void NormalizeSheetingAndFraming_Branches()
        {
            var bays = BuildingFactory.CreateDefaultBuilding();
            // Every bay of the front wall is open, but the wall itself is not marked open.
            foreach (Bay bay in bays.FrontWall.Bays)
                bay.IsOpen = true;
            // Normalizing marks the wall open and clears the bay flags, and the building becomes
            // partially sheeted.
            BuildingManagerService.NormalizeSheetingAndFraming(bays);
            Assert.True(bays.FrontWall.IsOpen);
            Assert.False(bays.FrontWall.Bays[0].IsOpen);
            Assert.Equal(BuildingType.PartiallySheetedToRemainOpen, bays.BuildingType);
            Assert.Equal(WindFramingType.PortalFrame, bays.FrontWall.WindFramingType);

            var leanTo = BuildingFactory.CreateDefaultLeanToBuilding(BuildingFactory.CreateDefaultBuilding(), Side.Back);
            leanTo.BuildingType = BuildingType.FullySheeted;
            // Marked fully sheeted, the lean-to becomes PartiallySheetedToBeEnclosed, not
            // ToRemainOpen, and its front wall keeps panel shear instead of portal frames.
            BuildingManagerService.NormalizeSheetingAndFraming(leanTo);
            Assert.Equal(BuildingType.PartiallySheetedToBeEnclosed, leanTo.BuildingType);
            Assert.Equal(WindFramingType.PanelShear, leanTo.FrontWall.WindFramingType);

            var wide = BuildingFactory.CreateDefaultBuilding();
            // 6.2 m is wider than 20 ft (6.096 m).
            wide.LeftWall.EndWallBays[0].FramedOpenings.Add(new FramedOpening { Width = 6.2, Top = 4 });
            wide.RightWall.EndWallBays[0].FramedOpenings.Add(new FramedOpening { Width = 6.2, Top = 4 });
            // The right wall already has a non-default condition, so normalizing leaves it as it
            // is, while the left wall is raised to NonExpandableRigid.
            wide.RightWall.EndWallCondition = EndWallCondition.HotRolledRafter;
            BuildingManagerService.NormalizeSheetingAndFraming(wide);
            // Wide openings alone do not change the building type.
            Assert.Equal(BuildingType.FullySheeted, wide.BuildingType);
            Assert.Equal(EndWallCondition.NonExpandableRigid, wide.LeftWall.EndWallCondition);
            Assert.Equal(EndWallCondition.HotRolledRafter, wide.RightWall.EndWallCondition);
        }

        // J5
        [Theory]
        [InlineData(Side.Front, 9.144, 0.0, Math.PI, 18.288)]
        [InlineData(Side.Back, -9.144, 0.0, 0.0, 18.288)]
        [InlineData(Side.Left, 0.0, -12.192, Math.PI / 2, 12.192)]
        [InlineData(Side.Right, 0.0, 12.192, -Math.PI / 2, 12.192)]
        public void CreateLeanTo_PlacesItAgainstTheSide(Side side, double x, double y, double angle, double length)
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            var leanTo = service.CreateLeanTo(job, main, side);

            // Front and back lean-tos sit at x = ±(12.192 / 2 + 6.096 / 2) = ±9.144 and take the
            // parent's 18.288 m length. End lean-tos sit at y = ±(18.288 / 2 + 3.048) = ±12.192
            // and take the parent's 12.192 m width. Each is turned to face the parent: front by π,
            // back by 0, left by π/2, right by -π/2.
            AssertPosition(x, y, leanTo.Building);
            Assert.Equal(angle, leanTo.Building.OrientationAngle, 6);
            Assert.Equal(length, leanTo.Building.Length, 6);
        }

        // J5: buildings never saved all have an empty id; moving the parent moves its lean-tos.
        [Fact]
        public void RecalculatePositionsForBuildingAndDependents_WorksWithUnsetIds()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            var back = service.CreateLeanTo(job, main, Side.Back);
            var right = service.CreateLeanTo(job, main, Side.Right);
            // Every Id is equal here, yet only main's own lean-tos must move.
            Assert.All(job.Buildings, b => Assert.Equal(Guid.Empty, b.Id));

            // Cuts of 5 ft = 1.524 m and 10 ft = 3.048 m are taken from the two ends of the right
            // lean-to.
            right.StartOffsetFeet = 5;
            right.EndOffsetFeet = 10;
            main.Building.Width = 15;
            // Recalculation starts at main and carries its new 15 m width to both lean-tos.
            service.RecalculatePositionsForBuildingAndDependents(job, main);

            AssertPosition(-10.548, 0, back.Building); // -(7.5 + 3.048)
            Assert.Equal(10.428, right.Building.Length, 6); // 15 - 5 ft - 10 ft
            AssertPosition(-0.762, 12.192, right.Building); // centre moves (5 ft - 10 ft) / 2
        }

        // J5
        [Theory]
        [InlineData(Side.Front, 1, 3, null, null, 12.192)] // frame lines 1 to 3
        [InlineData(Side.Back, 2, 1, null, null, 18.288)] // reversed: full length
        [InlineData(Side.Left, null, null, 5.0, 10.0, 7.62)] // 40 ft - 15 ft
        [InlineData(Side.Left, null, null, 30.0, 30.0, 12.192)] // cuts cross: full width
        [InlineData(Side.Right, null, null, 0.0, 38.0, 2.4384)] // 2 ft clamped to 8 ft
        public void GetLeanToDerivedLength(Side side, int? start, int? end, double? startFeet, double? endFeet, double expected)
        {
            var calculator = new BuildingPositionCalculatorService();
            double length = calculator.GetLeanToDerivedLength(BuildingFactory.CreateDefaultBuilding(), side, start, end, startFeet, endFeet);
            Assert.Equal(expected, length, 6);
        }

        // J6
        [Fact]
        public void BuildingDependencyService_OrdersParentsFirstAndFindsCycleAndOrphan()
        {
            var main = new JobBuilding();
            var leanTo = new JobBuilding { RelationshipType = BuildingRelationshipType.LeanTo, ParentBuilding = main };
            // The child is listed first in the input, and the output puts its parent before it.
            Assert.Equal(new[] { main, leanTo }, BuildingDependencyService.GetBuildingsInDependencyOrder(new[] { leanTo, main }).ToArray());

            var a = new JobBuilding();
            var b = new JobBuilding { ParentBuilding = a };
            // a and b are now each other's parent, a two-building cycle.
            a.ParentBuilding = b;
            // The recursive child search from a finds b, then a as b's child, and stops instead of
            // looping.
            Assert.Equal(new[] { b, a }, BuildingDependencyService.GetChildBuildings(a, new[] { a, b }, true).ToArray());
            // The orphan's parent is not in the list passed to ValidateDependencies.
            var orphan = new JobBuilding { ParentBuilding = new JobBuilding() };
            var result = BuildingDependencyService.ValidateDependencies(new[] { main, leanTo, a, b, orphan });

            Assert.False(result.IsValid);
            // The cycle is reported as a closed path, a to b and back to a.
            Assert.Equal(new[] { a, b, a }, Assert.Single(result.Cycles).ToArray());
            Assert.Equal(new[] { orphan }, result.OrphanedReferences.ToArray());
            // The root of the lean-to is the main building it hangs from.
            Assert.Same(main, BuildingDependencyService.GetRootBuilding(leanTo));
        }

        // J10
        [Fact]
        public void CloneRevisionAndReadOnly_OfAJobWithTwoBuildings()
        {
            var job = new Job();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            service.CreateLeanTo(job, main, Side.Front);
            Building b = main.Building;
            // State is set on many owned parts so that cloning and comparing cover each of them:
            // an opening with a door, a canopy, an eave extension, roof insulation, a parapet and
            // end wall column distances.
            b.FrontWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 1.2, Top = 2.1, Door = new Door { Name = "Walk" } });
            b.FrontWall.Bays[2].Canopy = new Canopy();
            b.RoofBays[0].FrontBay.EaveExtension = 0.6;
            b.RoofInsulationThickness = 0.1;
            b.FrontWall.IsParapet = true;
            b.LeftWall.EndWallBays[0].ColumnDistances.Add(1.5);

            // The clone is a deep copy: its values compare equal, but its objects are new.
            var clone = (Job)job.Clone();
            Assert.True(Job.AreValuesEqual(job, clone));
            Assert.True(clone.HasInsulation());
            Building cb = clone.Buildings[0].Building;
            Assert.NotSame(b, cb);
            // The lean-to's parent link points to the cloned main, not to the source.
            Assert.Same(clone.Buildings[0], clone.Buildings[1].ParentBuilding);
            // The back-references of walls, bays and roof bays point into the clone's own objects.
            Assert.All(cb.Walls, w => Assert.Same(cb, w.Building));
            Assert.All(cb.Walls, w => Assert.All(w.Bays, bay => Assert.Same(w, bay.Wall)));
            Assert.All(cb.RoofBays, r => Assert.Same(cb, r.Building));
            // Changing the clone makes the two jobs unequal, while the source keeps its 1.2 width.
            cb.FrontWall.Bays[1].FramedOpenings[0].Width = 2;
            Assert.False(Job.AreValuesEqual(job, clone));
            Assert.Equal(1.2, b.FrontWall.Bays[1].FramedOpenings[0].Width);

            // Once the job is locked, setters on buildings, walls, openings and job buildings
            // throw NotSupportedException.
            job.SetIsReadOnly(true, true);
            Assert.Throws<NotSupportedException>(() => b.Length = 20);
            Assert.Throws<NotSupportedException>(() => b.PurlinSpacing = 1.5);
            Assert.Throws<NotSupportedException>(() => b.FrontWall.Bays[1].FramedOpenings[0].Width = 2);
            Assert.Throws<NotSupportedException>(() => job.Buildings[1].DisplayName = "x");
            // A clone of a locked job is locked as well.
            Assert.Throws<NotSupportedException>(() => ((Job)job.Clone()).Buildings[0].Building.RoofBays[0].Width = 5);

            // A new revision copies the values but can be edited.
            var revision = (Job)job.CreateNewRevision();
            Assert.True(Job.AreValuesEqual(job, revision));
            Assert.False(revision.Buildings[0].Building.IsReadOnly);
            // A revision whose purlin spacing, parapet, roof trim or end-wall column distances changed differs (IsJobDirty).
            foreach (Action<Building> change in new Action<Building>[] {
                x => x.PurlinSpacing = 1.5, x => x.FrontWall.IsParapet = false, x => x.FrontWall.RoofTrimEnabled = false,
                x => x.FrontWall.ParapetColumnBottomDrop = 1, x => x.LeftWall.EndWallBays[0].ColumnDistances.Clear(),
                x => x.LeftWall.EndWallBays[0].ColumnDistances[0] = 2 })
            {
                // Each change is applied to its own fresh revision, so one change cannot hide
                // another. Any one of them must make the revision differ from the job.
                var changed = (Job)job.CreateNewRevision();
                change(changed.Buildings[0].Building);
                Assert.False(Job.AreValuesEqual(job, changed));
            }
            // Editing the revision does not reach the source job.
            revision.Buildings[0].Building.FrontWall.Bays[1].FramedOpenings[0].Width = 2;
            Assert.Equal(1.2, b.FrontWall.Bays[1].FramedOpenings[0].Width);
        }

        // J10: a clone or revision copies what its source owns, and a lock reaches it.
        [Fact]
        public void CloneRevisionAndReadOnly_CopyAndLockWhatTheSourceOwns()
        {
            var contractor = new Contractor();
            contractor.Address.City = "Boise";
            ((Contractor)contractor.Clone()).Address.City = "Reno";
            // The clone has its own Address, so the source's city is unchanged.
            Assert.Equal("Boise", contractor.Address.City);

            var quote = new JobQuote { JobFastrackQuote = new JobFastrackQuote { Id = Guid.NewGuid(), Building = 1000 } };
            // Locking the quote also locks its fast-track quote.
            quote.SetIsReadOnly(true, true);
            ((JobQuote)quote.CreateNewRevision()).JobFastrackQuote.Building = 1200;
            // The revision has its own copy of the fast-track quote: 1200 there, while the locked
            // source keeps 1000 and stays read-only.
            Assert.Equal(1000, quote.JobFastrackQuote.Building);
            Assert.True(quote.JobFastrackQuote.IsReadOnly);
            Assert.True(JobQuote.AreValuesEqual(quote, (JobQuote)quote.Clone()));

            var child = new LineItemMarkup();
            var item = new LineItem { Markup = new LineItemMarkup() };
            item.Markup.Children.Add(child);
            // Locking the item reaches its markup and the markup's children.
            item.SetIsReadOnly(true, true);
            Assert.True(item.Markup.IsReadOnly);
            Assert.True(child.IsReadOnly);

            var frame = new Frame(new WindColumn());
            int modified = 0;
            frame.Modified += (s, e) => modified++;
            // These three edits are expected to raise Modified twice in all, and locking then
            // makes ColumnsEnabled throw.
            frame.ColumnSpacings.Add(3);
            frame.FrontLeftWindColumn.Height = 5;
            frame.ColumnsEnabled = true;
            Assert.Equal(2, modified);
            frame.SetIsReadOnly(true, true);
            Assert.Throws<NotSupportedException>(() => frame.ColumnsEnabled = false);
        }

        // J11
        [Fact]
        public void DoorModel_PicksTheCheapestFittingSizeAndCountsMatchingOpenings()
        {
            var model = new DoorModel { Name = "Walk door", Description = "Steel", LogicalId = Guid.NewGuid() };
            var large = new DoorModelSize(3.048, 3.048, 1200m) { Id = Guid.NewGuid() };
            var narrow = new DoorModelSize(0.9144, 2.1336, 300m) { Id = Guid.NewGuid() };
            var wide = new DoorModelSize(1.2192, 2.1336, 350m) { Id = Guid.NewGuid() };
            model.Sizes.Add(large);
            model.Sizes.Add(narrow);
            model.Sizes.Add(wide);

            // 1.0 m fits both wide at 350 and large at 1200, and the cheaper wide size is chosen.
            // 0.9144 m fits narrow at 300.
            Assert.Same(wide, model.GetSize(1.0, 2.1336));
            Assert.Same(narrow, model.GetSize(0.9144, 2.1336));
            Assert.Same(large, model.GetSize(2.0, 2.5));
            Assert.Null(model.GetSize(4.0, 2.1336)); // wider than every size
            Assert.Null(model.GetSize(0.8, 2.1336)); // narrower than every size

            // The door takes the model's name and logical id, and the chosen size's cost and id.
            Door door = model.CreateDoor(1.0, 2.1336);
            Assert.Equal("Walk door", door.Name);
            Assert.Equal(350m, door.Cost);
            Assert.Equal(wide.Id, door.DoorModelSizeId);
            Assert.Equal(model.LogicalId, door.DoorModelLogicalId);
            Assert.Null(model.CreateDoor(4.0, 2.1336));

            // Matches compares the opening's width and top with the door's model size. The same
            // size passes; a different width, a door of another size or no door fails.
            var quantity = new DoorQuantity(new FramedOpening { Width = 1.0, Top = 2.1336, Door = door });
            Assert.True(quantity.Matches(new FramedOpening { Width = 1.0, Top = 2.1336, Door = model.CreateDoor(1.0, 2.1336) }));
            Assert.False(quantity.Matches(new FramedOpening { Width = 1.1, Top = 2.1336, Door = model.CreateDoor(1.1, 2.1336) }));
            Assert.False(quantity.Matches(new FramedOpening { Width = 1.0, Top = 2.1336, Door = large.CreateDoor() }));
            Assert.False(quantity.Matches(new FramedOpening { Width = 1.0, Top = 2.1336 }));
        }
    }
}
