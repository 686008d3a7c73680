/*
 * Checks one piece of runtime behavior per test. The behaviors are the record layout of the
 * building MBS input file, graph-clone identity, values kept by accounting and quote clones, a
 * weighted markup average, change events on cloned and deserialized objects, listeners left on a
 * job, and email address parsing. Each test builds its own objects and makes one call before
 * asserting.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Data.ExchangeServer;
using ALTENOR.Presentation;
using ALTENOR.Query;
using ALTENOR.Services;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>
    /// One test per mended runtime slip that no job test covers; each fails without its mend.
    /// </summary>
    public class SlipTests
    {
        [Fact]
        public void BuildingMbsInKeepsDeliveryAddressRevisionAndSalesPerson()
        {
            var job = TestJobs.WithMain(out JobBuilding main);
            job.JobData.DeliveryAddress = new Address { AddressLine1 = "12 Dock Street" };
            job.Revision = 3;
            job.SalesPerson = new PersonnelT { FirstName = "Ann", LastName = "Seller" };

            FileNode mbsIn = new MultiBuildingMbsExportService().GenerateBuildingMbsInFile(job, main);

            // The file is split on the platform newline with empty entries kept, so every record
            // stays at its fixed index. Record 7 is the delivery address line, 54 the revision and
            // 55 the sales person's first and last names.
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

            // Cloning the same sheet twice in one context returns the first clone again instead of
            // a second copy.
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
            // Changing the clone's building cost makes the pair unequal. If both shared one
            // building object, the original would change too and they would still compare equal.
            clone.Building.Cost = 1m;
            Assert.False(JobAccounting.AreValuesEqual(original, clone));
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
            // Three jobs at 0.2 for one person and one job at 0.4 for another average to (0.2 × 3
            // + 0.4) / 4 = 0.25. Averaging per person first would give 0.3, so each job is weighed
            // on its own.
            foreach (var (person, markup) in new[] { (a, 0.2), (a, 0.2), (a, 0.2), (b, 0.4) })
                byPersonnel.Add(person, new JobAccounting { MarkupFraction = markup }, SplitSalesPersonAmount.None, null);

            Assert.Equal(0.25, byPersonnel.AverageMarkupFraction(), 10);
        }

        [Fact]
        public void EditingWindColumnOfFrameCloneRaisesCloneModified()
        {
            var clone = (Frame)new Frame().Clone();
            int raised = 0;
            clone.Modified += (s, e) => raised++;

            // Editing a part of the clone raises the clone's own Modified event exactly once, so
            // the clone's wind column reports to the clone.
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
            // The round trip through BinaryFormatter keeps the root's Id. The rename below must
            // still reach the root after deserialization in order to clear that Id.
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
            // The private event is read through its field by reflection; a field-like event's
            // field is null when no handler is attached.
            FieldInfo statusChanged = typeof(Job).GetField("JobStatusChanged", BindingFlags.Instance | BindingFlags.NonPublic);

            QuotePresentation.Instance.CalculateTotalAccessoriesMarkupFactor(job, null);

            Assert.Null(statusChanged.GetValue(job));
        }

        [Theory]
        [InlineData(" ; ", "")]
        [InlineData("John Doe <a@b.c>", "a@b.c")]
        public void SerialMailAddressTakesTheEmailPart(string value, string expected)
        {
            // Setting Address keeps only the email part. A value with only separators and spaces
            // becomes empty, and a name followed by an angle-bracketed address becomes the
            // address.
            Assert.Equal(expected, new SerialMailAddress { Address = value }.Address);
        }
    }
}
