/*
 * Exercises the services that turn several jobs into one multi-building job and write it out for
 * the design program. It covers merging a single lean-to job into a target job's main building,
 * validating the source and the attachment position, keeping wrapped-corner lean-tos in step,
 * building corner lean-tos, and generating MBS.IN files and per-building export folders. Each test
 * builds its jobs from the TestJobs fixtures or BuildingFactory defaults through the private
 * helpers, calls one service, then asserts the exact result, message text or file content. Lengths
 * are held in metres, so 40 * Ft is 40 feet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Services;
using ALTENOR.Validation.Business;
using Xunit;

namespace ALTENOR.Tests
{
    public class MultiBuildingJobTests
    {
        /// <summary>
        /// Metres per foot; every feet value in these tests is multiplied by this, because building
        /// dimensions are in metres and messages report them back in feet.
        /// </summary>
        private const double Ft = 0.3048;

        // A job with a 40 x 60 ft main building (three 20 ft roof bays) for the given customer.
        private static Job NewJobWithMain(string jobNumber, Customer customer)
        {
            // Each job gets a new LogicalId, so two jobs made here never count as the same job in
            // the merge checks. The fixture's main building is discarded because tests reach it as
            // Buildings[0].
            Job job = TestJobs.WithMain(out _);
            job.LogicalId = Guid.NewGuid();
            job.JobNumber = jobNumber;
            job.Customer = customer;
            return job;
        }

        // A single-building job holding a lean-to 40 ft long (made for the left end wall of a default building).
        private static Job NewLeanToJob(string jobNumber, Customer customer)
        {
            Job job = new Job();
            job.LogicalId = Guid.NewGuid();
            job.JobNumber = jobNumber;
            job.Customer = customer;
            // The lean-to is sized against a fresh default building and not against any target
            // job, so tests set Length themselves where the fit matters.
            job.Buildings.Add(new JobBuilding(BuildingFactory.CreateDefaultLeanToBuilding(BuildingFactory.CreateDefaultBuilding(), Side.Left)));
            return job;
        }

        private static Customer NewCustomer()
        {
            Customer customer = new Customer();
            // Each call gives a distinct customer, so a source made with a second NewCustomer()
            // fails the same-customer check.
            customer.LogicalId = Guid.NewGuid();
            return customer;
        }

        [Fact]
        public void MergeSourceBuilding_AttachesSourceLeanToOnFramelines()
        {
            Customer customer = NewCustomer();
            Job target = NewJobWithMain("2001", customer);
            Job source = NewLeanToJob("2002", customer);
            // Five millimetres over 40 ft. The asserts expect the merged copy snapped to exactly
            // 40 ft while the source building keeps this length.
            source.Buildings[0].Building.Length = 40 * Ft + 0.005;
            JobBuildingMergeSourceResult result = new JobBuildingMergeSourceResult();

            // Sidewall merge at offset 20 ft. With framelines at 0, 20, 40 and 60 ft, the 40 ft
            // lean-to spans 20 to 60 ft, which is frameline index 1 to 3.
            JobBuilding merged = new JobBuildingMergeService().MergeSourceBuilding(target, source, Side.Front, 20, result);

            Assert.Empty(result.Errors);
            Assert.Equal(2, target.Buildings.Count);
            Assert.Same(merged, target.Buildings[1]);
            // The display name is "LT" followed by the source job number.
            Assert.Equal("LT2002", merged.DisplayName);
            Assert.Equal(BuildingRelationshipType.LeanTo, merged.RelationshipType);
            Assert.Same(target.Buildings[0], merged.ParentBuilding);
            Assert.Equal(1, merged.StartFramelineIndex);
            Assert.Equal(3, merged.EndFramelineIndex);
            Assert.Equal(40 * Ft, merged.Building.Length, 9);
            // Attaching a lean-to flags the parent building as prepared for one.
            Assert.True(target.Buildings[0].Building.PreparedForLeanTo);
            // The source job is left as it was, with its unsnapped length and no parent, so the
            // merge works on a copy of its building.
            Assert.Equal(40 * Ft + 0.005, source.Buildings[0].Building.Length, 9);
            Assert.Null(source.Buildings[0].ParentBuilding);
        }

        [Fact]
        public void MergeSourceBuilding_OnEndwall_StoresInsetsAndRefusesOverlap()
        {
            Customer customer = NewCustomer();
            Job target = NewJobWithMain("2001", customer);
            Job source = NewLeanToJob("2002", customer);
            source.Buildings[0].Building.Length = 30 * Ft;
            JobBuildingMergeService service = new JobBuildingMergeService();
            JobBuildingMergeSourceResult first = new JobBuildingMergeSourceResult();

            // Endwall merge on the 40 ft wide left wall. The 30 ft lean-to at offset 5 leaves 40 -
            // 30 - 5 = 5 ft at the far end, so both insets are 5 ft. They are stored as offsets in
            // feet, and no frameline index is set.
            JobBuilding merged = service.MergeSourceBuilding(target, source, Side.Left, 5, first);

            Assert.Empty(first.Errors);
            Assert.Equal(5.0, merged.StartOffsetFeet.Value, 6);
            Assert.Equal(5.0, merged.EndOffsetFeet.Value, 6);
            Assert.Null(merged.StartFramelineIndex);
            Assert.Equal(30 * Ft, merged.Building.Length, 6);

            Job second = NewLeanToJob("2003", customer);
            second.Buildings[0].Building.Length = 10 * Ft;
            JobBuildingMergeSourceResult overlap = new JobBuildingMergeSourceResult();

            // A 10 ft lean-to at offset 30 covers 30 to 40 ft, inside the first lean-to's 5 to 35
            // ft span. The merge returns null, names the existing lean-to by its display name in
            // the error, and adds no building.
            Assert.Null(service.MergeSourceBuilding(target, second, Side.Left, 30, overlap));
            Assert.Equal(new[] { "The lean-to overlaps the existing lean-to 'LT2002' on the Left wall. Choose a different wall or offset." }, overlap.Errors);
            Assert.Equal(2, target.Buildings.Count);
        }

        [Fact]
        public void MergeSourceBuilding_DropsDesignFilesWhoseContentsAreNotLoaded()
        {
            Customer customer = NewCustomer();
            Job target = NewJobWithMain("2001", customer);
            Job source = NewLeanToJob("2002", customer);
            source.Buildings[0].DesignDirectory = new FileNode("Design", true);
            // The BOM.OUT node is given no bytes, so its contents count as not loaded.
            source.Buildings[0].DesignDirectory.Children.Add(new FileNode("BOM.OUT"));
            JobBuildingMergeSourceResult result = new JobBuildingMergeSourceResult();

            // Offset 0 on the back sidewall lands on frameline 0, so the merge succeeds and only
            // the design-file handling is under test.
            JobBuilding merged = new JobBuildingMergeService().MergeSourceBuilding(target, source, Side.Back, 0, result);

            Assert.Null(merged.DesignDirectory);
            Assert.NotNull(source.Buildings[0].DesignDirectory);
            // The target gets no design directory, while the source keeps its directory and a
            // warning explains why.
            Assert.Equal(new[] { "The design files of source job 2002 could not be loaded, so they were not copied; the inactive source job keeps the originals and the next MBS run regenerates the target's design files." }, result.Warnings);

            // A file whose contents were unloaded is dropped the same way.
            source.Buildings[0].DesignDirectory.Children[0].UnloadContents();
            JobBuildingMergeSourceResult unloaded = new JobBuildingMergeSourceResult();
            // A fresh target is used so this merge starts from a main building with no lean-to
            // yet.
            Assert.Null(new JobBuildingMergeService().MergeSourceBuilding(NewJobWithMain("2003", customer), source, Side.Back, 0, unloaded).DesignDirectory);
            Assert.Equal(result.Warnings, unloaded.Warnings);
        }

        [Theory]
        [InlineData("other customer", "Source job 2002 belongs to a different customer than the target job.")]
        [InlineData("inactive", "Source job 2002 is already inactive.")]
        [InlineData("two buildings", "Source job 2002 has 2 buildings; only single-building jobs can be merged.")]
        [InlineData("gable", "The building on source job 2002 is not a lean-to (frame profile is Gable).")]
        [InlineData("short", "The building on source job 2002 is 5 ft long, outside the supported lean-to length range of 8 to 800 ft. Resize it in IQS first.")]
        [InlineData("same job", "A job cannot be merged into itself.")]
        public void ValidateSourceJob_RefusesUnmergeableSource(string fault, string expected)
        {
            // Each theory row breaks one rule on an otherwise mergeable source, and the result
            // must be that single message and nothing else.
            Customer customer = NewCustomer();
            Job target = NewJobWithMain("2001", customer);
            Job source = NewLeanToJob("2002", fault == "other customer" ? NewCustomer() : customer);
            if (fault == "inactive")
                source.JobStatus = JobStatus.Inactive;
            if (fault == "two buildings")
                source.Buildings.Add(new JobBuilding(BuildingFactory.CreateDefaultBuilding()));
            if (fault == "gable")
                source.Buildings[0].Building.FrameProfile = FrameProfile.Gable;
            if (fault == "short")
                source.Buildings[0].Building.Length = 5 * Ft;
            if (fault == "same job")
                source.LogicalId = target.LogicalId;

            Assert.Equal(new[] { expected }, new JobBuildingMergeService().ValidateSourceJob(target, source));
        }

        [Fact]
        public void GetDesignInputWarnings_ListsDifferingInputsAndLoads()
        {
            Customer customer = NewCustomer();
            Job target = NewJobWithMain("2001", customer);
            Job source = NewLeanToJob("2002", customer);
            // Wind speed differs at job level, and dead and ground snow loads differ on the
            // building. The expected warnings name each differing input and give job-level values
            // as source vs target.
            target.WindSpeed = 115;
            source.WindSpeed = 130;
            source.Buildings[0].Building.DeadLoad = 100;
            source.Buildings[0].Building.GroundSnowLoad = 1000;

            Assert.Equal(new[]
            {
                "Source job 2002 design inputs differ from the target job (wind speed 130 vs 115); the target job's values now govern the merged building.",
                "Source job 2002 building design loads differ from the target's main building (dead load, ground snow load); review the loads in IQS after the merge."
            }, new JobBuildingMergeService().GetDesignInputWarnings(target, source));
        }

        [Theory]
        [InlineData(Side.Front, 10.0, "The lean-to span 10 ft to 50 ft does not align with the main building framelines (at 0, 20, 40, 60 ft). A sidewall lean-to must start and end on a frameline; adjust the lean-to length, the offset, or the main building bay spacing in IQS first.")]
        [InlineData(Side.Back, 40.0, "The lean-to is 40 ft long and does not fit on the 60 ft main building sidewall at an offset of 40 ft. Resize the lean-to in IQS first.")]
        [InlineData(Side.Right, 1.0, "The lean-to corner insets come out to 1 ft and 0 ft; each inset must be 0 or at least 2 ft. Adjust the lean-to length or the offset.")]
        [InlineData(Side.Right, 3.0, "The lean-to is 40 ft long and does not fit on the 40 ft main building endwall at an offset of 3 ft. Resize the lean-to in IQS first.")]
        [InlineData(Side.Left, -1.0, "The offset cannot be negative.")]
        public void ValidateAttachment_ChecksFramelinesAndInsets(Side side, double offsetFeet, string expected)
        {
            // A default main building whose framelines fall at 0, 20, 40 and 60 ft and whose
            // endwall is 40 ft, with a 40 ft lean-to made from it.
            Building parent = BuildingFactory.CreateDefaultBuilding();
            Building leanTo = BuildingFactory.CreateDefaultLeanToBuilding(parent, Side.Left);
            // Shortened so the lean-to fits the endwall at offset 1 and only the inset rule fails:
            // the insets are 1 and 40 - 39 - 1 = 0, and 1 is under the 2 ft minimum.
            if (side == Side.Right && offsetFeet == 1.0)
                leanTo.Length = 39 * Ft;

            // The other rows trace as follows. Front at 10 spans 10 to 50 and misses the
            // framelines. Back at 40 needs 40 + 40 = 80 on a 60 ft sidewall. Right at 3 needs 43
            // on a 40 ft endwall. Left at -1 fails the sign check.
            Assert.Equal(new[] { expected }, new JobBuildingMergeService().ValidateAttachment(parent, leanTo, side, offsetFeet));
        }

        // A main building with a front and a left lean-to wrapped at the front-left corner.
        private static Job NewWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left)
        {
            // The fixture hands back all three buildings through out parameters so tests can edit
            // each directly. Job number 3001 feeds the display and folder names checked in the
            // export tests.
            Job job = TestJobs.WithWrappedCorner(out main, out front, out left);
            job.JobNumber = "3001";
            return job;
        }

        [Fact]
        public void WrappedCornerSync_KeepsLeanTosInStepAndOpensWrappedEnds()
        {
            Job job = NewWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left);
            Building edited = front.Building;
            // The front lean-to becomes 16 ft deep at 0.5 : 12, with its back eave lowered by
            // width times slope (10 ft - 16 ft × 0.5/12), and gets new frame and roof colours.
            edited.Width = 16 * Ft;
            edited.BackRoofSlope = 0.5 / 12;
            edited.FrontRoofSlope = 0.5 / 12;
            edited.FrontWall.EaveHeight = 10 * Ft;
            edited.BackWall.EaveHeight = 10 * Ft - 16 * Ft * 0.5 / 12;
            edited.PrimaryFramesColor = FrameColor.Galvanized;
            edited.RoofColor = BuildingColor.Galvalume;

            // Dimensions and finishes sync through separate calls. Both are run so the asserts
            // cover shape and colour on the other lean-to.
            WrappedCornerSyncService.SyncConnectedLeanTos(job, front);
            WrappedCornerSyncService.SyncConnectedLeanToFinishes(job, front);

            Building synced = left.Building;
            Assert.Equal(16 * Ft, synced.Width, 9);
            Assert.Equal(0.5 / 12, synced.BackRoofSlope, 9);
            Assert.Equal(10 * Ft, synced.FrontWall.EaveHeight, 9);
            Assert.Equal(edited.BackWall.EaveHeight, synced.BackWall.EaveHeight, 9);
            Assert.Equal(FrameColor.Galvanized, synced.PrimaryFramesColor);
            // Assert.Same shows the left lean-to ends up holding the very roof colour instance set
            // on the front one.
            Assert.Same(BuildingColor.Galvalume, synced.RoofColor);

            // Opens the ends where the two lean-tos meet, the front lean-to's right wall and the
            // left lean-to's left wall, with trim removed, while the front lean-to's left wall
            // stays closed. The call returns true when it changes something, so repeating it
            // returns false.
            Assert.True(WrappedCornerSyncService.OpenWrappedEndWalls(job, main));
            Assert.True(front.Building.RightWall.IsOpen && front.Building.RightWall.RemoveTrim);
            Assert.True(left.Building.LeftWall.IsOpen && left.Building.LeftWall.RemoveTrim);
            Assert.False(front.Building.LeftWall.IsOpen);
            Assert.False(WrappedCornerSyncService.OpenWrappedEndWalls(job, main));

            // Clearing the corner from either lean-to resets the main building's WrappedCorners to
            // None and closes the wrapped ends again, trim included.
            WrappedCornerSyncService.ClearCornersInvolving(job, left);
            Assert.Equal(WrappedCorners.None, main.Building.WrappedCorners);
            Assert.False(front.Building.RightWall.IsOpen || front.Building.RightWall.RemoveTrim);
            Assert.False(left.Building.LeftWall.IsOpen || left.Building.LeftWall.RemoveTrim);
        }

        [Fact]
        public void SyncConnectedLeanToOpenState_OpensWholeChainAndKeepsWrappedEndsOpen()
        {
            Job job = NewWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left);
            // Opening these three walls on the front lean-to is expected to carry over to the
            // connected left lean-to.
            front.Building.BackWall.IsOpen = true;
            front.Building.LeftWall.IsOpen = true;
            front.Building.RightWall.IsOpen = true;

            WrappedCornerSyncService.SyncConnectedLeanToOpenState(job, front);

            Assert.True(left.Building.BackWall.IsOpen && left.Building.LeftWall.IsOpen && left.Building.RightWall.IsOpen);
            // With those walls open, the preset derived for the left lean-to is "open".
            Assert.Equal("open", WrappedCornerValidator.DerivePreset(left.Building));
        }

        [Theory]
        [InlineData(16.0, 10.0, null)]
        [InlineData(45.0, 10.0, "The sidewall lean-to's depth is outside the range a lean-to may take.")]
        [InlineData(16.0, 8.5, "The endwall lean-to's front wall needs an eave of at least 9'0\" to clear its openings, but the sidewall lean-to's eave is 8'6\".")]
        public void MatchCornerLeanToDimensions_MatchesEndwallLeanToUnlessBlocked(double widthFeet, double frontEaveFeet, string blocker)
        {
            Job job = NewWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left);
            front.Building.Width = widthFeet * Ft;
            front.Building.FrontWall.EaveHeight = frontEaveFeet * Ft;
            // The back eave is the front eave less the width at 1 : 12, so each row keeps a
            // consistent single-slope lean-to.
            front.Building.BackWall.EaveHeight = frontEaveFeet * Ft - widthFeet * Ft / 12;

            // "FSW-LEW" is used as it stands for the fixture's one corner. A null blocker lets the
            // match go ahead. A 45 ft depth is outside the lean-to range, and an 8'6" eave falls
            // short of the 9'0" the endwall lean-to's openings need.
            Assert.Equal(blocker, WrappedCornerSyncService.GetCornerMatchBlocker(job, main, "FSW-LEW"));
            if (blocker == null)
            {
                // Matching copies the sidewall lean-to's width and front eave onto the endwall
                // lean-to.
                Assert.True(WrappedCornerSyncService.MatchCornerLeanToDimensions(job, main, "FSW-LEW"));
                Assert.Equal(16 * Ft, left.Building.Width, 9);
                Assert.Equal(10 * Ft, left.Building.FrontWall.EaveHeight, 9);
            }
        }

        [Fact]
        public void CreateCornerLeanTo_BuildsSquareEnclosedCornerFromActivePair()
        {
            Job job = NewWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left);
            left.Building.BackWall.IsOpen = true;

            // Pairs are found from the main building; asking from a lean-to finds none.
            List<CornerLeanToPair> pairs = WrapCornerLeanToFactory.GetActiveCornerPairs(job, main);
            Assert.Single(pairs);
            Assert.Same(front, pairs[0].Sidewall);
            Assert.Same(left, pairs[0].Endwall);
            Assert.Empty(WrapCornerLeanToFactory.GetActiveCornerPairs(job, front));

            // The corner comes out 20 by 20 ft, with its right wall open and trim removed and its
            // left wall open. It is typed as partially sheeted to be enclosed, with no wind
            // framing on its front wall. The front lean-to's length and right wall are unchanged
            // by the call.
            JobBuilding corner = WrapCornerLeanToFactory.CreateCornerLeanTo(pairs[0]);

            Assert.Equal("WRAP-FSW-LEW", corner.DisplayName);
            Assert.Equal(20 * Ft, corner.Building.Width, 9);
            Assert.Equal(20 * Ft, corner.Building.Length, 9);
            Assert.True(corner.Building.RightWall.IsOpen && corner.Building.RightWall.RemoveTrim);
            Assert.True(corner.Building.LeftWall.IsOpen);
            Assert.Equal(BuildingType.PartiallySheetedToBeEnclosed, corner.Building.BuildingType);
            Assert.Equal(WindFramingType.None, corner.Building.FrontWall.WindFramingType);
            Assert.Equal(60 * Ft, front.Building.Length, 9);
            Assert.False(front.Building.RightWall.IsOpen);
        }

        [Fact]
        public void GenerateFileNode_WritesJobSizeColoursAndAddressesIntoTheirRecords()
        {
            Job job = new Job();
            job.JobNumber = "4001";
            job.ProjectName = "Barn";
            job.Revision = 2;
            job.DrawingCertification = DrawingCertification.Certified;
            job.Customer = new Customer();
            job.Customer.CompanyName = "Acme Steel";
            job.Customer.Address.AddressLine1 = "100 Main Street";
            job.Customer.Address.City = "Austin";
            job.Customer.Address.State = "TX";
            job.Customer.Address.ZipCode = "78701";
            job.SitePerson.Address.AddressLine1 = "200 Ranch Road";
            job.JobData.DeliveryAddress = new Address();
            job.JobData.DeliveryAddress.AddressLine1 = "7 Yard Lane";
            job.JobData.DeliveryAddress.City = "Waco";
            job.JobData.DeliveryAddress.State = "TX";
            job.JobData.DeliveryAddress.ZipCode = "76701";
            job.JobData.DeliveryAddress.County = "McLennan";
            job.JobQuote = new JobQuote();
            job.JobQuote.JobPricesLayers.Add(new JobPrices());
            job.JobQuote.JobPricesLayers[0].BuildingShipping = 1234.5m;
            job.SalesPerson = new PersonnelT();
            job.SalesPerson.FirstName = "Sam";
            job.SalesPerson.LastName = "Seller";
            // The new main building is what GenerateFileNode reads, and its default size yields
            // the 40' x 60' x 14' size record.
            Building building = new BuildingManagerService().CreateBuilding(job, null, BuildingRelationshipType.Main).Building;
            building.PrimaryFramesColor = FrameColor.Gray;
            building.SecondaryFramesColor = FrameColor.Galvanized;

            FileNode node = GenerateMbsIn.GenerateFileNode(job);

            // The file is UTF-8 with one record per line. Splitting with StringSplitOptions.None
            // keeps empty records, so each record keeps its position.
            string[] records = Encoding.UTF8.GetString(node.Bytes).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("MBS.IN", node.Name);
            // Record numbers in the asserts are 1-based, hence each n - 1 index.
            Assert.Equal(624, records.Length);
            Assert.Equal("Acme Steel", records[4 - 1]);
            Assert.Equal("100 Main Street", records[5 - 1]);
            // City, state and ZIP share one record as "City, ST ZIP".
            Assert.Equal("Austin, TX 78701", records[6 - 1]);
            Assert.Equal("7 Yard Lane", records[8 - 1]);
            Assert.Equal("Waco, TX 76701", records[9 - 1]);
            Assert.Equal("4001", records[10 - 1]);
            Assert.Equal(" 40' x 60' x 14'", records[13 - 1]);
            Assert.Equal("McLennan", records[36 - 1]);
            Assert.Equal("2", records[43 - 1]);
            Assert.Equal("2", records[55 - 1]);
            Assert.Equal("Sam Seller", records[56 - 1]);
            Assert.Equal("3", records[58 - 1]);
            Assert.Equal("0", records[69 - 1]);
            // The shipping price from the first price layer is written with two decimals: 1234.5
            // becomes "1234.50".
            Assert.Equal("1234.50", records[77 - 1]);
            Assert.Equal("2", records[146 - 1]);
        }

        [Theory]
        [InlineData("GrayPrimed", "Galvanized", "2", "2")]
        [InlineData("Galvanized", "Galvanized", "3", "2")]
        [InlineData("Red", "Galvanized", "4", "2")]
        [InlineData("Red", "Gray", "1", "1")]
        public void GenerateFileNode_FrameColourCodes(string primary, string secondary, string record43, string record146)
        {
            Job job = new Job();
            Building building = new BuildingManagerService().CreateBuilding(job, null, BuildingRelationshipType.Main).Building;
            // Each colour is read from the static field named by the row, so theory rows can give
            // colours as strings.
            building.PrimaryFramesColor = (FrameColor)typeof(FrameColor).GetField(primary).GetValue(null);
            building.SecondaryFramesColor = (FrameColor)typeof(FrameColor).GetField(secondary).GetValue(null);

            string[] records = Encoding.UTF8.GetString(GenerateMbsIn.GenerateFileNode(job).Bytes).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // Record 43 depends on both colours. A red primary gives "4" with a galvanized
            // secondary but "1" with a gray one. Record 146 follows the secondary colour.
            Assert.Equal(new[] { record43, record146 }, new[] { records[43 - 1], records[146 - 1] });
        }

        // The wrapped-corner job with each building priced by one vendor, as the quoting client leaves it.
        private static Job NewPricedWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left)
        {
            Job job = NewWrappedCornerJob(out main, out front, out left);
            job.Customer = new Customer();
            job.Customer.FirstName = "Pat";
            job.Customer.LastName = "Builder";
            Vendor vendor = new Vendor();
            vendor.LogicalId = Guid.NewGuid();
            vendor.Name = "Example Steel";
            job.JobQuote = new JobQuote();
            // One vendor is registered for the job quote and for every building, so each building
            // has prices to export.
            job.VendorJobQuoteDictionary.Add(vendor, job.JobQuote);
            foreach (JobBuilding jobBuilding in job.Buildings)
                jobBuilding.VendorBuildingPricesDictionary.Add(vendor, new JobBuildingVendorPrices());
            return job;
        }

        private static FileNode Child(FileNode directory, string name)
        {
            // Single throws unless exactly one child has the name, so a missing or duplicated
            // entry fails the test.
            return directory.Children.Cast<FileNode>().Single(child => child.Name == name);
        }

        private static string[] Names(FileNode directory)
        {
            // Ordinal order puts '_' after capital letters, which puts the README entries after
            // the folders and design files in the expected arrays.
            return directory.Children.Cast<FileNode>().Select(child => child.Name).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void ExportMultiBuildingJob_GivesAFolderPerBuildingAndPerWrappedCorner()
        {
            Job job = NewPricedWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left);
            JobBuildingVendorPrices mainPrices = main.VendorBuildingPricesDictionary.Values.Single();
            mainPrices.DesignDirectory = new FileNode("Design", true);
            mainPrices.DesignDirectory.Children.Add(new FileNode("DESCTRL.IN", new byte[] { 1 }));
            JobWrapCornerVendorPrices cornerPrices = new JobWrapCornerVendorPrices();
            cornerPrices.DesignDirectory = new FileNode("Corner", true);
            cornerPrices.DesignDirectory.Children.Add(new FileNode("BOM.OUT", new byte[] { 2 }));
            // Corner design files are keyed by the corner key under the main building's vendor
            // prices.
            mainPrices.WrapCornerVendorPricesDictionary.Add("FSW-LEW", cornerPrices);

            FileNode root = new MultiBuildingMbsExportService().ExportMultiBuildingJob(job);

            Assert.Equal("3001_PatBuilder", root.Name);
            // The root is named from the job number and the customer's first and last names. Each
            // building folder and the corner folder are named by the job number followed by the
            // display name.
            Assert.Equal(new[] { "3001LTFSW", "3001LTLEW", "3001Main", "3001WRAP-FSW-LEW", "3001_PatBuilder_README.md" }, Names(root));
            // Design files placed on vendor prices are copied beside the generated MBS.IN and
            // README; the front lean-to, which has none, gets only those two.
            Assert.Equal(new[] { "3001Main_README.md", "DESCTRL.IN", "MBS.IN" }, Names(Child(root, "3001Main")));
            Assert.Equal(new[] { "3001LTFSW_README.md", "MBS.IN" }, Names(Child(root, "3001LTFSW")));
            FileNode cornerDir = Child(root, "3001WRAP-FSW-LEW");
            Assert.Equal(new[] { "3001WRAP-FSW-LEW_README.md", "BOM.OUT", "MBS.IN" }, Names(cornerDir));
            string cornerMbsIn = Encoding.UTF8.GetString(Child(cornerDir, "MBS.IN").Bytes);
            // The corner's own MBS.IN carries its 20 by 20 ft size in record 13.
            Assert.Equal(" 20' x 20' x 10.719'", cornerMbsIn.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[13 - 1]);
            Assert.Contains("- **Wrapped Corners**: 1", Encoding.UTF8.GetString(Child(root, "3001_PatBuilder_README.md").Bytes));
        }

        [Fact]
        public void ExportMultiBuildingJob_BuildingWithoutVendorPricesGetsErrorFileAndIsNotCounted()
        {
            Job job = NewPricedWrappedCornerJob(out JobBuilding main, out JobBuilding front, out JobBuilding left);
            // With no vendor prices the left lean-to cannot be exported.
            left.VendorBuildingPricesDictionary.Clear();
            MultiBuildingMbsExportService service = new MultiBuildingMbsExportService();

            FileNode root = service.ExportMultiBuildingJob(job);
            MultiBuildingExportStatistics statistics = service.GetExportStatistics(job);

            FileNode leftDir = Child(root, "3001LTLEW");
            // Its folder holds only an error text naming the building by display name.
            Assert.Equal(new[] { "LTLEW_ERROR.txt" }, Names(leftDir));
            Assert.Equal("No vendor pricing available for building: LTLEW", Encoding.UTF8.GetString(leftDir.Children[0].Bytes));
            // The statistics count the three buildings but not the wrapped corner, and mark only
            // the building without prices as not exportable.
            Assert.Equal(3, statistics.TotalBuildings);
            Assert.Equal(2, statistics.TotalExportableBuildings);
            Assert.Equal(new[] { true, true, false }, statistics.BuildingExportStatus.Select(status => status.CanExport).ToArray());
        }

        [Fact]
        public void ClientDesLoadNodeFactory_PassesBuildingIdAndRethrowsOnlySessionExpiry()
        {
            JobBuilding building = new JobBuilding(BuildingFactory.CreateDefaultBuilding());
            building.Id = Guid.NewGuid();
            FileNode desLoad = new FileNode("DES_LOAD.IN", new byte[] { 1 });
            Guid passed = Guid.Empty;

            // Create wraps a loader keyed by building Id and returns a function over JobBuilding.
            // That function passes the building's Id through and returns the loader's node.
            Assert.Same(desLoad, ClientDesLoadNodeFactory.Create(id => { passed = id; return desLoad; })(building));
            Assert.Equal(building.Id, passed);
            // Any other exception from the loader yields null, while SessionExpiredException
            // propagates.
            Assert.Null(ClientDesLoadNodeFactory.Create(id => { throw new InvalidOperationException(); })(building));
            Assert.Throws<SessionExpiredException>(() => ClientDesLoadNodeFactory.Create(id => { throw new SessionExpiredException(); })(building));
        }
    }
}
