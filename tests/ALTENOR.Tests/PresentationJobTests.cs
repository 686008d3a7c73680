/*
 * Checks the presentation layer. It covers unit converters that show metre-based values in
 * imperial or metric units, the wrapper that shows a building in a PropertyGrid in those units,
 * and text helpers for building summaries, dates, names, prices and encodings. It also covers
 * JobPresentation's selection, dirty and read-only tracking. Most tests use the front lean-to
 * fixture from TestJobs and compare exact strings, so a change in formatting or rounding fails an
 * assert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ALTENOR.ComponentModel;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;
using WW.Cad.Model;
using Xunit;

namespace ALTENOR.Tests
{
    public class PresentationJobTests
    {
        private const double Ft = 0.3048;

        // J17
        [Fact]
        public void UnitConverterProvider_LengthLoadAndSpeedInBothSystems()
        {
            var imperial = new UnitConverterProvider(MeasurementsSystem.Imperial);
            var metric = new UnitConverterProvider(MeasurementsSystem.Metric);
            // Inputs are internal values: 40 ft in metres, 20 psf through UnitConstants, and 120
            // mph expressed in km/h, which the imperial converter turns back into 120 mph.
            double length = 40 * Ft, load = 20 * UnitConstants.Psf, speed = 120 * 1.609344;

            Assert.Equal(40, imperial.DistanceUnitConverter.ToTargetUnit(length), 9);
            Assert.Equal("40 ft", imperial.DistanceUnitConverter.ToTargetUnitString(length));
            Assert.Equal("40'", imperial.DistanceUnitConverter.ToTargetUnitShortString(length));
            Assert.Equal("40", imperial.DistanceUnitConverter.ToTargetUnitShortStringNoAbbr(length));
            // 40 × 0.3048 = 12.192 m. Metric lengths show up to three decimals.
            Assert.Equal("12.192 m", metric.DistanceUnitConverter.ToTargetUnitString(length));
            Assert.Equal("12.192", metric.DistanceUnitConverter.ToTargetUnitShortStringNoAbbr(length));
            // The small-distance converter works in inches and millimetres: 6 × 25.4 = 152.4 mm.
            Assert.Equal("6\"", imperial.SmallDistanceUnitConverter.ToTargetUnitShortString(6 * 0.0254));
            Assert.Equal("152.4 mm", metric.SmallDistanceUnitConverter.ToTargetUnitShortString(6 * 0.0254));

            Assert.Equal("20 psf", imperial.WeightPerAreaUnitConverter.ToTargetUnitString(load));
            Assert.Equal("97.854 kg/m²", metric.WeightPerAreaUnitConverter.ToTargetUnitString(load));
            Assert.Equal("120 mph", imperial.SpeedConverter.ToTargetUnitString(speed));
            Assert.Equal("193.121 km/h", metric.SpeedConverter.ToTargetUnitString(speed));
            Assert.Equal("2200 lb", imperial.WeightUnitConverter.ToTargetUnitString(1000));
            // FromTargetUnit reverses the conversion, taking 20 psf back to the internal load.
            Assert.Equal(load, imperial.WeightPerAreaUnitConverter.FromTargetUnit(20), 9);
        }

        [Fact]
        public void UnitConverterProvider_SwitchingSystemsResetsTheSameConverters()
        {
            var provider = new UnitConverterProvider();
            // The converter is captured before switching systems. The asserts show the provider
            // reconfigures this same instance and raises AfterUnitsChanged once, so code holding a
            // converter keeps working.
            UnitConverter distance = provider.DistanceUnitConverter;
            int changes = 0;
            distance.AfterUnitsChanged += (s, e) => changes++;

            provider.SetMeasurementsSystem(MeasurementsSystem.Metric);
            Assert.Same(distance, provider.DistanceUnitConverter);
            Assert.Equal(1, changes);
            Assert.Equal("18.288 m", distance.ToTargetUnitString(60 * Ft));
            provider.SetMeasurementsSystem(MeasurementsSystem.Imperial);
            Assert.Equal("60 ft", distance.ToTargetUnitString(60 * Ft));
        }

        // J18
        [Fact]
        public void UnitConversionWrapper_PropertyGridShowsBuildingInUserUnitsAndWritesBack()
        {
            JobBuilding main, leanTo;
            TestJobs.WithFrontLeanTo(out main, out leanTo);
            var building = main.Building;
            // Setting purlin spacing lets one more length property be checked in feet.
            building.PurlinSpacing = 5 * Ft;
            var wrapper = new UnitConversionWrapper(building, new UnitConverterProvider(MeasurementsSystem.Imperial));

            using (var grid = new PropertyGrid())
            {
                grid.SelectedObject = wrapper;
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                var items = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).ToDictionary(i => i.Label);

                Assert.Equal(40.0, items["Width"].Value);
                Assert.Equal(60.0, items["Length"].Value);
                // Floor area is converted too: 40 × 60 = 2400 square feet.
                Assert.Equal(2400.0, items["FloorArea"].Value);
                Assert.Equal(5.0, (double)items["PurlinSpacing"].Value, 9);

                PropertyDescriptor length = items["Length"].PropertyDescriptor;
                // Writing through the descriptor on its owner converts 80 ft back to metres on the
                // building itself.
                length.SetValue(wrapper.GetPropertyOwner(length), 80.0);
            }
            Assert.Equal(80 * Ft, building.Length, 9);

            var metric = new UnitConversionWrapper(building, new UnitConverterProvider(MeasurementsSystem.Metric));
            // The metric wrapper reads the same length as 80 × 0.3048 = 24.384 m.
            Assert.Equal(24.384, metric.GetProperties()["Length"].GetValue(building));
        }

        [Fact]
        public void UnitConversionWrapper_PointPropertyIsShownAndReadInFeet()
        {
            var building = new Building();
            var wrapper = new UnitConversionWrapper(building, new UnitConverterProvider(MeasurementsSystem.Imperial));
            PropertyDescriptor position = wrapper.GetProperties()["Position"];
            var culture = new CultureInfo("en-US");

            // The point is parsed as a comma-separated triple in feet, 10 ft = 3.048 m and 20 ft =
            // 6.096 m, and written back in the same form. The en-US culture fixes the comma
            // separator.
            var value = (WW.Math.Point3D)position.Converter.ConvertFrom(null, culture, "10, 20, 0");
            Assert.Equal(3.048, value.X, 9);
            Assert.Equal(6.096, value.Y, 9);
            Assert.Equal("10, 20, 0", position.Converter.ConvertTo(null, culture, value, typeof(string)));
        }

        // J19
        [Fact]
        public void BuildingUtil_SummariesOfMainAndAsymmetricalBuildings()
        {
            JobBuilding main, leanTo;
            var job = TestJobs.WithFrontLeanTo(out main, out leanTo);
            var imperial = new UnitConverterProvider(MeasurementsSystem.Imperial);

            // The summary gives profile, width x length x eave height, then roof pitch as rise
            // over 12.
            Assert.Equal("Gable, 40' x 60' x 14' - 1 : 12", BuildingUtil.GetBuildingSummary(main.Building, imperial));
            Assert.Equal("Gable, 12.192 m x 18.288 m x 4.267 m - 1 : 12",
                BuildingUtil.GetBuildingSummary(main.Building, new UnitConverterProvider(MeasurementsSystem.Metric)));
            Assert.Equal("40x60x14", BuildingUtil.GetBuildingSummaryShort(main.Building, imperial));
            // The suffix counts buildings beyond the first, singular for one and empty for none: 2
            // buildings give " + 1 building".
            Assert.Equal(" + 1 building", BuildingUtil.GetAdditionalBuildingsSuffix(job.Buildings.Count));
            Assert.Equal(" + 2 buildings", BuildingUtil.GetAdditionalBuildingsSuffix(3));
            Assert.Equal("", BuildingUtil.GetAdditionalBuildingsSuffix(1));

            main.Building.FrameProfile = FrameProfile.Asymmetrical;
            main.Building.BackWall.EaveHeight = 16 * Ft;
            main.Building.BackRoofSlope = 0.125;
            // An asymmetrical profile shows both eaves, the new 16 ft one first. The pitch follows
            // the 0.125 back slope: 0.125 × 12 = 1.5.
            Assert.Equal("Asymmetrical, 40' x 60' x 16'/14' - 1.5 : 12", BuildingUtil.GetBuildingSummary(main.Building, imperial));
            Assert.Equal("40x60x16/14", BuildingUtil.GetBuildingSummaryShort(main.Building, imperial));
        }

        [Theory]
        [InlineData(0L, "")]
        [InlineData(61L, "z")]
        [InlineData(62L, "10")]
        [InlineData(1000000L, "4C92")]
        public void Base62Util_RoundTrip(long value, string text)
        {
            // Digits run 0-9, then capitals, then lower case, so 61 is 'z'. 1000000 = 4·62³ +
            // 12·62² + 9·62 + 2 gives "4C92", and zero encodes as the empty string.
            Assert.Equal(text, Base62Util.IntToBase(value));
            Assert.Equal(value, Base62Util.BaseToInt(text));
        }

        [Fact]
        public void DateTimeUtil_SqlLimitsShowAsInfinite()
        {
            // The SQL minimum and DateTime.MinValue both show as "-infinite". 30 seconds before
            // the SQL maximum still shows "+infinite", but two minutes before is not treated as
            // the maximum.
            Assert.Equal("-infinite", DateTimeUtil.GetShortDateTimeString(DateTimeUtil.SqlDateTimeMin));
            Assert.Equal("-infinite", DateTimeUtil.GetShortDateTimeString(DateTime.MinValue));
            Assert.Equal("+infinite", DateTimeUtil.GetShortDateTimeString(DateTimeUtil.SqlDateTimeMax.AddSeconds(-30)));
            Assert.False(DateTimeUtil.IsDateTimeMax(DateTimeUtil.SqlDateTimeMax.AddMinutes(-2)));

            // The thread culture is set to en-US for a fixed format and restored in finally so
            // later tests on the thread see their own culture.
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal("3/4/2024 2:05 PM", DateTimeUtil.GetShortDateTimeString(new DateTime(2024, 3, 4, 14, 5, 0)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void StringUtil_NamesPhonesAddressesAndText()
        {
            Assert.Equal("John Doe", StringUtil.GetFullName("John", "Doe"));
            // A missing first name leaves just the last name, with no leading space.
            Assert.Equal("Doe", StringUtil.GetFullName(null, "Doe"));
            Assert.Equal("555-1234 Ext. 12", StringUtil.GetPhoneText("555-1234", "12"));
            // A phone mask of only brackets, spaces and a dash counts as empty; one digit makes it
            // non-empty.
            Assert.True(StringUtil.IsPhoneEmpty("(   )    -"));
            Assert.False(StringUtil.IsPhoneEmpty("(   ) 5  -"));
            var address = new Address { AddressLine1 = "1 Main St", City = "Dallas", State = "TX", ZipCode = "75001", ZipCode4 = "1234" };
            // ZIP+4 is joined with a hyphen, and the one-line form puts a space where the line
            // break was.
            Assert.Equal("1 Main St\nDallas, TX 75001-1234", StringUtil.GetAddress(address));
            Assert.Equal("1 Main St Dallas, TX 75001-1234", StringUtil.GetAddress(address, true));
            Assert.Equal("$1,234.50", StringUtil.GetPriceString(1234.5m));
            Assert.Equal("XML File Name", StringUtil.FromCamelCase("XMLFileName"));
            // Outer spaces are trimmed, the slash is dropped and the inner space becomes the given
            // replacement.
            Assert.Equal("ab_c", StringUtil.GetSafeFilename(" a/b c ", "_"));
            // An odd-length hex string gets a leading zero, so "ABC" reads as 0A BC.
            Assert.Equal(new byte[] { 0x0A, 0xBC }, StringUtil.HexToByteArray("ABC"));
            Assert.Equal("0AFF", StringUtil.ByteArrayToHex(new byte[] { 10, 255 }));
            Assert.Equal("Lean-to", FrameProfile.LeanTo.GetEnumDescription());
        }

        [Fact]
        public void EnumDescriptionTypeConverter_ShowsDescriptionsAndNothingForUnknownValues()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(FoundationType));
            Assert.IsType<EnumDescriptionTypeConverter>(converter);
            Assert.Equal("Footings w/ perimeter beam", converter.ConvertToString(FoundationType.FootingsWithPerimeterBeam));
            // An out-of-range value converts to an empty string instead of a number.
            Assert.Equal("", converter.ConvertToString((FoundationType)9));
        }

        // J20
        [Fact]
        public void JobPresentation_SelectionEventsReadOnlyDirtyAndWallDrawing()
        {
            JobBuilding main, leanTo;
            var job = TestJobs.WithFrontLeanTo(out main, out leanTo);
            // Collaborators are passed as null. The first building starts selected and the fixture
            // job starts out dirty.
            using (var presentation = new JobPresentation(job, null, null, null, null))
            {
                var log = new List<string>();
                presentation.SelectedBuildingChanged += (s, e) => log.Add("SelectedBuildingChanged");
                presentation.JobInstanceChanged += (s, e) => log.Add("JobInstanceChanged");
                presentation.ReadOnlyChanged += (s, e) => log.Add("ReadOnlyChanged");
                presentation.Modified += (s, e) => log.Add("Modified");

                Assert.Same(main, presentation.SelectedJobBuilding);
                Assert.True(presentation.IsJobDirty());
                presentation.SelectedJobBuilding = leanTo;
                // Changing the selection raises only SelectedBuildingChanged.
                Assert.Equal(new[] { "SelectedBuildingChanged" }, log);

                // After a save the fresh revision is editable and clean, and the first building is
                // selected again.
                log.Clear();
                presentation.SetJobAfterSave(job);
                // The save raises these three events in this order.
                Assert.Equal(new[] { "JobInstanceChanged", "SelectedBuildingChanged", "Modified" }, log);
                // Job is replaced by a new instance, and the saved one is kept as the previous
                // revision.
                Assert.NotSame(job, presentation.Job);
                Assert.Same(job, presentation.JobPreviousRevision);
                Assert.False(presentation.IsJobDirty());
                Assert.False(presentation.IsJobReadOnly());
                Assert.Same(presentation.Job.Buildings[0].Building, presentation.SelectedBuilding);

                // A wall drawing is kept until a change (what it shows: DrawingJobTests.J41_GuiPages_AreDrawnOnTheEmbeddedTemplate).
                DxfModel drawing = presentation.Drawing2DFrontWall;
                // Reading the drawing twice returns the same cached model.
                Assert.Same(drawing, presentation.Drawing2DFrontWall);

                log.Clear();
                // Editing the selected building raises Modified, marks the job dirty and drops the
                // cached wall drawing.
                presentation.SelectedBuilding.Width = 50 * Ft;
                Assert.Contains("Modified", log);
                Assert.True(presentation.IsJobDirty());
                Assert.NotSame(drawing, presentation.Drawing2DFrontWall);

                log.Clear();
                // Locking raises only ReadOnlyChanged. After unlocking, a Complete status still
                // makes the job read-only.
                presentation.Job.Locked = true;
                Assert.Equal(new[] { "ReadOnlyChanged" }, log);
                Assert.True(presentation.IsJobReadOnly());
                presentation.Job.Locked = false;
                presentation.Job.JobStatus = JobStatus.Complete;
                Assert.True(presentation.IsJobReadOnly());
            }
        }

        [Fact]
        public void JobPresentation_OlderRevisionIsReadOnly_AndUnitsFollowTheJob()
        {
            JobBuilding main, leanTo;
            var job = TestJobs.WithFrontLeanTo(out main, out leanTo);
            job.MeasurementsSystem = MeasurementsSystem.Metric;
            using (var presentation = new JobPresentation(job, null, null, null, null))
            {
                // The presentation is passed as the unit provider, and the metric summary shows it
                // follows the job's measurement system.
                Assert.Equal("Gable, 12.192 m x 18.288 m x 4.267 m - 1 : 12", BuildingUtil.GetBuildingSummary(main.Building, presentation));

                // Loading a clone with the original as previous revision and false as last
                // argument leaves the job read-only and clean.
                presentation.SetJob((Job)job.Clone(), job, false);
                Assert.True(presentation.IsJobReadOnly());
                Assert.False(presentation.IsJobDirty());
            }
        }

        [Fact]
        public void QuotePresentation_BaySpacingAndOpeningTexts()
        {
            JobBuilding main, leanTo;
            var job = TestJobs.WithFrontLeanTo(out main, out leanTo);
            var wall = main.Building.BackWall;
            // Openings go in the first and third back-wall bays. The second has a 3 ft sill under
            // a 7 ft top.
            wall.Bays[0].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 10 * Ft, Top = 8 * Ft });
            wall.Bays[2].FramedOpenings.Add(new FramedOpening { Offset = 1, Width = 3 * Ft, Top = 7 * Ft, SillHeight = 3 * Ft });

            var imperial = QuotePresentation.GetDxfDimensionStyleOverridesByJob(job);
            // Three 20 ft bays along the 60 ft sidewall.
            Assert.Equal("3 x 20'-0\"", QuotePresentation.GetSideWallBaySpacingDescription(main.Building, imperial));
            // Each opening's height is its top minus its sill, 8 - 0 = 8 ft and 7 - 3 = 4 ft, and
            // only the second lists its sill.
            Assert.Equal("10'-0\" x 8'-0\", 3'-0\" x 4'-0\" (sill: 3'-0\")", QuotePresentation.GetFramedOpeningsDescription(wall, imperial));

            job.MeasurementsSystem = MeasurementsSystem.Metric;
            var metric = QuotePresentation.GetDxfDimensionStyleOverridesByJob(job);
            // In metric, 20 × 0.3048 = 6.096 m is written with four decimals and no unit.
            Assert.Equal("3 x 6.0960", QuotePresentation.GetSideWallBaySpacingDescription(main.Building, metric));
        }
    }
}
