/*
 * Tests the validation rules on jobs built the way callers build them. This covers job-wide checks
 * through JobValidator, the building, frame, lean-to, wall, mezzanine and wrapped-corner rules it
 * reaches, error descriptions in imperial and metric units, the customer and email validators, and
 * the job prep form blockers. NewJob returns a job that passes every check, so each test changes
 * one thing and compares the exact list of error codes. The compared arrays are ordered, so they
 * also fix the order in which the validators report. Lengths are given in metres through Ft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Services;
using ALTENOR.Validation;
using ALTENOR.Validation.Business;
using Xunit;

namespace ALTENOR.Tests
{
    public class ValidationJobTests
    {
        /// <summary>
        /// Feet to metres: the model holds metres, so 170 * Ft is 51.816 m, and descriptions report
        /// it back as 170 ft.
        /// </summary>
        private const double Ft = 0.3048;

        // A job as the callers build it: a customer with a lead source, a US site address with a
        // zip code, a 40' x 60' x 14' main building and a lean-to on its front wall.
        private static Job NewJob(out JobBuilding main, out JobBuilding leanTo)
        {
            var job = TestJobs.WithFrontLeanTo(out main, out leanTo);
            var customer = new Customer();
            // A customer without a lead source is reported, so one is set here to keep the
            // baseline job free of errors.
            customer.Lead.LeadSource = new LeadSource("Web") { Id = Guid.NewGuid() };
            job.Customer = customer;
            // A United States site must have a zip code, so one is filled in.
            job.SitePerson.Address.Country = "United States";
            job.SitePerson.Address.ZipCode = "75001";
            return job;
        }

        private static List<ValidationError> Validate(Job job)
        {
            var errors = new List<ValidationError>();
            // Runs the job validator with an empty list of door models and collects all errors in
            // the order they are reported.
            JobValidator.Validate(new ValidationContext(job, new List<DoorModel>()), job, errors);
            return errors;
        }

        private static ValidationErrorCode[] Codes(List<ValidationError> errors)
        {
            // Keeps only the codes, in order, so a test can compare the whole sequence in one
            // assertion.
            return errors.Select(e => e.ErrorCode).ToArray();
        }

        // J12
        [Fact]
        public void JobValidator_CleanJobHasNoErrors_FaultyJobGetsExactlyItsErrors()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            // Baseline check: the job from NewJob has no errors, so every code below comes from
            // the changes that follow.
            Assert.Empty(Validate(job));

            job.SitePerson.Address.ZipCode = "";
            // 170 ft is over the 165 ft clear-span limit, and with a hot-rolled rafter it also
            // breaks the hot-rolled width and column rules.
            main.Building.Width = 170 * Ft;
            main.Building.RoofRafterType = BeamType.HotRolled;
            main.Building.HasCrane = true;
            // A runway at 14 ft reaches the 14 ft eave and is reported as too high; the 170 ft
            // width also makes the crane too wide.
            main.Building.CraneRunwayHeight = 14 * Ft;
            var bay = main.Building.BackWall.Bays[1];
            // Offsets and widths are in metres. The first opening spans 0.5 to 3.548 and the
            // second 2.0 to 5.048, so they overlap.
            bay.FramedOpenings.Add(new FramedOpening { Offset = 0.5, Width = 10 * Ft, Top = 8 * Ft });
            bay.FramedOpenings.Add(new FramedOpening { Offset = 2.0, Width = 10 * Ft, Top = 8 * Ft });

            // The job-site error comes first, then the building's width, rafter and crane errors,
            // and last the errors from the bay's openings.
            Assert.Equal(new[]
            {
                ValidationErrorCode.MissingJobSiteZipCode,
                ValidationErrorCode.ClearSpanWidthExceedsMaximum,
                ValidationErrorCode.HotRolledWidthExceedsMaximum,
                ValidationErrorCode.HotRolledRafterColumnMismatch,
                ValidationErrorCode.CraneTooHigh,
                ValidationErrorCode.CraneTooWide,
                // Overlapping openings also break each other's offset and width limits.
                ValidationErrorCode.InvalidFramedOpeningOffset,
                ValidationErrorCode.InvalidFramedOpeningWidth,
                ValidationErrorCode.InvalidFramedOpeningOffset,
                ValidationErrorCode.FramedOpeningsOverlap,
            }, Codes(Validate(job)));
        }

        // A United States site without a zip code is the J12 case above.
        [Fact]
        public void JobValidator_ZipCodeIsNotRequiredOutsideTheUnitedStates()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            // A Canadian site with an empty zip code passes, which shows the zip rule depends on
            // the country.
            job.SitePerson.Address.Country = "Canada";
            job.SitePerson.Address.ZipCode = "";
            Assert.DoesNotContain(ValidationErrorCode.MissingJobSiteZipCode, Codes(Validate(job)));
        }

        [Fact]
        public void BuildingValidator_WideClearSpanIsAllowedWhenEveryInteriorFrameHasInteriorColumns()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            var building = main.Building;
            building.Width = 170 * Ft;
            // The end-wall frame lines (first and last) are not required to have columns.
            for (int i = 1; i < building.FrameLines.Count - 1; i++)
                building.FrameLines[i].NrOfInteriorColumns = 1;
            // With a column on every interior frame line the 170 ft span is allowed. Removing it
            // from just one line brings back the clear-span error alone.
            Assert.Empty(Validate(job));

            building.FrameLines[1].NrOfInteriorColumns = 0;
            Assert.Equal(new[] { ValidationErrorCode.ClearSpanWidthExceedsMaximum }, Codes(Validate(job)));
        }

        // Interior columns stand at the running sum of the spacings and must keep 20' from both
        // sides of the 40' frame.
        [Theory]
        [InlineData(new[] { 20.0 }, new int[0])]
        [InlineData(new[] { 10.0 }, new[] { 0 })]
        [InlineData(new[] { 20.0, 5.0 }, new[] { 1 })]
        public void FrameValidator_InteriorColumnsKeepTwentyFeetFromTheSides(double[] spacingsFt, int[] badColumns)
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            // Spacings add up to column positions. 20 puts a column at 20 ft and passes. 10 puts
            // one at 10 ft, 10 ft from the near side, so column 0 is flagged. 20 then 5 puts
            // columns at 20 ft and 25 ft; the second is only 15 ft from the far side, so column 1
            // is flagged.
            foreach (double spacing in spacingsFt)
                main.Building.FrameLines[1].ColumnSpacings.Add(spacing * Ft);

            var errors = Validate(job);
            Assert.All(errors, e => Assert.Equal(ValidationErrorCode.InvalidInteriorColumnPosition, e.ErrorCode));
            // Values[0] holds the zero-based index of the misplaced column.
            Assert.Equal(badColumns, errors.Select(e => (int)e.Values[0]).ToArray());
        }

        [Fact]
        public void LeanToValidator_LeanToEaveAboveParentEaveIsReportedInFeet()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            // A 15 ft lean-to eave stands 1 ft above the 14 ft main eave. The description names
            // the lean-to by its label and gives both heights in feet.
            leanTo.Building.FrontWall.EaveHeight = 15 * Ft;

            var errors = Validate(job);
            Assert.Equal(new[] { ValidationErrorCode.LeanToHighEaveExceedsParentWallEave }, Codes(errors));
            Assert.Equal("The high eave of LTFSW (15 ft) exceeds the parent wall eave height (14 ft). Lower the lean-to eave or reduce its roof slope.",
                errors[0].GetDescription(null));
        }

        // Flush offsets (0 and 0) pass in WrappedCornerValidator_BuiltCornerNeedsTwoFeetOfEaveClearance.
        [Theory]
        [InlineData(2.0, 0.0, null)]
        [InlineData(1.0, 0.0, ValidationErrorCode.LeanToEndwallOffsetBelowMinimum)]
        [InlineData(-0.5, 0.0, ValidationErrorCode.LeanToEndwallOffsetBelowMinimum)]
        [InlineData(16.0, 17.0, ValidationErrorCode.LeanToEndwallSpanBelowMinimum)]
        public void LeanToValidator_EndwallLeanToOffsetsAndSpan(double startOffsetFt, double endOffsetFt, ValidationErrorCode? expected)
        {
            JobBuilding main, front;
            var job = NewJob(out main, out front);
            // The left lean-to sits on the main building's left endwall, so its offsets are
            // measured along that 40 ft endwall.
            var left = new BuildingManagerService().CreateLeanTo(job, main, Side.Left);
            left.StartOffsetFeet = startOffsetFt;
            left.EndOffsetFeet = endOffsetFt;

            var codes = Codes(Validate(job));
            // A start offset of 2 ft passes, while 1 ft and a negative offset fall below the
            // minimum. Offsets of 16 ft and 17 ft leave only 7 ft of the endwall, which is below
            // the minimum span.
            Assert.Equal(expected == null ? new ValidationErrorCode[0] : new[] { expected.Value }, codes);
        }

        [Fact]
        public void MezzanineAndEaveExtensionValidators_ReportTooHighMezzanineAndLongEaveUnderSnow()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            var building = main.Building;
            // 14' eaves leave room for a mezzanine floor up to 4'.
            building.Mezzanines.Add(new Mezzanine { Position = new WW.Math.Point2D(-3, -3), Width = 6, Length = 6, Height = 4 * Ft });
            Assert.Empty(Validate(job));
            building.Mezzanines[0].Height = 5 * Ft;
            // Above 20 psf of ground snow an eave extension may be at most 5'.
            building.GroundSnowLoad = 25 * UnitConstants.Psf;
            building.BackWall.SideWallBays[0].EaveExtension = 6 * Ft;

            // Both faults are made before one validation run, and the eave extension error is
            // listed before the mezzanine error.
            Assert.Equal(new[] { ValidationErrorCode.EaveExtTooLongForHighSnowLoad, ValidationErrorCode.MezzanineTooHigh },
                Codes(Validate(job)));
        }

        // The main building's roof runs from the 14' eaves to a 15'-8" peak; a parapet must clear
        // the roof by 6" and stand at most 6' above the peak (end walls) or the eave (side walls).
        [Theory]
        [InlineData(Side.Left, 17.0, null)]
        [InlineData(Side.Left, 16.0, ValidationErrorCode.NormalParapetTooLow)]
        [InlineData(Side.Left, 22.0, ValidationErrorCode.ParapetTooHigh)]
        [InlineData(Side.Left, 15.0, null)]
        [InlineData(Side.Left, 15.6, ValidationErrorCode.ParapetRoofIntersectionTooCloseToPeak)]
        [InlineData(Side.Left, 14.2, ValidationErrorCode.NormalBelowPeakParapetTooLow)]
        [InlineData(Side.Back, 16.0, null)]
        [InlineData(Side.Back, 14.2, ValidationErrorCode.NormalParapetTooLow)]
        [InlineData(Side.Back, 13.0, ValidationErrorCode.ParapetBelowEave)]
        [InlineData(Side.Back, 21.0, ValidationErrorCode.ParapetTooHigh)]
        public void WallValidator_ParapetHeightRules(Side side, double heightFt, ValidationErrorCode? expected)
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            Wall wall = main.Building.GetWall(side);
            wall.IsParapet = true;
            // Every bay of the wall gets the same parapet height.
            foreach (var bay in wall.Bays) bay.ParapetHeight = heightFt * Ft;

            // On the left end wall the peak is 15.67 ft: 17 passes, 16 is short of the 6 inch
            // clearance and 22 is over 21.67. There 15 stays below the peak and passes, 15.6 meets
            // the roof too near the peak, and 14.2 is too low. On the back side wall the eave is
            // 14 ft: 16 passes, 14.2 is under 14.5, 13 is below the eave and 21 is over 20.
            Assert.Equal(expected == null ? new ValidationErrorCode[0] : new[] { expected.Value }, Codes(Validate(job)));
        }

        // J13
        [Fact]
        public void WrappedCornerValidator_EligibleCornersAndReasonForMismatchedPair()
        {
            JobBuilding main, front;
            var job = NewJob(out main, out front);
            var left = new BuildingManagerService().CreateLeanTo(job, main, Side.Left);
            var root = WrappedCornerValidator.GetRootJobBuilding(job);
            // The main building is the root against which wrapped corners are judged.
            Assert.Same(main, root);

            // With lean-tos on the front and left, only the front-left corner is eligible. Asking
            // for the front-right corner gives the missing right lean-to as the reason.
            Assert.Equal(WrappedCorners.FswLew, WrappedCornerValidator.GetEligibleCorners(job, root));
            Assert.Equal("No lean-to on the right endwall.", WrappedCornerValidator.GetEligibility(job, root, "FSW-REW").Reason);

            // A 25 ft deep left lean-to against the 20 ft front one is a dimension mismatch, so no
            // corner is eligible anymore.
            left.Building.Width = 25 * Ft;
            var eligibility = WrappedCornerValidator.GetEligibility(job, root, "FSW-LEW");
            Assert.False(eligibility.IsEligible);
            Assert.True(eligibility.IsDimensionMismatch);
            Assert.Equal("The lean-to depths differ: 20'0\" on the front, 25'0\" on the left.", eligibility.Reason);
            Assert.Equal(WrappedCorners.None, WrappedCornerValidator.GetEligibleCorners(job, root));
        }

        [Fact]
        public void WrappedCornerValidator_BuiltCornerNeedsTwoFeetOfEaveClearance()
        {
            JobBuilding main, front;
            var job = NewJob(out main, out front);
            var left = new BuildingManagerService().CreateLeanTo(job, main, Side.Left);
            main.Building.WrappedCorners = WrappedCorners.FswLew;
            // The built front-left corner passes as created, so the clearance error below comes
            // only from the lowered lean-to eave.
            Assert.Empty(Validate(job));

            // 14' main eave over a 12.5' lean-to eave leaves 1.5'.
            left.Building.FrontWall.EaveHeight = 12.5 * Ft;
            var errors = Validate(job);
            Assert.Equal(new[] { ValidationErrorCode.WrappedCornerEaveClearanceTooLow }, Codes(errors));
            Assert.Equal("Wrapped corner (FSW-LEW) has only 1.5' of eave clearance from the main building. Needs 2'+.",
                errors[0].GetDescription(null));
        }

        // J14
        [Fact]
        public void ValidationError_DescriptionInImperialAndMetric_AndResultMessages()
        {
            // The width is passed in metres. The description converts both it and the limit to the
            // chosen system: 165 ft is 50.292 m and 170 ft is 51.816 m.
            var error = new ValidationError(ValidationErrorCode.ClearSpanWidthExceedsMaximum, ValidationErrorLevel.Error,
                new ValidationTarget(ValidationTargetType.Building), 170 * Ft);

            Assert.Equal("A clear span buiding may not be wider than 165 ft, actual width is: 170 ft",
                error.GetDescription(new UnitConverterProvider(MeasurementsSystem.Imperial)));
            Assert.Equal("A clear span buiding may not be wider than 50.292 m, actual width is: 51.816 m",
                error.GetDescription(new UnitConverterProvider(MeasurementsSystem.Metric)));

            // The result keeps its errors in the order given, and GetErrorMessages returns one
            // description per error; the zip error takes no value.
            var result = new ValidationResult(error,
                new ValidationError(ValidationErrorCode.MissingJobSiteZipCode, ValidationErrorLevel.Error,
                    new ValidationTarget(ValidationTargetType.JobSiteAddress)));
            Assert.Equal(new[]
            {
                "A clear span buiding may not be wider than 165 ft, actual width is: 170 ft",
                "Zip code must be filled in for job site address.",
            }, result.GetErrorMessages());
        }

        [Fact]
        public void ValidationError_SnowLoadLimitsInBothSystems()
        {
            // This error carries no value; both limits in its text are converted to metric, 5 ft
            // as 1.524 m and 20 psf as 97.854 kg/m².
            var error = new ValidationError(ValidationErrorCode.EaveExtTooLongForHighSnowLoad, ValidationErrorLevel.Error,
                new ValidationTarget(ValidationTargetType.Wall));
            Assert.Equal("The eave extention cannot exceed 5 ft when the ground snow load is over 20 psf.",
                error.GetDescription(new UnitConverterProvider(MeasurementsSystem.Imperial)));
            Assert.Equal("The eave extention cannot exceed 1.524 m when the ground snow load is over 97.854 kg/m².",
                error.GetDescription(new UnitConverterProvider(MeasurementsSystem.Metric)));
        }

        // J15
        [Fact]
        public void CustomerValidator_MissingLeadSourceIsReportedForTheCustomer()
        {
            var good = new Customer();
            good.Lead.LeadSource = new LeadSource("Web") { Id = Guid.NewGuid() };
            var errors = new List<ValidationError>();
            CustomerValidator.Validate(new ValidationTarget(ValidationTargetType.Job), "Customer", good, errors);
            Assert.Empty(errors);

            // The error list is reused from the passing call, so the single code shows the good
            // customer added nothing. The target type is Customer even though a Job target was
            // passed in.
            CustomerValidator.Validate(new ValidationTarget(ValidationTargetType.Job), "Customer", new Customer(), errors);
            Assert.Equal(new[] { ValidationErrorCode.MissingLeadSource }, Codes(errors));
            Assert.Equal(ValidationTargetType.Customer, errors[0].Target.Type);
            Assert.Equal("Lead source must be filled in for customer.", errors[0].GetDescription(null));
        }

        [Theory]
        [InlineData("  o'neil+quotes@mail.example.co.uk ", true)]
        [InlineData("john.doe@example", false)]
        public void EmailValidator_ValidateEmail(string email, bool valid)
        {
            // Surrounding spaces, an apostrophe, a plus tag and a multi-part domain are accepted;
            // a domain with no dot is rejected.
            Assert.Equal(valid, EmailValidator.ValidateEmail(email));
        }

        [Theory]
        [InlineData("a@example.com; b@example.com,c@example.com", true)]
        [InlineData("a@example.com; not-an-address", false)]
        public void EmailValidator_ValidateEmails(string emails, bool valid)
        {
            // Semicolons and commas both separate addresses, with or without spaces, and one bad
            // entry fails the whole list.
            Assert.Equal(valid, EmailValidator.ValidateEmails(emails));
        }

        // J16
        [Fact]
        public void JobPrepFormValidator_ReadyJobHasNoBlockers_MissingDeliveryAddressBlocks()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            var accounting = new JobAccounting();
            // NewReadyForm fills every field the blockers check, so an empty list is the baseline.
            var form = NewReadyForm(job);
            Assert.Empty(JobPrepFormValidator.GetBlockers(job, accounting, form, null));

            // Clearing only the delivery address gives exactly one blocker, even though the
            // delivery name is still set.
            job.JobData.DeliveryAddress = null;
            Assert.Equal(new[] { "The delivery address (name and address) is not complete." },
                JobPrepFormValidator.GetBlockers(job, accounting, form, null));
        }

        [Fact]
        public void JobPrepFormValidator_FollowUpAnswersAndBuildingRenamesBlock()
        {
            JobBuilding main, leanTo;
            var job = NewJob(out main, out leanTo);
            var form = NewReadyForm(job);
            // Three follow-up faults: special dates are marked but not described, the first
            // building is given the SSR24 panel, and the main building is renamed after its label
            // was recorded on the form.
            form.HasSpecialDates = true;
            form.Buildings[0].RoofPanelType = RoofPanelType.SSR24;
            main.DisplayName = "Shop";

            // The job-level blocker comes before the building ones. Building blockers use the
            // current display name and quote the label stored on the form.
            Assert.Equal(new[]
            {
                "The promised dates have not been described.",
                "Shop: the building changed since it was answered (was \"Main\"); re-confirm the building answers.",
                "Shop: standing seam pricing has not been confirmed as current.",
            }, JobPrepFormValidator.GetBlockers(job, new JobAccounting(), form, null));
        }

        // Fills in everything GetBlockers asks for, on the job and on a form answered for it.
        private static JobPrepForm NewReadyForm(Job job)
        {
            // Each customer and job data field set here is something GetBlockers checks, so none
            // of them may be left empty.
            var customer = job.Customer;
            customer.FirstName = "John";
            customer.LastName = "Doe";
            customer.Phone = "555-1234";
            var data = job.JobData;
            data.NameOnDrawings = "John Doe";
            data.MailingAddressName = "John Doe";
            data.MailingAddress = NewAddress();
            data.DeliveryAddressName = "John Doe";
            data.DeliveryAddress = NewAddress();
            data.DeliveryCell = "555-9876";
            data.WallColor = BuildingColor.Galvalume;
            data.RoofColor = BuildingColor.Galvalume;
            data.WallTrimColor = BuildingColor.Galvalume;
            data.RoofTrimColor = BuildingColor.Galvalume;
            data.PrimaryFramesColor = FrameColor.Red;
            data.SecondaryFramesColor = FrameColor.Red;
            data.BuildingCode = "IBC 2018";
            data.Wind = "115";
            data.WindExposure = "C";
            data.RoofCollateralLoad = "1";
            data.RoofLiveLoad = "20";
            data.RoofDeadLoad = "2";
            data.GroundSnow = "5";
            data.SeismicZone = "D";

            var form = new JobPrepForm
            {
                PricingIsCurrent = true,
                HasSpecialDates = false,
                HasRidgeVent = false,
                IsAttachingToExistingBuilding = false,
                SalesTaxIncluded = true,
                BuyingDoorsLocally = false,
                HasNotesToDetailing = false,
                HasPlans = false,
            };
            for (int i = 0; i < job.Buildings.Count; i++)
            {
                // Adds one form entry per building, in job order, holding its index and the label
                // it has now, so a later rename is caught against that label. HasLeanTo takes the
                // value GetLeanToDefault computes, so the answer agrees with the job.
                form.Buildings.Add(new JobPrepFormBuilding
                {
                    CollectionIndex = (byte)i,
                    BuildingLabel = JobPrepFormValidator.GetBuildingLabel(job.Buildings[i], i),
                    FoundationType = FoundationType.FullSlab,
                    HasElevatedWalls = false,
                    HasFieldLocatedOpenings = false,
                    HasLeanTo = JobPrepFormValidator.GetLeanToDefault(job, job.Buildings[i]),
                    RoofPanelType = RoofPanelType.PBR,
                });
            }
            return form;
        }

        private static Address NewAddress()
        {
            // A complete address with a line, city, state and zip code, used for both the mailing
            // and delivery addresses.
            return new Address { AddressLine1 = "1 Main St", City = "Dallas", State = "TX", ZipCode = "75001" };
        }
    }
}
