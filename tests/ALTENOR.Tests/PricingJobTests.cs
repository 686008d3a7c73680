/*
 * Unit tests that pin down how a job's prices are computed. They cover summing layered building,
 * wrap-corner, mezzanine and project-fee prices per vendor; sales-person discount, tax and
 * deposit; markup chains and reduction tiers; JobPrices arithmetic; material weights; engineering
 * and shipping prices; and the accounting, report and per-person figures read from a priced job.
 * Small static helpers build price layers and put them in a building's per-vendor dictionary. Most
 * tests start from a shared job with a main building and a front lean-to, then assert totals
 * worked out by hand. Layers are summed position by position, so index 0 of every collection adds
 * into index 0 of the result.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using Xunit;

namespace ALTENOR.Tests
{
    public class PricingJobTests
    {
        /// <summary>
        /// Builds one price layer with only frames and doors set; doors default to 0. The tests put
        /// building amounts in Frames and fee amounts in Doors, so each sum shows where its parts
        /// came from.
        /// </summary>
        private static BuildingPrices Layer(decimal frames, decimal doors = 0)
        {
            return new BuildingPrices { Frames = frames, Doors = doors };
        }

        /// <summary>
        /// Wraps the given layers in a collection in argument order; that order is the layer index
        /// the accumulation sums by.
        /// </summary>
        private static BuildingPricesCollection Layers(params BuildingPrices[] layers)
        {
            BuildingPricesCollection c = new BuildingPricesCollection();
            c.AddRange(layers);
            return c;
        }

        /// <summary>
        /// Creates vendor prices with the given layers and stores them in the building's dictionary
        /// under that vendor, replacing any earlier entry. It returns them so the caller can add
        /// mezzanines or corners, or call SynchToJobBuilding.
        /// </summary>
        private static JobBuildingVendorPrices Price(JobBuilding jobBuilding, Vendor vendor, BuildingPricesCollection layers)
        {
            JobBuildingVendorPrices p = new JobBuildingVendorPrices();
            p.BuildingPricesLayers = layers;
            jobBuilding.VendorBuildingPricesDictionary[vendor] = p;
            return p;
        }

        /// <summary>
        /// Gives each vendor a new LogicalId. The Name is what appears in the missing-pricing error
        /// message checked below.
        /// </summary>
        private static Vendor NewVendor(string name)
        {
            return new Vendor { LogicalId = Guid.NewGuid(), Name = name };
        }

        // J21
        [Fact]
        public void AccumulatedLayers_SumBuildingsWrapCornersMezzaninesAndProjectFees()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            Vendor vendor = NewVendor("A");
            JobQuote quote = new JobQuote();
            quote.ProjectFeesPricesLayers.AddRange(new[] { Layer(0, 7), Layer(0, 9) });
            job.VendorJobQuoteDictionary[vendor] = quote;
            job.JobQuote = quote;

            // Layer 0 totals 100 + 5 + 200 + 50 = 355 of frames, from main, corner, lean-to and
            // mezzanine, plus the first fee's 7 doors. Layer 1 totals 10 + 20 + 4 = 34 plus 9
            // doors. The corner has a single layer, so it adds only to layer 0.
            JobBuildingVendorPrices main = Price(job.Buildings[0], vendor, Layers(Layer(100), Layer(10)));
            main.SynchToJobBuilding(job.Buildings[0]);
            JobWrapCornerVendorPrices corner = new JobWrapCornerVendorPrices();
            corner.BuildingPricesLayers = Layers(Layer(5));
            // The corner is added after SynchToJobBuilding has run, and the expected 355 still
            // includes its 5.
            main.WrapCornerVendorPricesDictionary["FSW-LEW"] = corner;
            JobBuildingVendorPrices leanTo = Price(job.Buildings[1], vendor, Layers(Layer(200), Layer(20)));
            JobMezzanineVendorPrices mezzanine = new JobMezzanineVendorPrices();
            mezzanine.BuildingPricesLayers = Layers(Layer(50), Layer(4));
            leanTo.JobMezzanineVendorPricesCollection.Add(mezzanine);

            // Both the fee layers and the building layers have two entries here, so the result has
            // two layers as well.
            BuildingPricesCollection all = job.GetAccumulatedBuildingsPricesLayers(vendor, true, true);
            Assert.Equal(2, all.Count);
            Assert.Equal(355m, all[0].Frames);
            Assert.Equal(7m, all[0].Doors);
            Assert.Equal(34m, all[1].Frames);
            Assert.Equal(9m, all[1].Doors);

            // One building, or mezzanines only: no project fees.
            BuildingPricesCollection leanToOnly = job.GetAccumulatedBuildingsPricesLayers(vendor, true, 1, -1);
            Assert.Equal(200m, leanToOnly[0].Frames);
            Assert.Equal(0m, leanToOnly[0].Doors);
            // With false, -2 and -2 only the mezzanine's 50 remains, and neither building's frames
            // are included.
            BuildingPricesCollection mezzaninesOnly = job.GetAccumulatedBuildingsPricesLayers(vendor, false, -2, -2);
            Assert.Equal(50m, mezzaninesOnly[0].Frames);
            Assert.Equal(0m, mezzaninesOnly[0].Doors);
        }

        // J21
        [Fact]
        public void AccumulatedVendorLayers_OneSumPerVendorAndThrowWhenABuildingLacksTheVendor()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            Vendor a = NewVendor("A");
            Vendor b = NewVendor("B");
            job.VendorJobQuoteDictionary[a] = new JobQuote();
            job.VendorJobQuoteDictionary[b] = new JobQuote();
            // Vendor A sums to 100 + 200 = 300 in layer 0. Vendor B sums to 11 + 22 = 33 in layer
            // 1. The result holds one collection per vendor key.
            Price(job.Buildings[0], a, Layers(Layer(100), Layer(10))).SynchToJobBuilding(job.Buildings[0]);
            Price(job.Buildings[1], a, Layers(Layer(200), Layer(20)));
            Price(job.Buildings[0], b, Layers(Layer(110), Layer(11)));
            Price(job.Buildings[1], b, Layers(Layer(220), Layer(22)));

            Dictionary<Vendor, BuildingPricesCollection> byVendor = job.GetAccumulatedVendorBuildingPricesLayers(true, true);
            Assert.Equal(300m, byVendor[a][0].Frames);
            Assert.Equal(33m, byVendor[b][1].Frames);

            // Vendor C has a quote on the job but prices only the main building. Asking for every
            // vendor's sums then throws a plain Exception that names C.
            Vendor c = NewVendor("C");
            job.VendorJobQuoteDictionary[c] = new JobQuote();
            Price(job.Buildings[0], c, Layers(Layer(1), Layer(1)));
            Exception e = Assert.Throws<Exception>(() => job.GetAccumulatedVendorBuildingPricesLayers(true, true));
            Assert.Equal("No pricing found for vendor C.", e.Message);
        }

        // J21: without a vendor the buildings' own layers and the job's quote are summed, and a
        // quote whose fee layers do not match the building layers is refused.
        [Fact]
        public void AccumulatedLayers_WithoutVendorUseTheBuildingsOwnLayers()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            job.Buildings[0].BuildingPricesLayers = Layers(Layer(100), Layer(10));
            job.Buildings[1].BuildingPricesLayers = Layers(Layer(200), Layer(20));
            job.JobQuote = new JobQuote();
            job.JobQuote.ProjectFeesPricesLayers.AddRange(new[] { Layer(0, 7), Layer(0, 9) });

            // With a null vendor, layer 0 is 100 + 200 = 300 from the buildings' own layers, and
            // layer 1 gets the second fee layer's 9 doors.
            BuildingPricesCollection all = job.GetAccumulatedBuildingsPricesLayers(null, true, true);
            Assert.Equal(300m, all[0].Frames);
            Assert.Equal(9m, all[1].Doors);

            // This leaves one fee layer against two building layers, and that count mismatch makes
            // the same call throw ApplicationException.
            job.JobQuote.ProjectFeesPricesLayers.RemoveAt(1);
            Assert.Throws<ApplicationException>(() => job.GetAccumulatedBuildingsPricesLayers(null, true, true));
        }

        // J22
        [Theory]
        [InlineData(2000, 5000, 2000, 16000)]   // discount capped; a quarter of 64000 beats the minimum
        [InlineData(5000, 20000, 3300, 20000)]  // 5% of 66000; a quarter of 62700 is below the minimum
        public void SalesPersonPrices_UpdateTotal_CapsDiscountTaxesBaseAndKeepsMinimumDeposit(
            int discountMaximum, int depositMinimum, int discount, int deposit)
        {
            // Layer 0 carries the 55000 base. Layer 1 carries the discount cap and a markup object
            // of its own.
            JobQuote quote = new JobQuote();
            quote.JobPricesLayers.Add(new JobPrices { BuildingsTotal = 55000, Total = 55000 });
            quote.JobPricesLayers.Add(new JobPrices { JobMarkup = new JobMarkup(), DiscountMaximum = discountMaximum });
            // The totals in the assertions come from these lists. Buildings give 50000 + 10000 and
            // mezzanines 5000 + 1000, for 66000 in all. The 11000 markup is the second layers'
            // 10000 + 1000.
            List<BuildingPrices> buildings = new List<BuildingPrices> { Layer(50000), Layer(10000) };
            List<BuildingPrices> mezzanines = new List<BuildingPrices> { Layer(5000), Layer(1000) };
            JobSalesPersonPrices prices = new JobSalesPersonPrices(NewVendor("A"), quote, buildings, mezzanines);

            // The discount asked for is 5% of 66000 = 3300, limited to DiscountMaximum, so 2000 in
            // the first row. The deposit is a quarter of the total after discount and before tax,
            // but never less than DepositMinimum.
            prices.UpdateTotal(new JobMarkup
            {
                DiscountFraction = 0.05, TaxFraction = 0.08, DepositFraction = 0.25, DepositMinimum = depositMinimum
            });

            Assert.Equal(11000m, prices.JobMarkup.Total);
            Assert.Equal(66000m, prices.JobTotalCost.Total);
            Assert.Equal(66000m, prices.BuildingsAndMezzaninesTotalCost.Total);
            Assert.Equal(discount, prices.JobMarkup.Discount);
            Assert.Equal(discount, prices.JobTotalCost.Discount);
            // 8% of the 55000 base materials, not of the marked-up 66000.
            Assert.Equal(4400m, prices.JobMarkup.Tax);
            Assert.Equal(deposit, prices.JobTotalCost.Deposit);
        }

        // J23
        [Fact]
        public void JobMarkupLayers_RunFromTheCompanyTreeToThePersonThenFromTheQuote()
        {
            // Each markup is its own instance, so the sequence check below confirms both which
            // objects are chosen and their order.
            JobMarkup rootIncoming = new JobMarkup(), branchOutgoing = new JobMarkup();
            JobMarkup personOutgoing = new JobMarkup(), personIncoming = new JobMarkup();
            CompanyT root = new CompanyT { IsRootCompany = true, IncomingJobMarkup = rootIncoming };
            CompanyT dealer = new CompanyT { Parent = root, IncomingJobMarkup = new JobMarkup() };
            CompanyT branch = new CompanyT
            {
                Parent = dealer, OutgoingJobMarkup = branchOutgoing,
                PersonnelOutgoingJobMarkup = personOutgoing, PersonnelIncomingJobMarkup = personIncoming
            };
            Job job = new Job { SalesPerson = new PersonnelT { Employer = branch } };

            // The dealer has no outgoing markup of its own, so it passes on the root's incoming one.
            Assert.Equal(new[] { rootIncoming, branchOutgoing, personOutgoing, personIncoming }, job.GetJobMarkupLayers());

            JobQuote quote = new JobQuote();
            quote.JobPricesLayers.Add(new JobPrices { JobMarkup = branchOutgoing });
            quote.JobPricesLayers.Add(new JobPrices());
            job.JobQuote = quote;
            // Once the job has a quote and Revision is 1, the layers come from the quote's
            // JobPricesLayers and not from the company tree. Only the first layer's markup object
            // is returned.
            job.Revision = 1;
            Assert.Equal(new[] { branchOutgoing }, job.GetJobMarkupLayers());
        }

        // J23
        [Theory]
        [InlineData(50000, 1.0)]
        [InlineData(250000, 0.65)]
        [InlineData(400000, 0.4625)]
        [InlineData(0, 1.0)]
        public void BuildingMarkup_AdjustmentFactorBlendsTheReductionTiers(int materialsTotal, double factor)
        {
            // The three tiers start at 100000, 200000 and 300000. Each amount within a tier is
            // scaled by that tier's factor, and the result is the weighted average over the whole
            // total.
            BuildingMarkup markup = new BuildingMarkup
            {
                MarkupReductions = new MarkupReductions
                {
                    Min1 = 100000, Factor1 = 0.5, Min2 = 200000, Factor2 = 0.25, Min3 = 300000, Factor3 = 0.1
                }
            };
            // Totals of 250000 give (100000 × 1 + 100000 × 0.5 + 50000 × 0.25) / 250000 = 0.65.
            // Totals of 400000 add 100000 × 0.1 above the third tier, giving 185000 / 400000 =
            // 0.4625. Totals of 0 or below the first tier give 1.0, and so does a markup with no
            // reductions set.
            Assert.Equal(factor, markup.GetMarkupAdjustmentFactor(materialsTotal), 10);
            Assert.Equal(1.0, new BuildingMarkup().GetMarkupAdjustmentFactor(materialsTotal));
        }

        // J23
        [Fact]
        public void LineItem_TotalMarkupFactor_DealerTakesOutgoingChainCustomerAlsoPersonnel()
        {
            Company rootCompany = new Company { Id = Guid.NewGuid() };
            Company dealerCompany = new Company { Id = Guid.NewGuid() };
            Company branchCompany = new Company { Id = Guid.NewGuid() };
            LineItemMarkup root = new LineItemMarkup { Dealer = rootCompany, OutgoingMarkupFraction = 0.5 };
            LineItemMarkup dealer = new LineItemMarkup { Dealer = dealerCompany, OutgoingMarkupFraction = 0.2, Parent = root };
            // The branch markup is not kept in a variable. The item holds only root, so the
            // expected factors depend on setting Parent here linking the branch into the chain
            // below root.
            new LineItemMarkup
            {
                Dealer = branchCompany, OutgoingMarkupFraction = 0.1, Parent = dealer,
                PersonnelIncomingMarkupFraction = 0.1, PersonnelOutgoingMarkupFraction = 0.05
            };
            LineItem item = new LineItem { Markup = root };

            // With the branch as the second argument the factor is the dealer's and branch's
            // outgoing fractions multiplied, 1.2 × 1.1 = 1.32. The root's 0.5 is not part of it.
            Assert.Equal(1.32, item.GetTotalMarkupFactor(null, branchCompany), 10);
            // With the branch as the first argument, its personnel incoming and outgoing
            // fractions, 1.1 and 1.05, multiply onto the same 1.32.
            Assert.Equal(1.1 * 1.05 * 1.32, item.GetTotalMarkupFactor(branchCompany, null), 10);
            Assert.Equal(1.0, item.GetTotalMarkupFactor(rootCompany, null), 10);
            // A company outside the markup chain throws ArgumentException. A line item with no
            // Markup gives 1.0.
            Assert.Throws<ArgumentException>(() => item.GetTotalMarkupFactor(null, new Company { Id = Guid.NewGuid() }));
            Assert.Equal(1.0, new LineItem().GetTotalMarkupFactor(branchCompany, null));
        }

        // J24
        [Fact]
        public void JobPrices_SumDifferenceAndTotals()
        {
            JobPrices a = new JobPrices
            {
                BuildingsTotal = 1000, Accessories = 200, LineItems = 50, ExtraItems = 25,
                Discount = 100, FeesDiscount = 20, Tax = 80, BuildingShipping = 300, InsulationShipping = 30
            };
            // Total is 1000 + 200 + 50 + 25 = 1275. Discounts, tax and shipping stay out of it and
            // appear only in TotalWithDiscountAndShippingAndTax, which works out to 1565.
            a.RecalculateTotal();
            Assert.Equal(1275m, a.Total);
            Assert.Equal(1275m - 120m + 330m + 80m, a.TotalWithDiscountAndShippingAndTax);

            JobPrices b = new JobPrices { BuildingsTotal = 400, Total = 400, Discount = 40, Deposit = 90 };
            // Both operators work field by field. The Deposit of -90 shows that subtraction keeps
            // negative results, and the Accessories of 200 shows that fields unset on b count as
            // 0.
            JobPrices sum = a + b;
            Assert.Equal(1400m, sum.BuildingsTotal);
            Assert.Equal(1675m, sum.Total);
            Assert.Equal(140m, sum.Discount);
            Assert.Equal(90m, sum.Deposit);
            JobPrices difference = a - b;
            Assert.Equal(600m, difference.BuildingsTotal);
            Assert.Equal(875m, difference.Total);
            Assert.Equal(-90m, difference.Deposit);
            Assert.Equal(200m, difference.Accessories);
            // b is both the target and an operand here. The result still equals a + b computed
            // before, so reading b is not disturbed by writing it.
            b.AssignSumOf(b, a);
            Assert.True(JobPrices.AreValuesEqual(sum, b));
        }

        // J24
        [Fact]
        public void BuildingOptionPrices_SumForJobLeavesOutTheLastLayersOfEachBuilding()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            job.Buildings[0].BuildingPricesLayers = Layers(
                new BuildingPrices { BuildingOptionPrices = new BuildingOptionPrices { RoofLiner = 100, CoverTrim = 7 } },
                new BuildingPrices(),
                new BuildingPrices { BuildingOptionPrices = new BuildingOptionPrices { RoofLiner = 1000 } });
            job.Buildings[1].BuildingPricesLayers = Layers(
                new BuildingPrices { BuildingOptionPrices = new BuildingOptionPrices { RoofLiner = 30 } },
                new BuildingPrices { BuildingOptionPrices = new BuildingOptionPrices { RoofLiner = 3 } },
                new BuildingPrices { BuildingOptionPrices = new BuildingOptionPrices { RoofLiner = 3000 } });

            // Passing 1 leaves out each building's last layer. RoofLiner is 100 + 0 + 30 + 3 =
            // 133, and the 1000 and 3000 layers are skipped.
            BuildingOptionPrices total = BuildingOptionPrices.SumForJob(job, 1);
            Assert.Equal(133m, total.RoofLiner);
            Assert.Equal(7m, total.CoverTrim);
            // Passing 0 keeps every layer: 100 + 1000 + 30 + 3 + 3000 = 4133.
            Assert.Equal(4133m, BuildingOptionPrices.SumForJob(job, 0).RoofLiner);
        }

        // J24
        [Fact]
        public void BuildingMaterials_TotalWeightOfABuildingWithItsMezzanines()
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            Vendor vendor = NewVendor("A");
            BuildingMaterials building = new BuildingMaterials
            {
                RigidFramesAndEndWallFramesWeight = 12000, ConnectionPlatesWeight = 800, AnglesWeight = 450, FastenersWeight = 50
            };
            // UpdateTotalWeight must run before TotalWeight is read. Here it gives 12000 + 800 +
            // 450 + 50 = 13300.
            building.UpdateTotalWeight();
            Assert.Equal(13300, building.TotalWeight);
            BuildingMaterials mezzanine = new BuildingMaterials { TrimWeight = 700 };
            mezzanine.UpdateTotalWeight();
            JobMezzanineVendorPrices mezzaninePrices = new JobMezzanineVendorPrices { BuildingMaterials = mezzanine };
            // Vendor A's entry has no price layers and serves only to hold the mezzanine whose
            // materials are added to the building's.
            JobBuildingVendorPrices vendorPrices = Price(job.Buildings[0], vendor, Layers());
            vendorPrices.JobMezzanineVendorPricesCollection.Add(mezzaninePrices);
            job.Buildings[0].BuildingMaterials = building;

            BuildingMaterials total = job.Buildings[0].GetBuildingMaterialsTotal(vendor);
            Assert.Equal(14000, total.TotalWeight);
            Assert.Equal(700, total.TrimWeight);
            // 13250 is 12000 + 800 + 450. The 50 of fasteners and the mezzanine's 700 of trim are
            // not in it.
            Assert.Equal(13250, total.ApproximatePrimaryWeight);
            // Vendor B has no entry on the building, so only the building's own 13300 is counted.
            Assert.Equal(13300, job.Buildings[0].GetBuildingMaterialsTotal(NewVendor("B")).TotalWeight);
        }

        // J25
        [Theory]
        [InlineData(12.192, 18.288, false, false, false, 1150)]   // 2400 sq ft: 750 x 1.5 = 1125
        [InlineData(12.192, 18.288, true, false, false, 1900)]    // (750 + 500) x 1.5 = 1875
        [InlineData(12.192, 18.288, false, true, false, 1350)]    // 750 x 1.75 = 1312.5
        [InlineData(50.0, 60.0, false, false, true, 4550)]        // 3000 m2 above the table: 2000 x 3000 / 2322.483 = 2583.4, x 1.75 once for two mezzanines = 4521.0
        public void EngineeringPrice_StepsByFloorAreaMarkedUpForCraneAndMezzanines(
            double width, double length, bool withCalculations, bool crane, bool mezzanine, int price)
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            main.Building.Width = width;
            main.Building.Length = length;
            main.Building.HasCrane = crane;
            if (mezzanine)
            {
                main.Building.Mezzanines.Add(new Mezzanine());
                main.Building.Mezzanines.Add(new Mezzanine());
            }

            // Every expected price is the traced amount rounded up to the next multiple of 50:
            // 1125 → 1150, 1875 → 1900, 1312.5 → 1350, and 4521.0 → 4550.
            Assert.Equal(price, job.GetEngineeringPrice(withCalculations));
        }
            /// <summary>
        /// Two buildings priced by vendor A in two layers (base, then markup): 10000 and 1500 of
        /// frames. The markup layer has a 300 discount and 800 freight.
        /// </summary>
        private static Job PricedJob(out Vendor vendor)
        {
            Job job = TestJobs.WithFrontLeanTo(out _, out _);
            vendor = NewVendor("A");
            JobQuote quote = new JobQuote();
            quote.JobPricesLayers.Add(new JobPrices { BuildingsTotal = 10000, Total = 10000 });
            quote.JobPricesLayers.Add(new JobPrices { BuildingsTotal = 1500, Total = 1500, Discount = 300, BuildingShipping = 800 });
            job.VendorJobQuoteDictionary[vendor] = quote;
            job.JobQuote = quote;
            // Both buildings are synched to vendor A's layers. Layer 0 sums to 10000 and layer 1
            // to 1500, matching the quote's two JobPrices layers.
            Price(job.Buildings[0], vendor, Layers(Layer(6000), Layer(1000))).SynchToJobBuilding(job.Buildings[0]);
            Price(job.Buildings[1], vendor, Layers(Layer(4000), Layer(500))).SynchToJobBuilding(job.Buildings[1]);
            // The sales person gets an employer because the accounting and report tests below read
            // the job through it.
            job.SalesPerson = new PersonnelT { Employer = new CompanyT() };
            return job;
        }

        // J26
        [Fact]
        public void JobAccounting_ChangeSoldJob_TakesTotalAndMarkupFromTheLastLayer()
        {
            Vendor vendor;
            Job job = PricedJob(out vendor);
            JobAccounting accounting = new JobAccounting();
            // A cost entered before the job is first sold. A new record has no TotalAmount, so
            // this cost is cleared.
            accounting.Door.Cost = 900;

            accounting.ChangeSoldJob(job);

            // 11500 - 300 discount + 800 freight; markup (1500 - 300) over the 10000 base.
            Assert.Equal(12000m, accounting.TotalAmount);
            Assert.Equal(1200m, accounting.MarkupAmount);
            // 1200 / 10000 = 0.12, the markup over the first layer's base.
            Assert.Equal(0.12, accounting.MarkupFraction, 10);
            Assert.Equal(0m, accounting.Door.Cost);
            // On first pricing the record also takes the job's vendor id.
            Assert.Equal(vendor.LogicalId, accounting.AccountingVendorLogicalId);
        }

        // J26: a quote of one layer has no markup layer before it; the fraction is 0.
        [Fact]
        public void JobAccounting_ChangeSoldJob_OneLayerGivesNoMarkupFraction()
        {
            Job job = TestJobs.WithMain(out JobBuilding main);
            Vendor vendor = NewVendor("A");
            JobQuote quote = new JobQuote();
            quote.JobPricesLayers.Add(new JobPrices { BuildingsTotal = 5000, Total = 5000 });
            job.VendorJobQuoteDictionary[vendor] = quote;
            job.JobQuote = quote;
            Price(main, vendor, Layers(Layer(5000))).SynchToJobBuilding(main);
            job.SalesPerson = new PersonnelT { Employer = new CompanyT() };
            JobAccounting accounting = new JobAccounting();

            accounting.ChangeSoldJob(job);

            // The single layer's 5000 is the whole total, with no discount or freight added.
            Assert.Equal(5000m, accounting.TotalAmount);
            Assert.Equal(0, accounting.MarkupFraction);
        }

        // J26: a record that already has a total keeps its entered costs.
        [Fact]
        public void JobAccounting_ChangeSoldJob_RepricingKeepsEnteredCosts()
        {
            Vendor vendor;
            Job job = PricedJob(out vendor);
            JobAccounting accounting = new JobAccounting { TotalAmount = 1 };
            accounting.Door.Cost = 900;

            accounting.ChangeSoldJob(job);

            Assert.Equal(12000m, accounting.TotalAmount);
            Assert.Equal(900m, accounting.Door.Cost);
            // On repricing the vendor id is not set and stays null.
            Assert.Null(accounting.AccountingVendorLogicalId);
        }

        // J26
        [Fact]
        public void JobAccounting_ChangeSoldJob_FastrackTakesTheFastrackQuote()
        {
            JobFastrackQuote fastrack = new JobFastrackQuote
            {
                Building = 9000, Gutter = 500, Tax = 700, InsulationRoof = 1200, InsulationWall = 800,
                BuildingShipping = 1000, InsulationShipping = 300
            };
            Job job = new Job { JobType = JobType.Fastrack, JobQuote = new JobQuote { JobFastrackQuote = fastrack } };
            JobAccounting accounting = new JobAccounting();

            accounting.ChangeSoldJob(job);

            // 9000 + 500 + 700 + 1200 + 800 + 1000 + 300 = 13500. Fabricated cost is building plus
            // gutter, 9500, and insulation SOA is roof plus wall, 2000.
            Assert.Equal(13500m, accounting.TotalAmount);
            Assert.Equal(9500m, accounting.Fabricated.Cost);
            Assert.Equal(1000m, accounting.Fabricated.Shipping);
            Assert.Equal(700m, accounting.Fabricated.Tax);
            Assert.Equal(2000m, accounting.Insulation.SOA);
            Assert.Equal(300m, accounting.Insulation.Shipping);
        }

        // J26
        [Fact]
        public void JobAccounting_SplitPercent_SharesPriceAndProfitOnACopy()
        {
            Vendor vendor;
            JobAccounting accounting = new JobAccounting();
            accounting.ChangeSoldJob(PricedJob(out vendor));
            accounting.Other.Cost = 8000;
            accounting.Other.SOA = 3000;

            // The share's TotalShare of 3200 is 40% of the 8000 that the source still reports.
            // TotalAmount stays the whole 12000 on the copy.
            JobAccounting share = accounting.SplitPercent(40, true);

            Assert.Equal(3200m, share.TotalShare);
            Assert.Equal(2000m, share.TotalProfitShare);
            Assert.True(share.IsSplitSideOfJob);
            Assert.Equal(12000m, share.TotalAmount);
            Assert.Equal(8000m, accounting.TotalShare);
            // The share gets its own copy of the sold job, and that copy keeps the current vendor.
            Assert.NotSame(accounting.SoldJob, share.SoldJob);
            Assert.Equal(vendor, share.SoldJob.CurrentVendor);
        }

        // J26
        [Fact]
        public void QuoteReport_RowFromAPricedJob()
        {
            Vendor vendor;
            Job job = PricedJob(out vendor);
            job.JobNumber = "Q-17";
            job.ModifiedByPerson = new Person { FirstName = "Ann", LastName = "Lee" };
            job.Customer = new Customer { FirstName = "Bob", LastName = "Ray" };
            job.SitePerson.Address.City = "Austin";
            job.SitePerson.Address.State = "TX";
            job.SitePerson.Address.ZipCode = "78701";
            job.Buildings[0].BuildingMaterials = new BuildingMaterials { TotalWeight = 1000 };
            job.Buildings[1].BuildingMaterials = new BuildingMaterials { TotalWeight = 500 };

            QuoteReport report = new QuoteReport(job, true);

            Assert.Equal(12000m, report.POAmount);
            Assert.Equal("Ann Lee", report.AuthorName);
            Assert.Equal("Bob Ray", report.CustomerName);
            Assert.Equal("Austin, TX", report.Location);
            Assert.Equal("78701", report.ZipCode);
            Assert.Equal(3300, report.TotalWtLbs, 6);
            double area = job.Buildings[0].Building.FloorArea + job.Buildings[1].Building.FloorArea;
            Assert.Equal(area * 10.76391041670972, report.SqFt, 6);
            Assert.StartsWith("FT Gable", report.BuildingDescription);
            Assert.EndsWith(" + 1 building", report.BuildingDescription);
        }

        // J26: Split0 carries its share in an attribute, the other splits in their value.
        [Theory]
        [InlineData(SplitSalesPersonAmount.Split75, 2500, 500)]
        [InlineData(SplitSalesPersonAmount.Split0, 1000, 2000)]
        public void JobAccountingByPersonnel_SplitJobsShareValueButCountOnce(
            SplitSalesPersonAmount split, int annValue, int bobValue)
        {
            PersonnelT ann = new PersonnelT { LogicalId = Guid.NewGuid() };
            PersonnelT bob = new PersonnelT { LogicalId = Guid.NewGuid() };
            // The lost job is marked NotSold. Its 5000 is left out of every value and count, and
            // its default markup is left out of Ann's average.
            JobAccounting solo = new JobAccounting { MarkupFraction = 0.2 };
            solo.Other.Cost = 1000;
            JobAccounting shared = new JobAccounting { MarkupFraction = 0.4 };
            shared.Other.Cost = 2000;
            JobAccounting lost = new JobAccounting { SoldType = SoldType.NotSold };
            lost.Other.Cost = 5000;

            ALTENOR.Query.JobAccountingCollectionByPersonnel byPerson = new ALTENOR.Query.JobAccountingCollectionByPersonnel();
            byPerson.Add(ann, solo, SplitSalesPersonAmount.None, null);
            // Ann is passed as a new PersonnelT with the same LogicalId, and the entries still
            // group under her.
            byPerson.Add(new PersonnelT { LogicalId = ann.LogicalId }, shared, split, bob);
            byPerson.Add(ann, lost, SplitSalesPersonAmount.None, null);

            Assert.Equal(2, byPerson.Count);
            // With Split75 Ann gets 1000 + 0.75 × 2000 = 2500 and Bob the remaining 500. With
            // Split0 Ann keeps only her solo 1000 and Bob gets 2000.
            Assert.Equal(annValue, byPerson.SalesPersonTotalValue(ann));
            Assert.Equal(bobValue, byPerson.SalesPersonTotalValue(bob));
            // The shared job counts once in the total value, 1000 + 2000, and once in the number
            // sold.
            Assert.Equal(3000m, byPerson.TotalValue());
            Assert.Equal(2, byPerson.TotalNumberSold());
            Assert.Single(byPerson[bob]);
            Assert.Equal(0, byPerson.SalesPersonPrimaryTotalNumberSold(bob));
            // Ann's primary average is (0.2 + 0.4) / 2 = 0.3. Bob, as the split partner, has no
            // primary sales, and his average comes from the shared job alone.
            Assert.Equal(0.3, byPerson.SalesPersonPrimaryAverageMarkupFraction(ann), 10);
            Assert.Equal(0.4, byPerson.SalesPersonAverageMarkupFraction(bob), 10);
        }

        // J27
        [Theory]
        [InlineData(30f, 35f, 20000, null, 3469.28)]    // road 1.3 x 555.97 km at 2.40, two trucks
        [InlineData(30f, 31f, 10000, null, 750)]        // 1.3 x 111.19 km at 2.40 = 346.95, raised to the minimum
        [InlineData(30f, 31f, 10000, 6.0, 867.32)]      // the location's own rate
        [InlineData(30f, 35f, 0, null, 0)]              // nothing to ship, no truck
        public void BuildingShipper_PricesTrucksOverTheRoadDistance(
            float shipperLatitude, float siteLatitude, double weightKg, double? pricePerKm, double price)
        {
            ZipCode shipperZip = new ZipCode { Latitude = shipperLatitude, Longitude = -97f };
            ZipCode siteZip = new ZipCode { Latitude = siteLatitude, Longitude = -97f };
            BuildingShipper shipper = new BuildingShipper { PricePerKm = 2.40m, MinimumPrice = 750m };
            BuildingShipperLocation location = new BuildingShipperLocation { PricePerKmOverride = (decimal?)pricePerKm };

            // The shipper's price takes metres, so the road distance in km is scaled by 1000.
            double distanceMetres = siteZip.GetRoadDistanceInKm(shipperZip) * 1000;

            // The result is rounded to cents because the distance comes from float coordinates.
            Assert.Equal((decimal)price, Math.Round(shipper.GetShippingPrice(weightKg, distanceMetres, location), 2));
        }

        // J27
        [Fact]
        public void BuildingShipper_TrucksAndPrimaryFreight()
        {
            BuildingShipper shipper = new BuildingShipper
            {
                SplitFreightLocation = true, PrimaryFreightMinFrameWeight = 5000,
                PrimaryFreightPricePerKm = 1.5m, PrimaryFreightPricePerKmWestCoast = 3m, PrimaryFreightMinimumPrice = 400m
            };
            // 17272 fits on one truck and one more unit needs a second.
            Assert.Equal(1, shipper.GetNumberOfTrucks(17272));
            Assert.Equal(2, shipper.GetNumberOfTrucks(17273));
            // ApplySplitFreight is true at exactly the minimum frame weight of 5000 and false
            // below it.
            Assert.True(shipper.ApplySplitFreight(5000));
            Assert.False(shipper.ApplySplitFreight(4999));
            BuildingShipperLocation location = new BuildingShipperLocation();
            // 20000 kg needs two trucks. At 400 km each truck costs 1.5 × 400 = 600, or 3 × 400 =
            // 1200 at the west-coast rate.
            Assert.Equal(2 * 600m, shipper.GetShippingPrimaryPrice(false, 20000, 400000, location));
            Assert.Equal(2 * 1200m, shipper.GetShippingPrimaryPrice(true, 20000, 400000, location));
            // One truck for 100 km costs 150, which is raised to the 400 minimum.
            Assert.Equal(400m, shipper.GetShippingPrimaryPrice(false, 100, 100000, location));
        }

        // J27
        [Theory]
        [InlineData(3000, 180000, 760)]    // 3000 kg x 0.10 + 400 + 30 km over the range x 2
        [InlineData(10000, 180000, 1560)]  // up to and including the second weight: flat 1500
        [InlineData(12000, 100000, 2500)]  // heavier: flat 2500, within the range
        public void WestCoastPricing_WeightBandsPlusDistanceBeyondTheBaseRange(double weightKg, double distanceMetres, int price)
        {
            BuildingShipPricingWestCoast pricing = new BuildingShipPricingWestCoast
            {
                BaseRangeInKm = 150, ExtraCostPerKm = 2m, MaxWeight1 = 5000, BaseCost1 = 400m, ExtraCostPerKg1 = 0.10m,
                MaxWeight2 = 10000, BaseCost2 = 1500m, BaseCost3 = 2500m
            };
            // 3000 kg falls in the first band: 3000 × 0.10 + 400 = 700, plus (180 - 150) × 2 = 60.
            // A null location is accepted.
            Assert.Equal(price, pricing.GetShippingPrice(weightKg, distanceMetres, null));
            // West-coast pricing gives 0 for primary freight in every row.
            Assert.Equal(0m, pricing.GetShippingPrimaryPrice(true, weightKg, distanceMetres, null));
        }

        // J27
        [Theory]
        [InlineData(25000, 75)]
        [InlineData(100000, 200)]
        public void InsulationShipper_RatePerKmWithAMinimum(double distanceMetres, int price)
        {
            InsulationShipper shipper = new InsulationShipper { PricePerKm = 2m };
#pragma warning disable 618
            shipper.MinimumPrice = 75m;
#pragma warning restore 618
            // 25 km × 2 = 50 is raised to the 75 minimum. 100 km × 2 = 200 is above it.
            Assert.Equal(price, shipper.GetSingleTruckShippingPrice(distanceMetres));
        }

        // J27
        [Fact]
        public void ZipCode_RoadDistanceIsOnePointThreeTimesTheStraightLine()
        {
            ZipCode a = new ZipCode { Latitude = 30f, Longitude = -97f };
            ZipCode b = new ZipCode { Latitude = 31f, Longitude = -97f };
            // One degree of latitude along the same longitude is about 111.19 km.
            Assert.Equal(111.19, ZipCode.GetDistanceInKm(a, b), 2);
            Assert.Equal(1.3 * a.GetDistanceInKm(b), ZipCode.GetRoadDistanceInKm(a, b), 9);
            ZipCode c = new ZipCode { Latitude = 27.1f, Longitude = -82.5f };
            // A code's distance to itself is exactly 0.
            Assert.Equal(0.0, c.GetDistanceInKm(c));
        }
    }
}
