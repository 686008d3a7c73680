/*
 * Holds the accounting record of a sold job: fixed cost buckets and thirteen labelled optional
 * buckets, each with Cost, Shipping, SOA and Tax, plus fees, totals, markup and delivery data.
 * Almost every setter goes through AssertWritable, so after SetIsReadOnly(true, ...) those setters
 * throw NotSupportedException. ChangeSoldJob attaches a Job and fills the total and markup from
 * its quote. It takes them straight from the fastrack quote, or hands off to
 * GetJobQuoteMarkupAndTotal, which walks the layered prices. Read-only properties such as
 * CustomerPrice, TotalProfit and NetTotal are computed from the buckets on every read. Clone,
 * GraphClone and CreateNewRevision all pass through one CopyFrom that copies values into the new
 * object's own buckets.
 */
using ALTENOR.Data.Business;
using System;
using System.Linq;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Id, VersionId, SoldRevision and CurrentDeliveryDate are not compared by AreValuesEqual, so
    /// two records that differ only in those count as equal.
    /// </summary>
    [Serializable]
    public class JobAccounting : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
    {
        /// <summary>
        /// Set through VersionId and carried over by CopyFrom, but ignored by AreValuesEqual.
        /// </summary>
        private Guid versionId;
        /// <summary>
        /// Stays null until a caller sets it or GetJobQuoteMarkupAndTotal writes the vendor's
        /// LogicalId during its cost reset.
        /// </summary>
        private Guid? accountingVendorLogicalId;
        private string vendorDetails;
        /// <summary>
        /// When true, AssertWritable makes the guarded setters throw. It changes only through
        /// SetIsReadOnly and is copied by CopyFrom, so a clone of a read-only record is read-only
        /// too.
        /// </summary>
        private bool isReadOnly;
        private DateTime? currentDeliveryDate;
        /// <summary>
        /// The bucket fields are allocated once by the constructor, and CopyFrom writes into them
        /// member by member, so a copy never shares a bucket object with its source. The derived
        /// totals dereference them without null checks, so assigning null through a property makes
        /// those reads throw NullReferenceException.
        /// </summary>
        private JobAccountingCosts building;
        private JobAccountingCosts door;
        private JobAccountingCosts insulation;
        private JobAccountingCosts designEngineering;
        private JobAccountingCosts other;
        private JobAccountingCosts incomingCosts;
        private JobAccountingCosts fabricated;
        private JobAccountingCosts freightToCustomer;
        private JobAccountingCosts secondary;
        private JobAccountingCosts fasteners;
        /// <summary>
        /// The optional buckets also carry a Label. A to M all feed CustomerPrice, TotalMatPrice
        /// and NetTotal in the same way, and AreValuesEqual compares the labels as well.
        /// </summary>
        private JobAccountingCostsWithLabel optionalA;
        private JobAccountingCostsWithLabel optionalB;
        private JobAccountingCostsWithLabel optionalC;
        private JobAccountingCostsWithLabel optionalD;
        private JobAccountingCostsWithLabel optionalE;
        private JobAccountingCostsWithLabel optionalF;
        private JobAccountingCostsWithLabel optionalG;
        private JobAccountingCostsWithLabel optionalH;
        private JobAccountingCostsWithLabel optionalI;
        private JobAccountingCostsWithLabel optionalJ;
        private JobAccountingCostsWithLabel optionalK;
        private JobAccountingCostsWithLabel optionalL;
        private JobAccountingCostsWithLabel optionalM;

        #region Properties
        /// <summary>
        /// A new record starts at Guid.Empty. Like the other guarded setters, this one throws once
        /// the record is read-only.
        /// </summary>
        public Guid Id
        {
            get { return id; }
            set {
                AssertWritable();
                id = value; }
        }

        public Guid VersionId
        {
            get { return versionId; }
            set
            {
                AssertWritable();
                versionId = value;
            }
        }
        
        /// <summary>
        /// Only SoldType.Sold makes IncludeInJobReport true. New records start as Sold through the
        /// field initializer.
        /// </summary>
        public SoldType SoldType
        {
            get { return soldType; }
            set {
                AssertWritable();
                soldType = value; }
        }

        /// <summary>
        /// Assigning here only stores the job. ChangeSoldJob is the path that also recomputes the
        /// total and markup from the job's quote.
        /// </summary>
        public Job SoldJob
        {
            get { return soldJob; }
            set {
                AssertWritable();
                soldJob = value; }
        }

        /// <summary>
        /// Time portion is allways StartOfDay.
        /// </summary>
        public DateTime CloseDate
        {
            get { return closeDate; }
            set
            {
                AssertWritable();
                // Dropping the time stores a value of 14:30 as 00:00 on the same day, so two close
                // dates on one day compare equal in AreValuesEqual.
                closeDate = value.Date; // IMPORTANT.
            }
        }

        /// <summary>
        /// Time portion is allways StartOfDay.
        /// </summary>
        public DateTime? FinalSaleDate
        {
            get { return finalSaleDate; }
            set
            {
                AssertWritable();
                // A null clears the date, and LeadTimeInDays then returns -1.
                if (value.HasValue)
                    finalSaleDate = value.Value.Date;
                else
                    finalSaleDate = null;
            }
        }

        public decimal OverageAmount
        {
            get { return overageAmount; }
            set {
                AssertWritable();
                overageAmount = value; }
        }

        public bool Reconciled
        {
            get { return reconciled; }
            set {
                AssertWritable();
                reconciled = value; }
        }

        /// <summary>
        /// Copied by CopyFrom but not compared in AreValuesEqual.
        /// </summary>
        public int SoldRevision
        {
            get { return soldRevision; }
            set
            {
                AssertWritable();
                soldRevision = value;
            }
        }

        /// <summary>
        /// Stored as a double while the amounts are decimal. GetJobQuoteMarkupAndTotal casts the
        /// decimal ratio when it writes the field, and AreValuesEqual requires an exact double
        /// match.
        /// </summary>
        public double MarkupFraction
        {
            get { return markupFraction; }
            set
            {
                AssertWritable();
                markupFraction = value;
            }
        }

        public DateTime? CurrentDeliveryDate
        {
            get { return currentDeliveryDate; }
            set { currentDeliveryDate = value; }
        }

        public string DescriptionA
        {
            get { return descriptionA; }
            set
            {
                AssertWritable();
                descriptionA = value;
            }
        }
        
        public string DescriptionB
        {
            get { return descriptionB; }
            set
            {
                AssertWritable();
                descriptionB = value;
            }
        }

        public decimal DeliveryCODAmount
        {
            get { return deliveryCODAmount; }
            set
            {
                AssertWritable();
                deliveryCODAmount = value;
            }
        }

        public string DeliveryVia
        {
            get { return deliveryVia; }
            set
            {
                AssertWritable();
                deliveryVia = value;
            }
        }

        /// <summary>
        /// A double, so AreValuesEqual needs the two weights to match exactly.
        /// </summary>
        public double BuildingWeight
        {
            get { return buildingWeight; }
            set
            {
                AssertWritable();
                buildingWeight = value;
            }
        }

        /// <summary>
        /// Building, Fabricated, Secondary and Fasteners appear in none of the derived totals
        /// below. They are used only in copying, in equality, and in the writes made by
        /// ChangeSoldJob and the cost reset.
        /// </summary>
        public JobAccountingCosts Building
        {
            get { return building; }
            set
            {
                AssertWritable();
                building = value;
            }
        }

        public JobAccountingCosts Insulation
        {
            get { return insulation; }
            set
            {
                AssertWritable();
                insulation = value;
            }
        }

        public JobAccountingCosts Door
        {
            get { return door; }
            set
            {
                AssertWritable();
                door = value;
            }
        }

        public JobAccountingCosts DesignEngineering
        {
            get { return designEngineering; }
            set
            {
                AssertWritable();
                designEngineering = value;
            }
        }

        public JobAccountingCosts Other
        {
            get { return other; }
            set
            {
                AssertWritable();
                other = value;
            }
        }

        public JobAccountingCosts IncomingCosts
        {
            get { return incomingCosts; }
            set
            {
                AssertWritable();
                incomingCosts = value;
            }
        }

        public JobAccountingCosts FreightToCustomer
        {
            get { return freightToCustomer; }
            set
            {
                AssertWritable();
                freightToCustomer = value;
            }
        }

        public JobAccountingCosts Fabricated
        {
            get { return fabricated; }
            set
            {
                AssertWritable();
                fabricated = value;
            }
        }

        public JobAccountingCosts Secondary
        {
            get { return secondary; }
            set
            {
                AssertWritable();
                secondary = value;
            }
        }
        public JobAccountingCosts Fasteners
        {
            get { return fasteners; }
            set
            {
                AssertWritable();
                fasteners = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalA
        {
            get { return optionalA; }
            set
            {
                AssertWritable();
                optionalA = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalB
        {
            get { return optionalB; }
            set
            {
                AssertWritable();
                optionalB = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalC
        {
            get { return optionalC; }
            set
            {
                AssertWritable();
                optionalC = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalD
        {
            get { return optionalD; }
            set
            {
                AssertWritable();
                optionalD = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalE
        {
            get { return optionalE; }
            set
            {
                AssertWritable();
                optionalE = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalF
        {
            get { return optionalF; }
            set
            {
                AssertWritable();
                optionalF = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalG
        {
            get { return optionalG; }
            set
            {
                AssertWritable();
                optionalG = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalH
        {
            get { return optionalH; }
            set
            {
                AssertWritable();
                optionalH = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalI
        {
            get { return optionalI; }
            set
            {
                AssertWritable();
                optionalI = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalJ
        {
            get { return optionalJ; }
            set
            {
                AssertWritable();
                optionalJ = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalK
        {
            get { return optionalK; }
            set
            {
                AssertWritable();
                optionalK = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalL
        {
            get { return optionalL; }
            set
            {
                AssertWritable();
                optionalL = value;
            }
        }

        public JobAccountingCostsWithLabel OptionalM
        {
            get { return optionalM; }
            set
            {
                AssertWritable();
                optionalM = value;
            }
        }

        /// <summary>
        /// Subtracted in NetTotal, and set to zero when GetJobQuoteMarkupAndTotal resets the costs.
        /// </summary>
        public decimal EngineeringFees
        {
            get { return engineeringFees; }
            set
            {
                AssertWritable();
                engineeringFees = value;
            }
        }


        public decimal DetailingFees
        {
            get { return detailingFees; }
            set
            {
                AssertWritable();
                detailingFees = value;
            }
        }

        public decimal IconTax
        {
            get { return iconTax; }
            set
            {
                AssertWritable();
                iconTax = value;
            }
        }



        /// <summary>
        /// ChangeSoldJob overwrites this value. A zero here at the moment GetJobQuoteMarkupAndTotal
        /// runs also makes that method reset the cost buckets, so setting a total beforehand
        /// suppresses the reset.
        /// </summary>
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set {
                AssertWritable();
                totalAmount = value; }
        }

        public decimal MarkupAmount
        {
            get { return markupAmount; }
            set {
                AssertWritable();
                markupAmount = value;
            }
        }

        /// <summary>
        /// Written directly, bypassing this setter, by the cost reset in GetJobQuoteMarkupAndTotal.
        /// </summary>
        public Guid? AccountingVendorLogicalId
        {
            get { return accountingVendorLogicalId; }
            set
            {
                AssertWritable();
                accountingVendorLogicalId = value;
            }
        }

        public string VendorDetails
        {
            get { return vendorDetails; }
            set
            {
                AssertWritable();
                vendorDetails = value;
            }
        }

        /// <summary>
        /// Sums only Cost for Other, DesignEngineering and the thirteen optional buckets. Their
        /// Shipping, SOA and Tax go into TotalMatPrice instead, and the two sums meet in
        /// TotalProfit.
        /// </summary>
        public decimal CustomerPrice
        {
            get
            {
                return Other.Cost + 
                    DesignEngineering.Cost +
                    OptionalA.Cost + OptionalB.Cost + OptionalC.Cost + OptionalD.Cost +
                    OptionalE.Cost + OptionalF.Cost + OptionalG.Cost + OptionalH.Cost +
                    OptionalI.Cost + OptionalJ.Cost + OptionalK.Cost + OptionalL.Cost + OptionalM.Cost;
            }
        }

        /// <summary>
        /// Adds Shipping, SOA and Tax for exactly the fifteen buckets that CustomerPrice uses. A
        /// bucket added to one sum has to be added to the other, or TotalProfit mixes unrelated
        /// figures.
        /// </summary>
        public decimal TotalMatPrice
        {
            get
            {
                return DesignEngineering.Shipping + DesignEngineering.SOA + DesignEngineering.Tax +
                    Other.Shipping + Other.SOA + Other.Tax +
                    OptionalA.Shipping + OptionalA.SOA + OptionalA.Tax +
                    OptionalB.Shipping + OptionalB.SOA + OptionalB.Tax +
                    OptionalC.Shipping + OptionalC.SOA + OptionalC.Tax +
                    OptionalD.Shipping + OptionalD.SOA + OptionalD.Tax +
                    OptionalE.Shipping + OptionalE.SOA + OptionalE.Tax +
                    OptionalF.Shipping + OptionalF.SOA + OptionalF.Tax +
                    OptionalG.Shipping + OptionalG.SOA + OptionalG.Tax +
                    OptionalH.Shipping + OptionalH.SOA + OptionalH.Tax +
                    OptionalI.Shipping + OptionalI.SOA + OptionalI.Tax +
                    OptionalJ.Shipping + OptionalJ.SOA + OptionalJ.Tax +
                    OptionalK.Shipping + OptionalK.SOA + OptionalK.Tax +
                    OptionalL.Shipping + OptionalL.SOA + OptionalL.Tax +
                    OptionalM.Shipping + OptionalM.SOA + OptionalM.Tax;
            }
        }

        /// <summary>
        /// Example: a CustomerPrice of 2000 and a TotalMatPrice of 1500 give 500. A TotalMatPrice
        /// above the price gives a negative profit.
        /// </summary>
        public decimal TotalProfit
        {
            get
            {
                return (CustomerPrice - TotalMatPrice);
            }
        }

        public decimal PercentProfit
        {
            get
            {
                // Returns a fraction, not a percentage: the 500 profit on 2000 gives 0.25. A zero
                // CustomerPrice returns 0 instead of dividing by zero.
                if (CustomerPrice != 0)
                    return (TotalProfit / CustomerPrice);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Starts from TotalAmount and subtracts only Cost, never Shipping, SOA or Tax. It does
        /// this for Insulation, Door, DesignEngineering, Other, IncomingCosts, FreightToCustomer
        /// and every optional bucket, then subtracts the three fees. Example: a total of 10000 with
        /// Insulation cost 800, Door cost 200, EngineeringFees 500 and everything else zero gives
        /// 8500.
        /// </summary>
        public decimal NetTotal
        {
            get
            {
                return TotalAmount
                    - Insulation.Cost
                    - Door.Cost
                    - DesignEngineering.Cost
                    - Other.Cost
                    - IncomingCosts.Cost
                    - FreightToCustomer.Cost
                    - OptionalA.Cost
                    - OptionalB.Cost
                    - OptionalC.Cost
                    - OptionalD.Cost
                    - OptionalE.Cost
                    - OptionalF.Cost
                    - OptionalG.Cost
                    - OptionalH.Cost
                    - OptionalI.Cost
                    - OptionalJ.Cost
                    - OptionalK.Cost
                    - OptionalL.Cost
                    - OptionalM.Cost
                    - EngineeringFees
                    - DetailingFees
                    - IconTax;
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// These initializers run before the constructor body. A new record is therefore Sold, has
        /// no job, and has every amount at zero.
        /// </summary>
        Guid id = Guid.Empty;
        SoldType soldType = SoldType.Sold;
        Job soldJob = null;
        /// <summary>
        /// Evaluated separately for each instance, so the close date is the local date on which the
        /// object was created.
        /// </summary>
        DateTime closeDate = DateTime.Now.Date;
        DateTime? finalSaleDate = null;
        decimal overageAmount = 0;
        bool reconciled = false;

        decimal engineeringFees = 0;
        decimal detailingFees = 0;
        decimal iconTax = 0;

        decimal totalAmount = 0;
        decimal markupAmount = 0;
        double markupFraction = 0;

        string descriptionA = string.Empty;
        string descriptionB = string.Empty;

        decimal deliveryCODAmount = 0;

        string deliveryVia = string.Empty;

        double buildingWeight = 0;

        int soldRevision = 0;

        /// <summary>
        /// The split state is set only by SplitPercent, on a clone, and CopyFrom does not copy it.
        /// Every Clone, GraphClone or new revision therefore starts again at 100 and false.
        /// </summary>
        decimal splitPercent = 100;
        bool isSplitSideOfJob = false;

        /// <summary>
        /// These are public fields, so writes to them skip AssertWritable. CopyFrom and
        /// AreValuesEqual still include them, and the cost reset sets them to zero.
        /// </summary>
        public decimal Accessories = 0;
        public decimal LineItems = 0;
        public decimal GuttersAndDownspouts = 0;

        #endregion

        /// <summary>
        /// Goes through the property setters, which succeeds because isReadOnly starts false.
        /// Afterwards every bucket is non-null, which the derived totals and CopyFrom depend on.
        /// </summary>
        public JobAccounting()
        {
            this.Building = new JobAccountingCosts();
            this.Fabricated = new JobAccountingCosts();
            this.Secondary = new JobAccountingCosts();
            this.Insulation = new JobAccountingCosts();
            this.Fasteners = new JobAccountingCosts();
            this.Door = new JobAccountingCosts();

            this.DesignEngineering = new JobAccountingCosts();
            this.Other = new JobAccountingCosts();
            this.IncomingCosts = new JobAccountingCosts();
            this.FreightToCustomer = new JobAccountingCosts();

            this.OptionalA = new JobAccountingCostsWithLabel();
            this.OptionalB = new JobAccountingCostsWithLabel();
            this.OptionalC = new JobAccountingCostsWithLabel();
            this.OptionalD = new JobAccountingCostsWithLabel();
            this.OptionalE = new JobAccountingCostsWithLabel();
            this.OptionalF = new JobAccountingCostsWithLabel();
            this.OptionalG = new JobAccountingCostsWithLabel();
            this.OptionalH = new JobAccountingCostsWithLabel();
            this.OptionalI = new JobAccountingCostsWithLabel();
            this.OptionalJ = new JobAccountingCostsWithLabel();
            this.OptionalK = new JobAccountingCostsWithLabel();
            this.OptionalL = new JobAccountingCostsWithLabel();
            this.OptionalM = new JobAccountingCostsWithLabel();

        }

        /// <summary>
        /// Sets markupAmount, markupFraction and totalAmount from the quote's layered prices, and
        /// on a first run also resets cost buckets and records the vendor. The layer count comes
        /// from the job's accumulated building price layers, and jobQuote.JobPricesLayers is
        /// indexed at the same positions, so the quote must have at least as many layers. With no
        /// building layers the last-layer index would be -1.
        /// </summary>
        private void GetJobQuoteMarkupAndTotal(JobQuote jobQuote, BuildingPrices buildingPrices, Vendor vendor, bool isRootDealer)
        {
            // accumulate all the prices that are not the last layer
            JobPrices jobPricesWithDiscounts = new JobPrices();
            BuildingPrices buildingPricesWithDiscounts = new BuildingPrices();
            // Read from the sold job, so soldJob must be set before this runs. ChangeSoldJob
            // assigns it before making the call.
            BuildingPricesCollection buildingPricesLayers = this.soldJob.GetAccumulatedBuildingsPricesLayers(vendor, true, true);
            // Stops one short of the end: with layers 0, 1 and 2, only layers 0 and 1 are summed
            // here, and layer 2 is handled separately as the final layer.
            for (int i = 0; i < buildingPricesLayers.Count - 1; i++)
            {
                jobPricesWithDiscounts += jobQuote.JobPricesLayers[i];
                // Applied again after each addition, so the special fields of the running sum come
                // from the layer just added.
                jobPricesWithDiscounts.OverrideSpecialFields(jobQuote.JobPricesLayers[i]);

                buildingPricesWithDiscounts += buildingPricesLayers[i];
            }
            // Called once, after all additions and before GetBuildingMaterialsTotal reads these
            // prices below.
            buildingPricesWithDiscounts.RecalculateBuildingMaterialsTotal();

            // Substract the last discount from the last layer
            JobPrices finalJobPrices = jobQuote.JobPricesLayers[buildingPricesLayers.Count - 1];
            // The last building layer is taken on its own and recalculated before its materials
            // total is read.
            BuildingPrices buildingPricesWithoutDiscounts = buildingPricesLayers[buildingPricesLayers.Count - 1];
            buildingPricesWithoutDiscounts.RecalculateBuildingMaterialsTotal();
            // netSoldPrice comes only from the earlier layers. With a single layer the loop above
            // adds nothing to either running sum.
            decimal netSoldPrice = jobPricesWithDiscounts.GetBuildingMaterialsTotal(buildingPricesWithDiscounts);
            // The markup is the last layer's materials total minus that layer's own Discount.
            markupAmount = finalJobPrices.GetBuildingMaterialsTotal(buildingPricesWithoutDiscounts) - finalJobPrices.Discount;
            // A zero net sold price gives a fraction of 0 instead of dividing by zero.
            // Example: layers before the last sum to 10000 and the last layer gives 1500 with a
            // discount of 300. Then markupAmount = 1200 and markupFraction = 0.12.
            markupFraction = netSoldPrice != 0 ? (double)(markupAmount / netSoldPrice) : 0;

            // set total
            JobPrices totalJobPrices = jobPricesWithDiscounts + finalJobPrices;
            totalJobPrices.OverrideSpecialFields(finalJobPrices); // Overrides the price with the one specified on the last step.
            // Captured before the next line overwrites totalAmount. The reset below runs only when
            // no total had been stored, so a later call finds a non-zero total and leaves the
            // buckets alone, unless the computed total was itself 0.
            bool setCosts = (totalAmount == 0);
            // Both running sums already carry the final layer's special fields, so this total
            // reflects the last step's overrides.
            totalAmount = totalJobPrices.TotalWithDiscountAndShipping;

            // set layered prices
            if (setCosts) 
            {
                // Layer Indexes
                int startingIndex = (isRootDealer ? 0 : 2);
                JobPrices ap = new JobPrices();
                BuildingPrices bp = new BuildingPrices();
                BuildingPricesCollection jbp = this.soldJob.GetAccumulatedBuildingsPricesLayers(vendor, true, true);
                for (int k = 0; k < jbp.Count - startingIndex; k++)
                {
                    ap = ap + jobQuote.JobPricesLayers[k];
                    ap.OverrideSpecialFields(jobQuote.JobPricesLayers[k]);
                    bp += jbp[k];
                }
                bp.RecalculateBuildingMaterialsTotal();

                {
                    // Sets to zero Insulation, Door, Fabricated, Secondary and Fasteners, the
                    // three public amount fields and the three fees. Building, DesignEngineering,
                    // Other, IncomingCosts, FreightToCustomer and the optional buckets keep their
                    // values.
                    this.insulation.Cost = 0;
                    this.insulation.Shipping = 0;
                    this.insulation.SOA = 0;
                    this.insulation.Tax = 0;
                    this.GuttersAndDownspouts = 0;
                    this.Accessories = 0;
                    this.LineItems = 0;

                    this.door.Cost = 0;
                    this.door.Shipping = 0;
                    this.door.SOA = 0;
                    this.door.Tax = 0;

                    this.fabricated.Cost = 0;
                    this.fabricated.Shipping = 0;
                    this.fabricated.SOA = 0;
                    this.fabricated.Tax = 0;

                    this.secondary.Cost = 0;
                    this.secondary.Shipping = 0;
                    this.secondary.SOA = 0;
                    this.secondary.Tax = 0;

                    this.fasteners.Cost = 0;
                    this.fasteners.Shipping = 0;
                    this.fasteners.SOA = 0;
                    this.fasteners.Tax = 0;

                    this.engineeringFees = 0;

                    this.detailingFees = 0;

                    this.iconTax = 0;


                    // vendor must be non-null here, as it is dereferenced to record which vendor
                    // the reset belongs to.
                    this.accountingVendorLogicalId = vendor.LogicalId;
                }
            }
        }

        #region Equality

        /// <summary>
        /// Determines whether specified JobAccounting object are equal. Returns true if they are, false otherwise.
        /// </summary>
        public static bool AreValuesEqual(JobAccounting a, JobAccounting b)
        {
            // Two nulls are equal and a single null is not. Otherwise every listed member must
            // match. Strings compare by value, and Id, VersionId, SoldRevision,
            // CurrentDeliveryDate, the read-only flag and the split fields are left out.
            if ((a == null) && (b == null))
                return true;
            else
                if ((a == null) || (b == null))
                    return false;
                else
                    return
                        a.SoldType == b.SoldType &&
                        Job.AreValuesEqual(a.SoldJob, b.SoldJob) &&
                        Comparer.AreEqual(a.CloseDate, b.CloseDate) &&
                        Comparer.AreEqual(a.FinalSaleDate, b.FinalSaleDate) &&
                        a.OverageAmount == b.OverageAmount &&
                        a.Reconciled == b.Reconciled &&
                        a.Building.Cost == b.Building.Cost &&
                        a.Building.Shipping == b.Building.Shipping &&
                        a.Building.SOA == b.Building.SOA &&
                        a.Building.Tax == b.Building.Tax &&
                        a.Insulation.Cost == b.Insulation.Cost &&
                        a.Insulation.Shipping == b.Insulation.Shipping &&
                        a.Insulation.SOA == b.Insulation.SOA &&
                        a.Insulation.Tax == b.Insulation.Tax &&
                        a.Door.Cost == b.Door.Cost &&
                        a.Door.Shipping == b.Door.Shipping &&
                        a.Door.SOA == b.Door.SOA &&
                        a.Door.Tax == b.Door.Tax &&
                        a.DesignEngineering.Cost == b.DesignEngineering.Cost &&
                        a.DesignEngineering.Shipping == b.DesignEngineering.Shipping &&
                        a.DesignEngineering.SOA == b.DesignEngineering.SOA &&
                        a.DesignEngineering.Tax == b.DesignEngineering.Tax &&
                        a.Other.Cost == b.Other.Cost &&
                        a.Other.Shipping == b.Other.Shipping &&
                        a.Other.SOA == b.Other.SOA &&
                        a.Other.Tax == b.Other.Tax &&
                        a.IncomingCosts.Cost == b.IncomingCosts.Cost &&
                        a.IncomingCosts.Shipping == b.IncomingCosts.Shipping &&
                        a.IncomingCosts.SOA == b.IncomingCosts.SOA &&
                        a.IncomingCosts.Tax == b.IncomingCosts.Tax &&
                        a.FreightToCustomer.Cost == b.FreightToCustomer.Cost &&
                        a.FreightToCustomer.Shipping == b.FreightToCustomer.Shipping &&
                        a.FreightToCustomer.SOA == b.FreightToCustomer.SOA &&
                        a.FreightToCustomer.Tax == b.FreightToCustomer.Tax &&
                        // Optional Label A
                        a.OptionalA.Label == b.OptionalA.Label &&
                        a.OptionalA.Cost == b.OptionalA.Cost &&
                        a.OptionalA.Shipping == b.OptionalA.Shipping &&
                        a.OptionalA.SOA == b.OptionalA.SOA &&
                        a.OptionalA.Tax == b.OptionalA.Tax &&
                        // Optional Label B
                        a.OptionalB.Label == b.OptionalB.Label &&
                        a.OptionalB.Cost == b.OptionalB.Cost &&
                        a.OptionalB.Shipping == b.OptionalB.Shipping &&
                        a.OptionalB.SOA == b.OptionalB.SOA &&
                        a.OptionalB.Tax == b.OptionalB.Tax &&
                        // Optional Label C
                        a.OptionalC.Label == b.OptionalC.Label &&
                        a.OptionalC.Cost == b.OptionalC.Cost &&
                        a.OptionalC.Shipping == b.OptionalC.Shipping &&
                        a.OptionalC.SOA == b.OptionalC.SOA &&
                        a.OptionalC.Tax == b.OptionalC.Tax &&
                        // Optional Label D
                        a.OptionalD.Label == b.OptionalD.Label &&
                        a.OptionalD.Cost == b.OptionalD.Cost &&
                        a.OptionalD.Shipping == b.OptionalD.Shipping &&
                        a.OptionalD.SOA == b.OptionalD.SOA &&
                        a.OptionalD.Tax == b.OptionalD.Tax &&
                        // Optional Label E
                        a.OptionalE.Label == b.OptionalE.Label &&
                        a.OptionalE.Cost == b.OptionalE.Cost &&
                        a.OptionalE.Shipping == b.OptionalE.Shipping &&
                        a.OptionalE.SOA == b.OptionalE.SOA &&
                        a.OptionalE.Tax == b.OptionalE.Tax &&
                        // Optional Label F
                        a.OptionalF.Label == b.OptionalF.Label &&
                        a.OptionalF.Cost == b.OptionalF.Cost &&
                        a.OptionalF.Shipping == b.OptionalF.Shipping &&
                        a.OptionalF.SOA == b.OptionalF.SOA &&
                        a.OptionalF.Tax == b.OptionalF.Tax &&
                        // Optional Label G
                        a.OptionalG.Label == b.OptionalG.Label &&
                        a.OptionalG.Cost == b.OptionalG.Cost &&
                        a.OptionalG.Shipping == b.OptionalG.Shipping &&
                        a.OptionalG.SOA == b.OptionalG.SOA &&
                        a.OptionalG.Tax == b.OptionalG.Tax &&
                        // Optional Label H
                        a.OptionalH.Label == b.OptionalH.Label &&
                        a.OptionalH.Cost == b.OptionalH.Cost &&
                        a.OptionalH.Shipping == b.OptionalH.Shipping &&
                        a.OptionalH.SOA == b.OptionalH.SOA &&
                        a.OptionalH.Tax == b.OptionalH.Tax &&
                        // Optional Label I
                        a.OptionalI.Label == b.OptionalI.Label &&
                        a.OptionalI.Cost == b.OptionalI.Cost &&
                        a.OptionalI.Shipping == b.OptionalI.Shipping &&
                        a.OptionalI.SOA == b.OptionalI.SOA &&
                        a.OptionalI.Tax == b.OptionalI.Tax &&
                        // Optional Label J
                        a.OptionalJ.Label == b.OptionalJ.Label &&
                        a.OptionalJ.Cost == b.OptionalJ.Cost &&
                        a.OptionalJ.Shipping == b.OptionalJ.Shipping &&
                        a.OptionalJ.SOA == b.OptionalJ.SOA &&
                        a.OptionalJ.Tax == b.OptionalJ.Tax &&
                        // Optional Label K
                        a.OptionalK.Label == b.OptionalK.Label &&
                        a.OptionalK.Cost == b.OptionalK.Cost &&
                        a.OptionalK.Shipping == b.OptionalK.Shipping &&
                        a.OptionalK.SOA == b.OptionalK.SOA &&
                        a.OptionalK.Tax == b.OptionalK.Tax &&
                        // Optional Label L
                        a.OptionalL.Label == b.OptionalL.Label &&
                        a.OptionalL.Cost == b.OptionalL.Cost &&
                        a.OptionalL.Shipping == b.OptionalL.Shipping &&
                        a.OptionalL.SOA == b.OptionalL.SOA &&
                        a.OptionalL.Tax == b.OptionalL.Tax &&
                        // Optional Label M
                        a.OptionalM.Label == b.OptionalM.Label &&
                        a.OptionalM.Cost == b.OptionalM.Cost &&
                        a.OptionalM.Shipping == b.OptionalM.Shipping &&
                        a.OptionalM.SOA == b.OptionalM.SOA &&
                        a.OptionalM.Tax == b.OptionalM.Tax &&
                        a.EngineeringFees == b.EngineeringFees &&
                        a.DetailingFees == b.DetailingFees &&
                        a.IconTax == b.IconTax &&
                        a.TotalAmount == b.TotalAmount &&
                        a.MarkupAmount == b.MarkupAmount &&
                        a.MarkupFraction == b.MarkupFraction &&
                        a.DeliveryCODAmount == b.DeliveryCODAmount &&
                        a.DeliveryVia == b.DeliveryVia &&
                        a.BuildingWeight == b.BuildingWeight &&
                        a.AccountingVendorLogicalId == b.AccountingVendorLogicalId &&
                        a.VendorDetails == b.VendorDetails &&
                        a.Fabricated.Cost == b.Fabricated.Cost &&
                        a.Fabricated.Shipping == b.Fabricated.Shipping &&
                        a.Fabricated.SOA == b.Fabricated.SOA &&
                        a.Fabricated.Tax == b.Fabricated.Tax &&
                        a.Secondary.Cost == b.Secondary.Cost &&
                        a.Secondary.Shipping == b.Secondary.Shipping &&
                        a.Secondary.SOA == b.Secondary.SOA &&
                        a.Secondary.Tax == b.Secondary.Tax &&
                        a.Fasteners.Cost == b.Fasteners.Cost &&
                        a.Fasteners.Shipping == b.Fasteners.Shipping &&
                        a.Fasteners.SOA == b.Fasteners.SOA &&
                        a.Fasteners.Tax == b.Fasteners.Tax &&
                        a.DescriptionA == b.DescriptionA &&
                        a.DescriptionB == b.DescriptionB &&
                        a.Accessories == b.Accessories &&
                        a.LineItems == b.LineItems &&
                        a.GuttersAndDownspouts == b.GuttersAndDownspouts;
        }

        #endregion



        /// <summary>
        /// Assigns the job field directly, without AssertWritable, then rebuilds the figures from
        /// the job's quote. A null job only clears the reference and leaves every figure as it was.
        /// A job without a quote sets the markup and total to zero but keeps the buckets.
        /// </summary>
        public void ChangeSoldJob(Job value)
        {
            soldJob = value;
            if (soldJob != null)
            {
                JobQuote jq = soldJob.JobQuote;
                if (jq != null)
                {
                    // Fastrack jobs take their figures straight from the fastrack quote.
                    // markupAmount and markupFraction are not touched on this path, and buckets
                    // not named below keep their values.
                    if (soldJob.JobType == JobType.Fastrack)
                    {
                        // Definitive sale for fastrack
                        JobFastrackQuote q = soldJob.JobQuote.JobFastrackQuote;
                        this.totalAmount = q.Total;
                        this.fabricated.Cost = q.BuildingMaterial;
                        this.fabricated.Shipping = q.BuildingShipping;
                        this.fabricated.Tax = q.Tax;
                        // Insulation material goes into SOA, not Cost, so it does not enter
                        // NetTotal, which subtracts only Insulation.Cost.
                        this.insulation.SOA = q.InsulationMaterial;
                        this.insulation.Shipping = q.InsulationShipping;
                    }
                    else
                    {
                        // Definitive price for the rest of the jobs
                        BuildingPricesCollection buildingPricesLayers = this.soldJob.GetAccumulatedBuildingsPricesLayers(this.soldJob.CurrentVendor, true, true);
                        BuildingPrices totalBuildingPrices = new BuildingPrices();
                        foreach (BuildingPrices p in buildingPricesLayers)
                        {
                            totalBuildingPrices += p;
                        }
                        // The root-company flag of the salesperson's employer decides how many
                        // layers the layered pass walks. SalesPerson and Employer must both be
                        // non-null here.
                        this.GetJobQuoteMarkupAndTotal(jq, totalBuildingPrices, this.soldJob.CurrentVendor, this.soldJob.SalesPerson.Employer.IsRootCompany);
                    }
                }
                else
                {
                    this.markupFraction = 0;
                    this.markupAmount = 0;
                    this.totalAmount = 0;
                }
            }
           
        }

        /// <summary>
        /// Returns a clone and leaves this record unchanged. percent is a whole-number percentage,
        /// with 40 meaning forty percent, because TotalShare divides by 100.
        /// </summary>
        public JobAccounting SplitPercent(decimal percent, bool isSplitSideOfJob)
        {
            JobAccounting jobAccountingObj = (JobAccounting)this.Clone();
            jobAccountingObj.splitPercent = percent;
            jobAccountingObj.isSplitSideOfJob = isSplitSideOfJob;
            return jobAccountingObj;
        }

        public decimal TotalShare
        {
            // Example: a CustomerPrice of 5000 with splitPercent 40 gives 2000. An unsplit record
            // at the default of 100 returns CustomerPrice unchanged.
            get { return (this.CustomerPrice * this.splitPercent) / 100; }
        }

        public decimal TotalProfitShare
        {
            // Applies the same scaling to TotalProfit: a profit of 500 at 40 percent gives 200.
            get { return (this.TotalProfit * this.splitPercent) / 100; }
        }

        public decimal SplitPercentage
        {
            get { return this.splitPercent; }
        }

        public bool IsSplitSideOfJob
        {
            get { return this.isSplitSideOfJob; }
        }

        /// <summary>
        /// Determines if the sold type should be included on reports
        /// </summary>
        public bool IncludeInJobReport
        {
            // Every SoldType other than Sold is left out of the report.
            get { return this.SoldType == SoldType.Sold; }
        }

        /// <summary>
        /// Lead time from deal close to final sale. Used in sales productivity report.
        /// </summary>
        public int LeadTimeInDays(Customer customer)
        {
            // TimeSpan.Days counts whole days and drops the remainder, so 8 days and 9 hours gives
            // 8. customer is read only when a final sale date exists, and must then be non-null.
            if (this.FinalSaleDate != null)
                return (this.FinalSaleDate.Value - customer.CreateDate).Days;
            else
                return -1; // negative means invalid.
        }

        protected void AssertWritable()
        {
            // Throws instead of ignoring the write. Callers must check IsReadOnly or work on
            // CreateNewRevision before editing.
            if (isReadOnly)
                throw new NotSupportedException("The object is readonly");
        }

        // ICloneable
        public object Clone()
        {
            // The constructor's buckets must exist before CopyFrom, which writes into them instead
            // of replacing them.
            JobAccounting clone = new JobAccounting();
            clone.CopyFrom(this);
            return clone;
        }

        private void CopyFrom(JobAccounting from)
        {
            // A fresh context means each Clone call deep-copies the sold job independently and
            // shares no clones with other calls.
            this.CopyFrom(new GraphCloneContext(), from);
        }

        // IGraphCloneable
        public IGraphCloneable GraphClone(GraphCloneContext context)
        {
            // Returns the clone already made for this object in the same context, so a record
            // reached twice in one graph is copied only once.
            JobAccounting clone = (JobAccounting)context.GetClone(this);
            if (clone == null)
            {
                clone = new JobAccounting();
                // Registered before copying, so if copying the sold job leads back to this record,
                // GetClone finds this clone instead of starting another copy.
                context.RegisterClone(this, clone);
                clone.CopyFrom(context, this);
            }
            return clone;
        }

        private void CopyFrom(GraphCloneContext context, JobAccounting from)
        {
            // JobAccounting
            id = from.id;
            versionId = from.versionId;
            soldType = from.soldType;
            currentDeliveryDate = from.currentDeliveryDate;
            // The job is cloned through the same context instead of being shared with the source
            // record.
            soldJob = (Job)context.GraphClone(from.soldJob);
            closeDate = from.closeDate;
            finalSaleDate = from.finalSaleDate;
            overageAmount = from.overageAmount;
            reconciled = from.reconciled;

            // Members are copied into this object's own bucket instances. Assigning from.building
            // directly would make the copy and its source share one bucket, so that editing either
            // would change both.
            this.building.Cost = from.building.Cost;
            this.building.Shipping = from.building.Shipping;
            this.building.SOA = from.building.SOA;
            this.building.Tax = from.building.Tax;

            this.insulation.Cost = from.insulation.Cost;
            this.insulation.Shipping = from.insulation.Shipping;
            this.insulation.SOA = from.insulation.SOA;
            this.insulation.Tax = from.insulation.Tax;

            this.door.Cost = from.door.Cost;
            this.door.Shipping = from.door.Shipping;
            this.door.SOA = from.door.SOA;
            this.door.Tax = from.door.Tax;

            this.designEngineering.Cost = from.designEngineering.Cost;
            this.designEngineering.Shipping = from.designEngineering.Shipping;
            this.designEngineering.SOA = from.designEngineering.SOA;
            this.designEngineering.Tax = from.designEngineering.Tax;

            this.other.Cost = from.other.Cost;
            this.other.Shipping = from.other.Shipping;
            this.other.SOA = from.other.SOA;
            this.other.Tax = from.other.Tax;

            this.incomingCosts.Cost = from.incomingCosts.Cost;
            this.incomingCosts.Shipping = from.incomingCosts.Shipping;
            this.incomingCosts.SOA = from.incomingCosts.SOA;
            this.incomingCosts.Tax = from.incomingCosts.Tax;

            this.freightToCustomer.Cost = from.freightToCustomer.Cost;
            this.freightToCustomer.Shipping = from.freightToCustomer.Shipping;
            this.freightToCustomer.SOA = from.freightToCustomer.SOA;
            this.freightToCustomer.Tax = from.freightToCustomer.Tax;

            // Optional A
            this.optionalA.Label = from.optionalA.Label;
            this.optionalA.Cost = from.optionalA.Cost;
            this.optionalA.Shipping = from.optionalA.Shipping;
            this.optionalA.SOA = from.optionalA.SOA;
            this.optionalA.Tax = from.optionalA.Tax;
            // Optional B
            this.optionalB.Label = from.optionalB.Label;
            this.optionalB.Cost = from.optionalB.Cost;
            this.optionalB.Shipping = from.optionalB.Shipping;
            this.optionalB.SOA = from.optionalB.SOA;
            this.optionalB.Tax = from.optionalB.Tax;
            // Optional C
            this.optionalC.Label = from.optionalC.Label;
            this.optionalC.Cost = from.optionalC.Cost;
            this.optionalC.Shipping = from.optionalC.Shipping;
            this.optionalC.SOA = from.optionalC.SOA;
            this.optionalC.Tax = from.optionalC.Tax;
            // Optional D
            this.optionalD.Label = from.optionalD.Label;
            this.optionalD.Cost = from.optionalD.Cost;
            this.optionalD.Shipping = from.optionalD.Shipping;
            this.optionalD.SOA = from.optionalD.SOA;
            this.optionalD.Tax = from.optionalD.Tax;
            // Optional E
            this.optionalE.Label = from.optionalE.Label;
            this.optionalE.Cost = from.optionalE.Cost;
            this.optionalE.Shipping = from.optionalE.Shipping;
            this.optionalE.SOA = from.optionalE.SOA;
            this.optionalE.Tax = from.optionalE.Tax;
            // Optional F
            this.optionalF.Label = from.optionalF.Label;
            this.optionalF.Cost = from.optionalF.Cost;
            this.optionalF.Shipping = from.optionalF.Shipping;
            this.optionalF.SOA = from.optionalF.SOA;
            this.optionalF.Tax = from.optionalF.Tax;
            // Optional G
            this.optionalG.Label = from.optionalG.Label;
            this.optionalG.Cost = from.optionalG.Cost;
            this.optionalG.Shipping = from.optionalG.Shipping;
            this.optionalG.SOA = from.optionalG.SOA;
            this.optionalG.Tax = from.optionalG.Tax;
            // Optional H
            this.optionalH.Label = from.optionalH.Label;
            this.optionalH.Cost = from.optionalH.Cost;
            this.optionalH.Shipping = from.optionalH.Shipping;
            this.optionalH.SOA = from.optionalH.SOA;
            this.optionalH.Tax = from.optionalH.Tax;
            // Optional I
            this.optionalI.Label = from.optionalI.Label;
            this.optionalI.Cost = from.optionalI.Cost;
            this.optionalI.Shipping = from.optionalI.Shipping;
            this.optionalI.SOA = from.optionalI.SOA;
            this.optionalI.Tax = from.optionalI.Tax;
            // Optional J
            this.optionalJ.Label = from.optionalJ.Label;
            this.optionalJ.Cost = from.optionalJ.Cost;
            this.optionalJ.Shipping = from.optionalJ.Shipping;
            this.optionalJ.SOA = from.optionalJ.SOA;
            this.optionalJ.Tax = from.optionalJ.Tax;
            // Optional K
            this.optionalK.Label = from.optionalK.Label;
            this.optionalK.Cost = from.optionalK.Cost;
            this.optionalK.Shipping = from.optionalK.Shipping;
            this.optionalK.SOA = from.optionalK.SOA;
            this.optionalK.Tax = from.optionalK.Tax;
            // Optional L
            this.optionalL.Label = from.optionalL.Label;
            this.optionalL.Cost = from.optionalL.Cost;
            this.optionalL.Shipping = from.optionalL.Shipping;
            this.optionalL.SOA = from.optionalL.SOA;
            this.optionalL.Tax = from.optionalL.Tax;
            // Optional M
            this.optionalM.Label = from.optionalM.Label;
            this.optionalM.Cost = from.optionalM.Cost;
            this.optionalM.Shipping = from.optionalM.Shipping;
            this.optionalM.SOA = from.optionalM.SOA;
            this.optionalM.Tax = from.optionalM.Tax;

            this.fabricated.Cost = from.fabricated.Cost;
            this.fabricated.Shipping = from.fabricated.Shipping;
            this.fabricated.SOA = from.fabricated.SOA;
            this.fabricated.Tax = from.fabricated.Tax;

            this.secondary.Cost = from.secondary.Cost;
            this.secondary.Shipping = from.secondary.Shipping;
            this.secondary.SOA = from.secondary.SOA;
            this.secondary.Tax = from.secondary.Tax;

            this.fasteners.Cost = from.fasteners.Cost;
            this.fasteners.Shipping = from.fasteners.Shipping;
            this.fasteners.SOA = from.fasteners.SOA;
            this.fasteners.Tax = from.fasteners.Tax;

            this.engineeringFees = from.engineeringFees;

            this.detailingFees = from.detailingFees;

            this.iconTax = from.iconTax;

            this.totalAmount = from.totalAmount;
            this.markupAmount = from.markupAmount;
            this.markupFraction = from.markupFraction;

            this.accountingVendorLogicalId = from.accountingVendorLogicalId;
            this.vendorDetails = from.vendorDetails;

            this.descriptionA = from.descriptionA;
            this.descriptionB = from.descriptionB;

            this.deliveryCODAmount = from.deliveryCODAmount;

            this.deliveryVia = from.deliveryVia;

            this.buildingWeight = from.buildingWeight;

            this.soldRevision = from.soldRevision;

            this.Accessories = from.Accessories;
            this.LineItems = from.LineItems;
            this.GuttersAndDownspouts = from.GuttersAndDownspouts;

            // The read-only state travels with the copy. CreateNewRevision clears it afterwards,
            // and the split fields are not copied at all.
            isReadOnly = from.isReadOnly;
        }

        // IRevisionable
        public bool IsReadOnly { get { return isReadOnly; } }
        /// <summary>
        /// Returns the previous flag so the caller can restore it. With applyToChildren the sold
        /// job gets the same flag, and a null job is skipped.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
        {
            bool original = this.isReadOnly;
            this.isReadOnly = isReadOnly;
            if (applyToChildren)
            {
                if (soldJob != null)
                    soldJob.SetIsReadOnly(isReadOnly, applyToChildren);
            }
            return original;
        }
        /// <summary>
        /// Works on a copy whose sold job was cloned through CopyFrom. A read-only record therefore
        /// yields a writable revision, and this record's own flag is left unchanged.
        /// </summary>
        public IRevisionable CreateNewRevision()
        {
            JobAccounting clone = new JobAccounting();
            clone.CopyFrom(this);
            clone.SetIsReadOnly(false, true);
            return clone;
        }
    }
}
