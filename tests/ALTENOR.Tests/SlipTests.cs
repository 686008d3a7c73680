using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Data.Email;
using ALTENOR.Data.ExchangeServer;
using ALTENOR.Dxf;
using ALTENOR.IO;
using ALTENOR.Presentation;
using ALTENOR.Query;
using ALTENOR.Services;
using ALTENOR.Validation;
using ALTENOR.Validation.Business;
using ICSharpCode.SharpZipLib.Zip;
using WW.Math;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>
    /// One test per mended runtime slip (gaps/slips.md section b); each fails without its mend.
    /// </summary>
    public class SlipTests
    {
        [Fact]
        public void RecalculatingDependentsOfNewMainPlacesItsLeanTo()
        {
            var job = new Job();
            var service = new BuildingManagerService();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            var leanTo = service.CreateLeanTo(job, main, Side.Front);
            leanTo.Building.Position = new Point3D(99, 99, 99);

            // Both buildings are unsaved, so both ids are Guid.Empty.
            service.RecalculatePositionsForBuildingAndDependents(job, main);

            Assert.Equal(main.Building.Width / 2 + leanTo.Building.Width / 2, leanTo.Building.Position.X, 9);
            Assert.Equal(0, leanTo.Building.Position.Y, 9);
        }

        [Fact]
        public void BuildingMbsInKeepsDeliveryAddressRevisionAndSalesPerson()
        {
            var job = new Job();
            var main = new BuildingManagerService().CreateBuilding(job, null, BuildingRelationshipType.Main);
            job.JobData.DeliveryAddress = new Address { AddressLine1 = "12 Dock Street" };
            job.Revision = 3;
            job.SalesPerson = new PersonnelT { FirstName = "Ann", LastName = "Seller" };

            FileNode mbsIn = new MultiBuildingMbsExportService().GenerateBuildingMbsInFile(job, main);

            string[] records = Encoding.UTF8.GetString(mbsIn.Bytes).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("12 Dock Street", records[7]);
            Assert.Equal("3", records[54]);
            Assert.Equal("Ann Seller", records[55]);
        }

        [Fact]
        public void BomSheetReachedTwiceInOneGraphCloneGetsOneClone()
        {
            var context = new GraphCloneContext();
            var sheet = new BomSheet();

            var first = context.GraphClone(sheet);
            var second = context.GraphClone(sheet);

            Assert.NotNull(first);
            Assert.Same(first, second);
        }

        [Fact]
        public void JobAccountingCloneKeepsSoldTypeDeliveryDateAndBuildingCosts()
        {
            var original = new JobAccounting();
            original.SoldType = SoldType.NotSold;
            original.CurrentDeliveryDate = new DateTime(2024, 5, 17);
            original.Building.Cost = 1234.5m;

            var clone = (JobAccounting)original.Clone();

            Assert.Equal(SoldType.NotSold, clone.SoldType);
            Assert.Equal(new DateTime(2024, 5, 17), clone.CurrentDeliveryDate);
            Assert.Equal(1234.5m, clone.Building.Cost);
            Assert.True(JobAccounting.AreValuesEqual(original, clone));
            clone.Building.Cost = 1m;
            Assert.False(JobAccounting.AreValuesEqual(original, clone));
        }

        [Fact]
        public void DownspoutAbbreviationIsNotApplicableWithoutGutters()
        {
            var job = new Job();
            var main = new BuildingManagerService().CreateBuilding(job, null, BuildingRelationshipType.Main);
            job.Customer = new Customer();
            job.JobQuote = JobQuote.CreateNewJobQuote(null);
            job.JobData.RoofColor = BuildingColor.Galvalume;
            job.JobData.WallColor = BuildingColor.Galvalume;
            job.JobData.RoofTrimColor = BuildingColor.Galvalume;
            job.JobData.WallTrimColor = BuildingColor.Galvalume;
            var poInfo = new PurchaseOrderInfo(new UnitConverterProvider(), job, main, new CompanyT(), new CompanyOccasionalData(), new CompanyT(),
                new JobMarkup(), new JobPrices(), new BuildingMarkup(), new BuildingPrices(), new BuildingOptionPrices(),
                new DrawingInfoContext(new WW.Cad.Model.Tables.DxfDimensionStyle(new WW.Cad.Model.DxfModel()), 1.0), false, 0);

            Assert.False(main.Building.HasGutters);
            Assert.Equal("N/A", ReplacementStrings.GetReplacementStrings(poInfo)["_DC"]);
        }

        [Fact]
        public void JobQuoteCloneKeepsTotalWeight()
        {
            var quote = JobQuote.CreateNewJobQuote(null);
            quote.TotalWtLbs = 4321.5;

            Assert.Equal(4321.5, ((JobQuote)quote.Clone()).TotalWtLbs);
        }

        [Fact]
        public void AverageMarkupFractionWeighsEveryPrimaryJob()
        {
            var a = new PersonnelT { LogicalId = Guid.NewGuid() };
            var b = new PersonnelT { LogicalId = Guid.NewGuid() };
            var byPersonnel = new JobAccountingCollectionByPersonnel();
            foreach (var (person, markup) in new[] { (a, 0.2), (a, 0.2), (a, 0.2), (b, 0.4) })
                byPersonnel.Add(person, new JobAccounting { MarkupFraction = markup }, SplitSalesPersonAmount.None, null);

            Assert.Equal(0.25, byPersonnel.AverageMarkupFraction(), 10);
        }

        [Fact]
        public void FreshEmailRecipientListParametersAreEqual()
        {
            Assert.True(EmailRecipientListParameters.AreValuesEqual(
                new EmailRecipientListParameters(), new EmailRecipientListParameters()));
        }

        [Fact]
        public void EditingWindColumnOfFrameCloneRaisesCloneModified()
        {
            var clone = (Frame)new Frame().Clone();
            int raised = 0;
            clone.Modified += (s, e) => raised++;

            clone.BackRightWindColumn.Height = 5;

            Assert.Equal(1, raised);
        }

        [Fact]
        public void ChangeBelowDeserializedFileNodeClearsItsId()
        {
            var root = new FileNode("root", true);
            root.Children.Add(new FileNode("a.txt", new byte[] { 1 }));
            root.Id = Guid.NewGuid();
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, root);
            stream.Position = 0;
            var copy = (FileNode)new BinaryFormatter().Deserialize(stream);
            Assert.NotEqual(Guid.Empty, copy.Id);

            copy.Children[0].Name = "b.txt";

            Assert.Equal(Guid.Empty, copy.Id);
        }

        [Fact]
        public void AccessoriesMarkupFactorLeavesNoListenerOnJob()
        {
            var job = new Job();
            job.SalesPerson = new PersonnelT();
            FieldInfo statusChanged = typeof(Job).GetField("JobStatusChanged", BindingFlags.Instance | BindingFlags.NonPublic);

            QuotePresentation.Instance.CalculateTotalAccessoriesMarkupFactor(job, null);

            Assert.Null(statusChanged.GetValue(job));
        }

        [Theory]
        [InlineData("", "")]
        [InlineData(" ; ", "")]
        [InlineData("John Doe <a@b.c>", "a@b.c")]
        public void SerialMailAddressTakesTheEmailPart(string value, string expected)
        {
            Assert.Equal(expected, new SerialMailAddress { Address = value }.Address);
        }

        [Fact]
        public void TemplateZipEntriesOfUnknownSizeAreRead()
        {
            // Written to a stream that cannot seek, the entry's size follows its data.
            var written = new NonSeekableStream();
            using (var zip = new ZipOutputStream(written))
            {
                zip.PutNextEntry(new ZipEntry("Gable/20x30.xml"));
                zip.Write(Encoding.ASCII.GetBytes("<Building/>"), 0, 11);
            }
            string zipPath = Path.Combine(Path.GetTempPath(), "jslips-" + Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(zipPath, written.ToArray());
            // FileUtil's archive path is fixed when the type loads, so it is pointed at the temp zip
            // in a domain of its own, leaving the home folder and other tests' FileUtil alone.
            var domain = AppDomain.CreateDomain("jslips", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.SetData("zip", zipPath);
                domain.DoCallBack(ReadTemplateInOwnDomain);
                Assert.Equal("<Building/>", domain.GetData("text"));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(zipPath);
            }
        }

        private static void ReadTemplateInOwnDomain()
        {
            typeof(FileUtil).GetField("TemplatesFilename").SetValue(null, AppDomain.CurrentDomain.GetData("zip"));
            AppDomain.CurrentDomain.SetData("text", new StreamReader(FileUtil.GetStream("Gable/20x30.xml")).ReadToEnd());
        }

        private class NonSeekableStream : MemoryStream
        {
            public override bool CanSeek => false;
        }

        [Fact]
        public void LeanToWithoutParentIsReportedByDisplayName()
        {
            var job = new Job();
            var service = new BuildingManagerService();
            var main = service.CreateBuilding(job, null, BuildingRelationshipType.Main);
            var leanTo = service.CreateLeanTo(job, main, Side.Front);
            leanTo.ParentBuilding = null;

            var result = service.ValidateBuildingConfiguration(job);

            var error = result.Errors.Single(e => e.ErrorCode == ValidationErrorCode.InvalidParentBuilding);
            Assert.Equal("LTFSW", error.Values[0]);
        }
    }
}
