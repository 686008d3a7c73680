/*
 * Tests the job's site and load rules on jobs made by TestJobs. The rules covered are: copying a
 * zip code's address and code data onto a job, spreading fetched location loads and an edited
 * ground snow load over the buildings, deciding who may open a job, qualifying a building for
 * cold-formed framing, choosing a color chart, and the job board status tables. Each test builds
 * its own job or objects, so the tests share no state. Most tests make one call on the job or on a
 * helper and then assert on the fields that call changed.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Query;
using ALTENOR.Services;
using ALTENOR.Services.Quote;
using Xunit;

namespace ALTENOR.Tests
{
    public class SiteRulesJobTests
    {
        /// <summary>
        /// Builds a Texas zip code whose state carries a minimum wind framing type. The zip
        /// constructor takes no framing type, so the job can only get one through the state.
        /// </summary>
        private static ZipCode AustinZip()
        {
            Country us = new Country { Name = "United States" };
            State texas = new State { Name = "Texas", Abbreviation = "TX", Country = us, MinWindFramingType = WindFramingType.PortalFrame };
            return new ZipCode("78701", "Austin", new County { Name = "Travis", State = texas }, texas, -97.74f, 30.27f,
                BuildingCode.UBC97, SeismicZone.Three, 24.4, 185.0, 0.12, default(ZipCodeType));
        }

        // J28
        [Fact]
        public void SetSiteZipCodeData_FillsTheSiteAddressAndTheJobCodes()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            job.Activate();
            ZipCode zip = AustinZip();

            // One call fills the site person's address and sets the job's building code, seismic
            // zone and minimum wind framing type, as the assertions below check.
            job.SetSiteZipCodeData(zip, true, true);

            Address site = job.SitePerson.Address;
            // The five address fields are compared as one array, so a single failure shows every
            // field that differs.
            Assert.Equal(new[] { "Austin", "TX", "Travis", "United States", "78701" },
                new[] { site.City, site.State, site.County, site.Country, site.ZipCode });
            Assert.Equal(BuildingCode.UBC97, job.BuildingCode);
            // The code change alone would move the zone to UBC97's first zone; the zip's zone wins.
            Assert.Equal(SeismicZone.Three, job.SeismicZone);
            // PortalFrame is set only on the Texas state object, so this shows the job reads the
            // framing type through the zip's state.
            Assert.Equal(WindFramingType.PortalFrame, job.MinWindFramingType);

            // A location built from the job reports no coordinates even after the zip data is
            // applied. One built straight from the zip has them and also carries the county.
            SiteLocation location = new SiteLocation(job);
            Assert.True(location.IsUS);
            Assert.False(location.HasCoordinates);
            SiteLocation fromZip = new SiteLocation(zip);
            Assert.Equal("Travis", fromZip.County);
            Assert.True(fromZip.HasCoordinates);
        }

        // J28
        [Fact]
        public void SetLocationLoadData_PutsFetchedLoadsOnTheJobAndEveryBuilding()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            // One fetched load is passed as all three sources to FromRequest, so every value on
            // the combined load is known in advance.
            LocationLoad fetched = new LocationLoad { WindSpeed = 185.0, GroundSnow = 1436.4, SeismicSa02 = 0.42, Elevation = "150" };
            LocationLoadRequest request = LocationLoadRequest.ForAddress(job.SitePerson.Address, SeismicSiteClass.C);
            // The site class comes from the request and the coordinates from the arguments. The
            // elevation comes from the fetched data, as the next three assertions check.
            LocationLoad load = LocationLoad.FromRequest(request, 30.25f, -97.75f, fetched, fetched, fetched);
            Assert.Equal(SeismicSiteClass.C, load.SeismicSiteClass);
            Assert.Equal(30.25, load.Latitude);
            Assert.Equal("150", load.Elevation);
            // The lean-to starts flagged as a case-study estimate, so the call below can be seen
            // to clear the flag.
            job.Buildings[1].Building.SnowLoadIsCaseStudyEstimate = true;

            job.SetLocationLoadData(load);

            Assert.Equal(185.0, job.WindSpeed);
            // The load's Sa02 value becomes the job's seismic coefficient.
            Assert.Equal(0.42, job.SeismicCoefficient);
            // Ground snow is written to every building, main and lean-to alike, and each
            // building's estimate flag is cleared.
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                Assert.Equal(1436.4, jobBuilding.Building.GroundSnowLoad);
                Assert.False(jobBuilding.Building.SnowLoadIsCaseStudyEstimate);
            }

            // No wind speed and a case-study snow area: the wind stays, the estimate goes in.
            job.SetLocationLoadData(new LocationLoad { IsSnowCaseStudy = true, SeismicSa02 = 0.3 });
            Assert.Equal(185.0, job.WindSpeed);
            Assert.Equal(391.41492424398984, job.Buildings[1].Building.GroundSnowLoad);
            Assert.True(job.Buildings[1].Building.SnowLoadIsCaseStudyEstimate);

            // Neither: every building keeps its load.
            job.SetLocationLoadData(new LocationLoad());
            // The main building holds the same estimate as the lean-to. So the case-study call
            // reached both buildings, and the empty load changed neither.
            Assert.Equal(391.41492424398984, job.Buildings[0].Building.GroundSnowLoad);
        }

        // J28
        [Fact]
        public void SyncGroundSnow_CopiesTheEditedLoadToTheOtherBuildings()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            Building edited = job.Buildings[1].Building;
            edited.GroundSnowLoad = 1200;
            edited.SnowLoadIsCaseStudyEstimate = true;

            // The first sync copies the edited load and its flag to the main building and returns
            // true. The second finds nothing that differs and returns false, so the return value
            // tells whether any building changed.
            Assert.True(SiteLoadSyncService.SyncGroundSnow(job, edited));
            Assert.Equal(1200, job.Buildings[0].Building.GroundSnowLoad);
            Assert.True(job.Buildings[0].Building.SnowLoadIsCaseStudyEstimate);
            Assert.False(SiteLoadSyncService.SyncGroundSnow(job, edited));
        }

        // J29
        [Fact]
        public void IsUserAuthorizedToOpen_StaffAboveTheSalesPersonsCompanyAndTheOwningCustomer()
        {
            // A root company sits over two sibling dealers, and a branch sits under one of them;
            // the job's sales person works for that dealer.
            CompanyT root = new CompanyT { LogicalId = Guid.NewGuid(), IsRootCompany = true };
            CompanyT dealer = new CompanyT { LogicalId = Guid.NewGuid(), Parent = root };
            CompanyT otherDealer = new CompanyT { LogicalId = Guid.NewGuid(), Parent = root };
            CompanyT branch = new CompanyT { LogicalId = Guid.NewGuid(), Parent = dealer };
            Customer owner = new Customer { LogicalId = Guid.NewGuid() };
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            job.SalesPerson = new PersonnelT { Employer = dealer };
            job.Customer = owner;

            // Staff of the sales person's company, or of a company above it, may open the job.
            // Staff of the branch below it or of the sibling dealer may not.
            Assert.True(job.IsUserAuthorizedToOpen(new PersonnelT { Employer = dealer }));
            Assert.True(job.IsUserAuthorizedToOpen(new PersonnelT { Employer = root }));
            Assert.False(job.IsUserAuthorizedToOpen(new PersonnelT { Employer = branch }));
            Assert.False(job.IsUserAuthorizedToOpen(new PersonnelT { Employer = otherDealer }));
            // Customers match by LogicalId, so a separate object carrying the owner's id passes. A
            // customer with any other id is refused, and so is null.
            Assert.True(job.IsUserAuthorizedToOpen(new Customer { LogicalId = owner.LogicalId }));
            Assert.False(job.IsUserAuthorizedToOpen(new Customer { LogicalId = Guid.NewGuid() }));
            Assert.False(job.IsUserAuthorizedToOpen(null));

            // The checker keeps only the result of its latest visit: it is true after the root
            // staff member and false again after the customer.
            CompanyAuthorizationChecker checker = new CompanyAuthorizationChecker(dealer);
            new PersonnelT { Employer = root }.Accept(checker);
            Assert.True(checker.Authorized);
            owner.Accept(checker);
            Assert.False(checker.Authorized);
        }

        // J29
        [Theory]
        [InlineData(FrameProfile.Gable, 0.25, 0.25, 12.192, 48.0, 190.0, true)]
        [InlineData(FrameProfile.Gable, 0.25, 1.0 / 12, 12.192, 48.0, 190.0, false)]
        [InlineData(FrameProfile.LeanTo, 0.25, 1.0 / 12, 12.192, 48.0, 190.0, true)]
        [InlineData(FrameProfile.SingleSlope, 0.25, 0.25, 12.192, 48.0, 190.0, false)]
        [InlineData(FrameProfile.Gable, 0.25, 0.25, 12.5, 48.0, 190.0, false)]
        [InlineData(FrameProfile.Gable, 0.25, 0.25, 12.192, 50.0, 190.0, false)]
        [InlineData(FrameProfile.Gable, 0.25, 0.25, 12.192, 48.0, 195.0, false)]
        public void ColdFormQualifier_SmallLowSteepGablesAndLeanTosInLightLoads(
            FrameProfile profile, double backSlope, double frontSlope, double width, double snow, double wind, bool qualifies)
        {
            // Each case starts from the same two-building job and changes only the job's wind
            // speed and the main building.
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            job.WindSpeed = wind;
            Building building = job.Buildings[0].Building;
            building.FrameProfile = profile;
            building.BackRoofSlope = backSlope;
            building.FrontRoofSlope = frontSlope;
            building.Width = width;
            building.GroundSnowLoad = snow;

            // The first row qualifies at 12.192 m wide (40 ft), 48 ground snow and 190 wind. Each
            // later row changes one value. A 1/12 front slope fails a gable but not a lean-to, a
            // single-slope profile fails, and a width of 12.5, snow of 50 or wind of 195 each
            // fail.
            Assert.Equal(qualifies, ColdFormQualifier.Qualifies(job, building));
        }

        // J29: a job with no buildings yet, so no tapered rafter sends it to the import chart.
        [Theory]
        [InlineData("United States", "TX", CommonTags.ColorChartDomesticTexas)]
        [InlineData("US", "Oklahoma", CommonTags.ColorChartDomesticNonTexas)]
        [InlineData("Canada", "TX", CommonTags.ColorChartImport)]
        public void ColorChartSelector_ChoosesByCountryAndState(string country, string state, CommonTags chart)
        {
            // A new job has no buildings, so only the site country and state decide the chart.
            Job job = new Job();
            job.SitePerson.Address.Country = country;
            job.SitePerson.Address.State = state;

            // "United States" and "US" both count as domestic, and an abbreviation or a full state
            // name picks the Texas or non-Texas chart. Canada gets the import chart even with a
            // Texas state.
            Assert.Equal(chart, new ColorChartSelector().SelectColorChartTag(job));
        }

        // J29: the customer's address counts as much as the site's, and a tapered rafter means import
        // where a hot-rolled one does not.
        [Fact]
        public void ColorChartSelector_CustomerAddressAndTaperedBuildings()
        {
            // No site address values are set, so the Texas chart here comes from the customer's
            // state alone.
            Job job = new Job { Customer = new Customer() };
            job.Customer.Address.State = "Texas";
            Assert.Equal(CommonTags.ColorChartDomesticTexas, new ColorChartSelector().SelectColorChartTag(job));

            // Once a building exists, a hot-rolled rafter keeps the domestic chart, while
            // switching the same building to tapered moves the job to import.
            new BuildingManagerService().CreateBuilding(job, null, BuildingRelationshipType.Main);
            job.Buildings[0].Building.RoofRafterType = BeamType.HotRolled;
            Assert.Equal(CommonTags.ColorChartDomesticTexas, new ColorChartSelector().SelectColorChartTag(job));
            job.Buildings[0].Building.RoofRafterType = BeamType.Tapered;
            Assert.Equal(CommonTags.ColorChartImport, new ColorChartSelector().SelectColorChartTag(job));
        }

        // J30
        [Fact]
        public void JobBoardStatusHelper_TransitionsLanesAndTexts()
        {
            // Transitions maps each status to the statuses it may move to. From released to
            // operations, the only move is back to active approval drawings.
            Assert.Contains(JobBoardStatus.DetailingJobPrep, JobBoardStatusHelper.Transitions[JobBoardStatus.EstimatingQuoteSentToCustomer]);
            Assert.Equal(new List<JobBoardStatus> { JobBoardStatus.ApprovalDrawingsActive }, JobBoardStatusHelper.Transitions[JobBoardStatus.ApprovalDrawingsReleasedToOperations]);

            Assert.True(JobBoardStatusHelper.IsSoldLane(JobBoardStatus.DetailingPending));
            Assert.True(JobBoardStatusHelper.IsSoldLane(JobBoardStatus.ApprovalDrawingsActive));
            Assert.False(JobBoardStatusHelper.IsSoldLane(JobBoardStatus.EstimatingQuoteSentToCustomer));
            // The status cast from 150 is not in the sold lane, though it still has a description,
            // as checked at the end.
            Assert.False(JobBoardStatusHelper.IsSoldLane((JobBoardStatus)150));
            Assert.True(JobBoardStatusHelper.IsTerminalLane(JobBoardStatus.ApprovalDrawingsReleasedToOperations));
            // A job counts as past job prep once it reaches pending detailing; needing sales input
            // is still before that point.
            Assert.False(JobBoardStatusHelper.IsPastJobPrep(JobBoardStatus.DetailingNeedsSalesInput));
            Assert.True(JobBoardStatusHelper.IsPastJobPrep(JobBoardStatus.DetailingPending));

            List<JobBoardStatus> detailing = JobBoardStatusHelper.GetStatusesInCategory(JobBoardStatusCategory.Detailing);
            // Sorting puts the list into enum value order, so the compare does not depend on the
            // order the helper returns.
            detailing.Sort();
            Assert.Equal(new List<JobBoardStatus> { JobBoardStatus.DetailingJobPrep, JobBoardStatus.DetailingNeedsSalesInput, JobBoardStatus.DetailingPending }, detailing);

            Assert.Equal("Approval Drawings Sent To Customer", JobBoardStatusHelper.GetDescription((JobBoardStatus)150));
            Assert.Equal("Job Prep", JobBoardStatusHelper.GetDescription(JobBoardStatus.DetailingJobPrep));
        }
    }
}
