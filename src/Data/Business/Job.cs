/*
 * Holds one job as an editable, revisionable object graph: the customer and site contact, sales
 * staff, building list, site load data, quotes per vendor, and notes and options kept in a
 * JobData. Each guarded setter calls AssertWritable first, so a graph frozen by SetIsReadOnly
 * rejects edits. Setters raise PropertyChanged or dedicated events, and the job re-raises ZIP code
 * changes from the customer and site person it holds. Pricing methods add up per-layer
 * BuildingPrices across buildings, wrap corners, mezzanines and project fees, either for one
 * vendor or from the job's own layers. Clone, CreateNewRevision and GraphClone all copy through
 * CopyFrom with a shared GraphCloneContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ALTENOR.Presentation;
using WW.Collections.Generic;

namespace ALTENOR.Data.Business {
    /// <summary>
    /// Marked serializable, but every event field is excluded from serialization, so a deserialized
    /// job starts with no subscribers.
    /// </summary>
    [Serializable]
    public class Job : ICloneable, IGraphCloneable, IIdentifiable, INotifyPropertyChanged, IRevisionable {
        /// <summary>
        /// Per-instance identity. CopyFrom copies it unchanged, so a clone or new revision has the
        /// same Id until a caller assigns another.
        /// </summary>
        private Guid id = Guid.Empty;
        private Guid logicalId = Guid.Empty;
        /// <summary>
        /// GetJobMarkupLayers reads this: zero takes markups from the sales person, and any
        /// positive value takes them from jobQuote.
        /// </summary>
        private int revision = 0;
        private DateTime validStart;
        private DateTime validEnd;
        /// <summary>
        /// Set to the current UTC time when the object is built. Clone and CreateNewRevision then
        /// overwrite it with the source's value.
        /// </summary>
        private DateTime createDate = DateTime.UtcNow;
        private bool locked;
        private PersonnelT salesPerson;
        private PersonnelT assignedPerson;
        private PersonnelT splitSalesPerson;
        private SplitSalesPersonAmount splitSalesPersonAmount;
        private Person modifiedByPerson;
        private Customer customer;
        private string jobNumber;
        private JobStatus jobStatus;
        private FileNode rootDirectory;
        private FileNode sharedDirectory;
        private string projectName = string.Empty;
        /// <summary>
        /// Starts as a fresh Person assigned directly rather than through SetSitePerson, so
        /// ZipCodeChanged is only forwarded after SitePerson is assigned.
        /// </summary>
        private Person sitePerson = new Person();
        private ActiveList<JobBuilding> buildings = new ActiveList<JobBuilding>();
        /// <summary>
        /// Default code and seismic zone for a new job. SetSiteZipCodeData or the BuildingCode
        /// setter replace them.
        /// </summary>
        private BuildingCode buildingCode = BuildingCode.IBC18;
        private SeismicZone seismicZone = SeismicZone.D;
        private double seismicCoefficient;
        private WindExposure windExposure = WindExposure.B;
        private double windSpeed;
        private DrawingCertification drawingCertification = DrawingCertification.None;
        private MeasurementsSystem measurementsSystem = MeasurementsSystem.Imperial;
        private JobQuote jobQuote;
        private JobType jobType;
        /// <summary>
        /// Maps each vendor to the quote priced for that vendor. CurrentVendor searches its values
        /// for jobQuote, and the accumulation methods build one result per key.
        /// </summary>
        private VendorJobQuoteDictionary vendorJobQuoteDictionary = new VendorJobQuoteDictionary();
        private BomSheet bomSheet;
        private AccessoryQuantityCollection accessoryQuantityCollection = new AccessoryQuantityCollection();
        private ChangeOrderCollection changeOrderCollection = new ChangeOrderCollection();
        /// <summary>
        /// Backing store for the notes, prices and option properties that forward to it. Replacing
        /// it through JobData changes what all of them return.
        /// </summary>
        private JobData jobData = new JobData();
        private JobCompanyInfoCollection jobCompanyInfoCollection = new JobCompanyInfoCollection();
        private JobCustomerPrices jobCustomerPrices;
        /// <summary>
        /// Toggled only by Activate and Deactivate. The BuildingCode setter reads it to decide
        /// whether an incompatible seismic zone is corrected.
        /// </summary>
        private bool active;
        /// <summary>
        /// Checked by AssertWritable. It changes only through SetIsReadOnly, or by copying in
        /// CopyFrom.
        /// </summary>
        private bool isReadOnly;

        /// <summary>
        /// Each of these events is raised from its protected On method; Locked, JobStatus,
        /// BuildingCode and the site person raise theirs with null EventArgs.
        /// </summary>
        [field: NonSerialized] public event CustomerChangedEventHandler CustomerInstanceChanged;
        [field: NonSerialized] public event EventHandler SitePersonInstanceChanged;
        [field: NonSerialized] public event EventHandler JobStatusChanged;
        [field: NonSerialized] public event EventHandler BuildingCodeChanged;
        [field: NonSerialized] public event EventHandler LockedChanged;

        #region Properties

        /// <summary>
        /// Like the other guarded setters, this throws NotSupportedException from AssertWritable
        /// before the field changes, so a read-only job keeps its old value.
        /// </summary>
        public Guid Id {
            get { return id; }
            set {
                AssertWritable();
                id = value;
            }
        }

        public Guid LogicalId {
            get { return logicalId; }
            set {
                AssertWritable();
                logicalId = value;
            }
        }

        public int Revision {
            get { return revision; }
            set {
                AssertWritable();
                revision = value;
            }
        }

        public DateTime ValidStart {
            get { return validStart; }
            set {
                AssertWritable();
                validStart = value;
            }
        }

        public DateTime ValidEnd {
            get { return validEnd; }
            set {
                AssertWritable();
                validEnd = value;
            }
        }

        public DateTime CreateDate {
            get { return createDate; }
            set {
                AssertWritable();
                createDate = value;
            }
        }

        /// <summary>
        /// LockedChanged fires only when the value really flips; assigning the current value raises
        /// nothing. No PropertyChanged is raised for Locked.
        /// </summary>
        public bool Locked {
            get { return locked; }
            set {
                AssertWritable();

                bool prevLocked = locked;
                locked = value;
                if (prevLocked != locked) {
                    OnLockedChanged(null);
                }
            }
        }

        public PersonnelT SalesPerson {
            get { return salesPerson; }
            set {
                AssertWritable();
                salesPerson = value;
            }
        }

        public PersonnelT AssignedPerson {
            get { return assignedPerson; }
            set {
                AssertWritable();
                assignedPerson = value;
            }
        }

        public PersonnelT SplitSalesPerson {
            get { return splitSalesPerson; }
            set {
                AssertWritable();
                splitSalesPerson = value;
            }
        }

        public SplitSalesPersonAmount SplitSalesPersonAmount {
            get { return splitSalesPersonAmount; }
            set {
                AssertWritable();
                splitSalesPersonAmount = value;
            }
        }

        public Person ModifiedByPerson {
            get { return modifiedByPerson; }
            set {
                AssertWritable();
                modifiedByPerson = value;
            }
        }

        /// <summary>
        /// Goes through SetCustomer, which moves the ZIP code subscription to the new customer and
        /// may also make it the site person.
        /// </summary>
        public Customer Customer {
            get { return customer; }
            set {
                AssertWritable();
                SetCustomer(value, true);
            }
        }

        /// <summary>
        /// PropertyChanged is raised on every assignment, even when the value is unchanged.
        /// </summary>
        public string JobNumber {
            get { return jobNumber; }
            set {
                AssertWritable();
                jobNumber = value;
                OnPropertyChanged(new PropertyChangedEventArgs("JobNumber"));
            }
        }

        /// <summary>
        /// Every assignment raises JobStatusChanged and then PropertyChanged, with no check for an
        /// unchanged status. IsReadOnlyToUser depends on this value.
        /// </summary>
        public JobStatus JobStatus {
            get { return jobStatus; }
            set {
                AssertWritable();
                jobStatus = value;
                OnJobStatusChanged(null);
                OnPropertyChanged(new PropertyChangedEventArgs("JobStatus"));
            }
        }

        public FileNode RootDirectory {
            get { return rootDirectory; }
            set {
                AssertWritable();
                rootDirectory = value;
            }
        }

        public FileNode SharedDirectory {
            get { return sharedDirectory; }
            set {
                AssertWritable();
                sharedDirectory = value;
            }
        }

        /// <summary>
        /// Also notifies EffectiveProjectName, because that value is derived from this field and
        /// would otherwise look stale to bound views.
        /// </summary>
        public string ProjectName {
            get { return projectName; }
            set {
                AssertWritable();
                projectName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProjectName"));
                OnPropertyChanged(new PropertyChangedEventArgs("EffectiveProjectName"));
            }
        }

        /// <summary>
        /// Falls back to the customer's full name only when projectName is null or empty and a
        /// customer exists. If both are missing it returns projectName itself, which may be null.
        /// </summary>
        public string EffectiveProjectName {
            get {
                if (string.IsNullOrEmpty(projectName) && customer != null) {
                    return StringUtil.GetFullName(customer.FirstName, customer.LastName);
                }

                return projectName;
            }
        }

        public Person SitePerson {
            get { return sitePerson; }
            set {
                AssertWritable();
                SetSitePerson(value, true);
            }
        }

        /// <summary>
        /// Get-only: the list instance lives as long as the job, and CopyFrom appends to it rather
        /// than replacing it.
        /// </summary>
        public ActiveList<JobBuilding> Buildings {
            get { return buildings; }
        }

        /// <summary>
        /// Assigning the current code returns before any event. On an active job, a seismic zone
        /// the new code does not allow is replaced by the first zone listed for that code, or by
        /// NotApplicable if there are none.
        /// </summary>
        public BuildingCode BuildingCode {
            get { return buildingCode; }
            set {
                AssertWritable();

                if (buildingCode == value) {
                    return;
                }

                buildingCode = value;
                if (active && !SeismicZoneUtil.IsSeismicZoneForBuildingCode(seismicZone, buildingCode)) {
                    List<SeismicZone> seismicZones = SeismicZoneUtil.GetSeismicZones(buildingCode);
                    if (seismicZones.Count > 0) {
                        // Assigning through the property rather than the field makes SeismicZone's
                        // PropertyChanged fire before BuildingCodeChanged below.
                        SeismicZone = seismicZones[0];
                    }
                    else {
                        SeismicZone = SeismicZone.NotApplicable;
                    }
                }

                OnBuildingCodeChanged(null);
                OnPropertyChanged(new PropertyChangedEventArgs("BuildingCode"));
            }
        }

        /// <summary>
        /// Assigning the current zone returns early, so no PropertyChanged is raised.
        /// </summary>
        public SeismicZone SeismicZone {
            get { return seismicZone; }
            set {
                AssertWritable();

                if (seismicZone == value) {
                    return;
                }

                seismicZone = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SeismicZone"));
            }
        }

        public double SeismicCoefficient {
            get { return seismicCoefficient; }
            set {
                AssertWritable();
                seismicCoefficient = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SeismicCoefficient"));
            }
        }

        public WindExposure WindExposure {
            get { return windExposure; }
            set {
                AssertWritable();
                windExposure = value;
                OnPropertyChanged(new PropertyChangedEventArgs("WindExposure"));
            }
        }

        public double WindSpeed {
            get { return windSpeed; }
            set {
                AssertWritable();
                windSpeed = value;
                OnPropertyChanged(new PropertyChangedEventArgs("WindSpeed"));
            }
        }

        public DrawingCertification DrawingCertification {
            get { return drawingCertification; }
            set {
                AssertWritable();
                drawingCertification = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DrawingCertification"));
            }
        }

        public MeasurementsSystem MeasurementsSystem {
            get { return measurementsSystem; }
            set {
                AssertWritable();
                measurementsSystem = value;
                OnPropertyChanged(new PropertyChangedEventArgs("MeasurementsSystem"));
            }
        }

        /// <summary>
        /// No change event is raised. CurrentVendor, AddProjectFeesLayer and GetJobMarkupLayers all
        /// read this field.
        /// </summary>
        public JobQuote JobQuote {
            get { return jobQuote; }
            set {
                AssertWritable();
                jobQuote = value;
            }
        }

        public JobType JobType {
            get { return jobType; }
            set {
                AssertWritable();
                jobType = value;
            }
        }

        /// <summary>
        /// Get-only; only CopyFrom swaps in a different dictionary instance.
        /// </summary>
        public VendorJobQuoteDictionary VendorJobQuoteDictionary {
            get { return vendorJobQuoteDictionary; }
        }

        public BomSheet BomSheet {
            get { return bomSheet; }
            set {
                AssertWritable();
                bomSheet = value;
            }
        }

        public AccessoryQuantityCollection AccessoryQuantityCollection {
            get { return accessoryQuantityCollection; }
            set {
                AssertWritable();
                accessoryQuantityCollection = value;
            }
        }

        public ChangeOrderCollection ChangeOrderCollection {
            get { return changeOrderCollection; }
            set {
                AssertWritable();
                changeOrderCollection = value;
            }
        }

        public JobData JobData {
            get { return jobData; }
            set {
                AssertWritable();
                jobData = value;
            }
        }

        /// <summary>
        /// This and the forwarders down to LoadReductionAllowed pass straight through to the
        /// current jobData object. They raise no notification and do not call AssertWritable here.
        /// </summary>
        public string NotesToCustomer {
            get { return jobData.NotesToCustomer; }
            set { jobData.NotesToCustomer = value; }
        }

        public string NotesToAdmin {
            get { return jobData.NotesToAdmin; }
            set { jobData.NotesToAdmin = value; }
        }

        public string NotesToRootAdmin {
            get { return jobData.NotesToRootAdmin; }
            set { jobData.NotesToRootAdmin = value; }
        }

        public string Tags {
            get { return jobData.Tags; }
            set { jobData.Tags = value; }
        }

        public decimal ExtraItemsPrice {
            get { return jobData.ExtraItemsPrice; }
            set { jobData.ExtraItemsPrice = value; }
        }

        public decimal FeesDiscount {
            get { return jobData.FeesDiscount; }
            set { jobData.FeesDiscount = value; }
        }

        public bool IncludeFoundationPlans {
            get { return jobData.IncludeFoundationPlans; }
            set { jobData.IncludeFoundationPlans = value; }
        }

        public bool LoadReductionAllowed {
            get { return jobData.LoadReductionAllowed; }
            set { jobData.LoadReductionAllowed = value; }
        }

        /// <summary>
        /// From here down, the forwarders into jobData call AssertWritable before writing.
        /// </summary>
        public LineItemQuantityCollection LineItemQuantityCollection {
            get { return jobData.LineItemQuantityCollection; }
            set {
                AssertWritable();
                jobData.LineItemQuantityCollection = value;
            }
        }

        public DateTime OrderBy {
            get { return jobData.OrderBy; }
            set {
                AssertWritable();
                jobData.OrderBy = value;
            }
        }

        public DateTime PricesEffectiveDate {
            get { return jobData.PricesEffectiveDate; }
            set {
                AssertWritable();
                jobData.PricesEffectiveDate = value;
            }
        }

        public Vendor PreferredVendor {
            get { return jobData.PreferredVendor; }
            set {
                AssertWritable();
                jobData.PreferredVendor = value;
            }
        }

        /// <summary>
        /// Reverse lookup: returns the first vendor key whose quote compares equal (==) to
        /// jobQuote. It returns null when there is no jobQuote, the dictionary is empty, or no
        /// entry matches.
        /// </summary>
        public Vendor CurrentVendor {
            get {
                Vendor vendor = null;

                if (jobQuote != null && vendorJobQuoteDictionary.Count > 0) {
                    foreach (Vendor k in vendorJobQuoteDictionary.Keys) {
                        JobQuote q = vendorJobQuoteDictionary[k];
                        if (q == jobQuote) {
                            vendor = k;
                            break;
                        }
                    }
                }

                return vendor;
            }
        }

        public WindFramingType MinWindFramingType {
            get { return jobData.MinWindFramingType; }
            set {
                AssertWritable();
                jobData.MinWindFramingType = value;
            }
        }

        /// <summary>
        /// Keeps only the calendar day. A value with a 14:30 time of day is stored as midnight of
        /// that day, while null clears the date.
        /// </summary>
        public DateTime? DeliveryDate {
            get { return jobData.DeliveryDate; }
            set {
                AssertWritable();
                if (value.HasValue) {
                    jobData.DeliveryDate = value.Value.Date;
                }
                else {
                    jobData.DeliveryDate = value;
                }
            }
        }

        public JobCompanyInfoCollection JobCompanyInfoCollection {
            get { return jobCompanyInfoCollection; }
            set {
                AssertWritable();
                jobCompanyInfoCollection = value;
            }
        }

        public JobCustomerPrices JobCustomerPrices {
            get { return jobCustomerPrices; }
            set { jobCustomerPrices = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Activate and Deactivate only flip the flag and raise no events. The flag matters only to
        /// the BuildingCode setter's seismic-zone correction.
        /// </summary>
        public void Activate() {
            if (!active) {
                active = true;
            }
        }

        public void Deactivate() {
            if (active) {
                active = false;
            }
        }

        /// <summary>
        /// The result comes from jobStatus alone: true for Complete, Inactive or SentToVendor. The
        /// local variable shadows the isReadOnly field and leaves it untouched.
        /// </summary>
        public bool IsReadOnlyToUser(Person user) {
            bool isReadOnly =
                jobStatus == JobStatus.Complete ||
                jobStatus == JobStatus.Inactive ||
                jobStatus == JobStatus.SentToVendor;

            return isReadOnly;
        }

        /// <summary>
        /// Prefers the first building marked Main, then the first building in the list, and returns
        /// null only when the list is empty.
        /// </summary>
        public JobBuilding GetMainBuilding() {
            foreach (JobBuilding jobBuilding in buildings) {
                if (jobBuilding.RelationshipType == BuildingRelationshipType.Main) {
                    return jobBuilding;
                }
            }

            return (buildings.Count > 0 ? buildings[0] : null);
        }

        /// <summary>
        /// Adds the FloorArea of each building, skipping entries whose Building is null. An empty
        /// job gives 0.
        /// </summary>
        public double GetTotalFloorArea() {
            double floorArea = 0;
            foreach (JobBuilding jobBuilding in buildings) {
                if (jobBuilding.Building != null) {
                    floorArea += jobBuilding.Building.FloorArea;
                }
            }

            return floorArea;
        }

        /// <summary>
        /// Whether any of the buildings in the job has an overhead crane.
        /// </summary>
        /// <returns>Whether any of the buildings in the job has an overhead crane.</returns>
        public bool HasAnyCrane() {
            foreach (JobBuilding jobBuilding in buildings) {
                // Entries without a Building object are skipped instead of failing.
                if (jobBuilding.Building != null && jobBuilding.Building.HasCrane) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Total number of mezzanines in the building.
        /// </summary>
        /// <returns>Total number of mezzanines in the building.</returns>
        public int GetMezzanineCount() {
            int mezzanineCount = 0;
            // Despite the summary, this counts across every building in the job that has a
            // Building object.
            foreach (JobBuilding jobBuilding in buildings) {
                if (jobBuilding.Building != null) {
                    mezzanineCount += jobBuilding.Building.Mezzanines.Count;
                }
            }

            return mezzanineCount;
        }

        /// <summary>
        /// Example: a floor area of 1000 falls in the second band, for a base of 1500; calculations
        /// add 500, making 2000. A crane raises markup to 0.75, giving 2000 + 1500 = 3500. The
        /// result is rounded up to a multiple of 50, which 3500 already is.
        /// </summary>
        public decimal GetEngineeringPrice(bool withCalculations) {
            decimal basePrice = GetEngineeringBaseCost(GetTotalFloorArea());
            if (withCalculations) {
                basePrice += 500M;
            }

            // Markup starts at 50% and can reach 100% with both a crane and a mezzanine, so price
            // ranges from 1.5 to 2 times the base before rounding.
            decimal markup = 0.5M;
            if (HasAnyCrane()) {
                markup += 0.25M;
            }

            if (GetMezzanineCount() > 0) {
                markup += 0.25M;
            }

            decimal rawPrice = basePrice + basePrice * markup;
            // Always rounds up to the next multiple of 50. For example, a no-calculation,
            // no-extras job under the first threshold gives 750 × 1.5 = 1125, and 1125 / 50 = 22.5
            // rounds up to 23, for a price of 1150.
            decimal price = Math.Ceiling(rawPrice / 50) * 50;
            return price;
        }

        /// <summary>
        /// Step table over floor area in the same units as Building.FloorArea, with each bound
        /// inclusive. Beyond the last bound the cost grows linearly from 2000 at that bound, so an
        /// area of 3000 gives about 2000 × 3000 / 2322.483 ≈ 2583.44.
        /// </summary>
        private static decimal GetEngineeringBaseCost(double floorArea) {
            if (floorArea <= 928.9374969600001) {
                return 750.0M;
            }

            if (floorArea <= 1393.4526969600001) {
                return 1500.0M;
            }

            if (floorArea <= 1857.9678969600002) {
                return 1750.0M;
            }

            if (floorArea <= 2322.4830969600002) {
                return 2000.0M;
            }

            // Computed in double and then converted to decimal, so the tail of the result can
            // carry double rounding.
            return (decimal) (2000.0 * floorArea / 2322.4830969600002);
        }

        /// <summary>
        /// Builds one accumulated layer collection per vendor key with all buildings selected. If
        /// any building lacks pricing for one of those vendors, the inner call throws and no
        /// dictionary is returned.
        /// </summary>
        public Dictionary<Vendor, BuildingPricesCollection>
                GetAccumulatedVendorBuildingPricesLayers(
                        bool includeBuildings, bool includeMezzanines) {
            Dictionary<Vendor, BuildingPricesCollection> vendorBuildingPricesLayersDictionary =
                    new Dictionary<Vendor, BuildingPricesCollection>();
            foreach (Vendor vendor in vendorJobQuoteDictionary.Keys) {
                vendorBuildingPricesLayersDictionary[vendor] =
                        GetAccumulatedBuildingsPricesLayers(
                                vendor, includeBuildings, includeMezzanines);
            }

            return vendorBuildingPricesLayersDictionary;
        }

        /// <summary>
        /// Selects all buildings with -2. Mezzanines pass -2 for all, or -1, which never equals a
        /// mezzanine position (those start at 0), so no mezzanine is added.
        /// </summary>
        public BuildingPricesCollection GetAccumulatedBuildingsPricesLayers(
                Vendor vendor, bool includeBuildings, bool includeMezzanines) {
            BuildingPricesCollection accumulatedBuildingPricesLayers =
                    GetAccumulatedBuildingsPricesLayers(
                            vendor,
                            includeBuildings,
                            -2,
                            includeMezzanines ? -2 : -1);

            return accumulatedBuildingPricesLayers;
        }

        /// <summary>
        /// A buildingIndex or mezzanineIndex of -2 selects every building or mezzanine, and any
        /// other value selects only that zero-based position. The result holds one summed
        /// BuildingPrices for each layer index, in layer order.
        /// </summary>
        public BuildingPricesCollection GetAccumulatedBuildingsPricesLayers(
                Vendor vendor, bool includeBuildings, int buildingIndex, int mezzanineIndex) {
            BuildingPricesCollection accumulatedBuildingPricesLayers =
                    new BuildingPricesCollection();

            // With no buildings the returned collection is empty and no project fees are added.
            if (buildings.Count > 0) {
                // The layer count is taken from the first building's own layers even in the vendor
                // path. Every building, vendor entry and mezzanine read below must therefore hold
                // at least that many layers.
                int layerCount = buildings[0].BuildingPricesLayers.Count;
                for (int layerIndex = 0; layerIndex < layerCount; layerIndex++) {
                    BuildingPrices accumulatedBuildingPrices = new BuildingPrices();
                    int index = 0;
                    foreach (JobBuilding jobBuilding in buildings) {
                        // A non-null vendor makes each building contribute its prices for that
                        // vendor. A null vendor uses the layers stored directly on JobBuilding.
                        if (vendor != null) {
                            JobBuildingVendorPrices jobBuildingVendorPrices;
                            if (jobBuilding.VendorBuildingPricesDictionary.TryGetValue(
                                        vendor, out jobBuildingVendorPrices)) {
                                // Building and wrap-corner prices are added only when
                                // includeBuildings is set and this building is selected.
                                if (includeBuildings
                                    && (buildingIndex == -2
                                        || buildingIndex == index)) {
                                    accumulatedBuildingPrices +=
                                            jobBuildingVendorPrices.BuildingPricesLayers[layerIndex];

                                    if (jobBuildingVendorPrices
                                                    .WrapCornerVendorPricesDictionary != null) {
                                        foreach (JobWrapCornerVendorPrices
                                                jobWrapCornerVendorPrices in
                                                jobBuildingVendorPrices
                                                        .WrapCornerVendorPricesDictionary
                                                        .Values) {
                                            // Wrap-corner layers are skipped when absent or
                                            // shorter than layerIndex, unlike building and
                                            // mezzanine layers, which are indexed directly.
                                            if (jobWrapCornerVendorPrices
                                                                .BuildingPricesLayers != null
                                                && layerIndex < jobWrapCornerVendorPrices
                                                        .BuildingPricesLayers.Count) {
                                                accumulatedBuildingPrices +=
                                                        jobWrapCornerVendorPrices
                                                                .BuildingPricesLayers[layerIndex];
                                            }
                                        }
                                    }
                                }

                                // Mezzanines depend only on the building selection, not on
                                // includeBuildings, so includeBuildings false still yields
                                // mezzanine-only totals.
                                if (buildingIndex == -2
                                    || buildingIndex == index) {
                                    int mezzanineIndexOriginal = 0;
                                    foreach (JobMezzanineVendorPrices jobMezzanineVendorPrices in
                                            jobBuildingVendorPrices
                                                    .JobMezzanineVendorPricesCollection) {
                                        if (mezzanineIndex == -2
                                            || mezzanineIndex == mezzanineIndexOriginal) {
                                            accumulatedBuildingPrices +=
                                                    jobMezzanineVendorPrices
                                                            .BuildingPricesLayers[layerIndex];
                                        }

                                        mezzanineIndexOriginal++;
                                    }
                                }
                            }
                            else {
                                // A single building without an entry for the vendor aborts the
                                // whole accumulation.
                                throw new Exception(
                                        "No pricing found for vendor " + vendor.Name + ".");
                            }
                        }
                        else {
                            // Same selection rules as the vendor path, applied to the building's
                            // own price layers.
                            if (includeBuildings
                                && (buildingIndex == -2
                                    || buildingIndex == index)) {
                                accumulatedBuildingPrices +=
                                        jobBuilding.BuildingPricesLayers[layerIndex];

                                if (jobBuilding.WrapCornerVendorPricesDictionary != null) {
                                    foreach (JobWrapCornerVendorPrices jobWrapCornerVendorPrices in
                                            jobBuilding
                                                    .WrapCornerVendorPricesDictionary
                                                    .Values) {
                                        if (jobWrapCornerVendorPrices.BuildingPricesLayers
                                                            != null
                                            && layerIndex < jobWrapCornerVendorPrices
                                                    .BuildingPricesLayers.Count) {
                                            accumulatedBuildingPrices +=
                                                    jobWrapCornerVendorPrices.BuildingPricesLayers
                                                            [layerIndex];
                                        }
                                    }
                                }
                            }

                            if (buildingIndex == -2
                                || buildingIndex == index) {
                                // Here a missing mezzanine collection just means no mezzanine
                                // prices are added.
                                if (jobBuilding.JobMezzanineVendorPricesCollection != null) {
                                    int mezzanineIndexOriginal = 0;
                                    foreach (JobMezzanineVendorPrices jobMezzanineVendorPrices in
                                            jobBuilding.JobMezzanineVendorPricesCollection) {
                                        if (mezzanineIndex == -2
                                            || mezzanineIndex == mezzanineIndexOriginal) {
                                            accumulatedBuildingPrices +=
                                                    jobMezzanineVendorPrices
                                                            .BuildingPricesLayers[layerIndex];
                                        }

                                        mezzanineIndexOriginal++;
                                    }
                                }
                            }
                        }

                        // Advances for every building, selected or not, so index always matches
                        // the building's position in the list.
                        index++;
                    }

                    // Runs once per layer after all buildings are summed. Project fees join only
                    // the all-buildings total.
                    AddProjectFeesLayer(
                            vendor,
                            includeBuildings,
                            buildingIndex,
                            layerIndex,
                            layerCount,
                            accumulatedBuildingPrices);

                    accumulatedBuildingPricesLayers.Add(accumulatedBuildingPrices);
                }
            }

            return accumulatedBuildingPricesLayers;
        }

        /// <summary>
        /// Adds the quote's fee layer to pricesLayer in place. It does nothing unless
        /// includeBuildings is set and all buildings (-2) are selected.
        /// </summary>
        private void AddProjectFeesLayer(
                Vendor vendor, bool includeBuildings, int buildingIndex, int layerIndex,
                int layerCount, BuildingPrices pricesLayer) {
            if (!includeBuildings || buildingIndex != -2) {
                return;
            }

            // The local jobQuote shadows the field. For a null vendor the job's own quote is used,
            // otherwise TryGetValue replaces it with the vendor's quote.
            JobQuote jobQuote = this.jobQuote;
            // A vendor with no quote in the dictionary adds no fees; this is not an error.
            if (vendor != null && !vendorJobQuoteDictionary.TryGetValue(vendor, out jobQuote)) {
                return;
            }

            if (jobQuote == null || jobQuote.ProjectFeesPricesLayers.Count == 0) {
                return;
            }

            // The quote must carry exactly one fee layer per building layer. For example, 3
            // building layers against 2 fee layers throws, while 0 fee layers is skipped above.
            if (jobQuote.ProjectFeesPricesLayers.Count !=
                layerCount) {
                throw new ApplicationException(
                        "Project fees price layer count " +
                        jobQuote.ProjectFeesPricesLayers.Count +
                        " does not match building layer count " +
                        layerCount + ".");
            }

            pricesLayer.Add(jobQuote.ProjectFeesPricesLayers[layerIndex]);
        }

        /// <summary>
        /// Revision 0 takes the sales person's current markups, and later revisions take those
        /// stored on jobQuote. The matching object must therefore be non-null for the revision in
        /// use.
        /// </summary>
        public List<JobMarkup> GetJobMarkupLayers() {
            List<JobMarkup> markups;
            if (revision > 0) {
                markups = jobQuote.GetJobMarkupLayers();
            }
            else {
                markups = salesPerson.GetJobMarkupLayers();
            }

            return markups;
        }

        /// <summary>
        /// The two flags act independently. All job fields are set through their properties, so
        /// AssertWritable and change events apply.
        /// </summary>
        public void SetSiteZipCodeData(
                ZipCode zipCode, bool updateAddressFields, bool updateJobFields) {
            if (updateAddressFields) {
                sitePerson.Address.SetZipCodeData(zipCode);
            }

            if (updateJobFields) {
                // BuildingCode goes first because it may correct SeismicZone on an active job. The
                // next line then overwrites that correction with the ZIP code's own zone.
                BuildingCode = zipCode.BuildingCode;
                SeismicZone = zipCode.SeismicZone;
                MinWindFramingType = zipCode.State.MinWindFramingType;
            }
        }

        /// <summary>
        /// Sets the seismic coefficient and wind speed, and gives every building the ZIP code's
        /// snow load. Each entry is expected to have a non-null Building.
        /// </summary>
        public void SetLoadDataFallback(ZipCode zipCode) {
            SeismicCoefficient = zipCode.SeismicCoefficient;
            WindSpeed = zipCode.WindSpeed;
            foreach (JobBuilding jobBuilding in buildings) {
                Building building = jobBuilding.Building;
                building.GroundSnowLoad = zipCode.SnowLoad;
            }
        }

        /// <summary>
        /// The seismic coefficient always comes from SeismicSa02. Wind speed is replaced only when
        /// a value is present; otherwise the current one is kept.
        /// </summary>
        public void SetLocationLoadData(LocationLoad locationLoad) {
            SeismicCoefficient = locationLoad.SeismicSa02;
            if (locationLoad.WindSpeed.HasValue) {
                WindSpeed = locationLoad.WindSpeed.Value;
            }

            foreach (JobBuilding jobBuilding in buildings) {
                Building building = jobBuilding.Building;
                // A measured ground snow value wins and clears the estimate flag. A case-study
                // location gets the fixed constant and is flagged as an estimate. With neither,
                // the building's snow fields stay unchanged.
                if (locationLoad.GroundSnow.HasValue) {
                    building.SnowLoadIsCaseStudyEstimate = false;
                    building.GroundSnowLoad = locationLoad.GroundSnow.Value;
                }
                else if (locationLoad.IsSnowCaseStudy) {
                    building.GroundSnowLoad = 391.41492424398984;
                    building.SnowLoadIsCaseStudyEstimate = true;
                }
            }
        }

        /// <summary>
        /// Double dispatch: Accept calls the Visit overload that matches the user's runtime type,
        /// and the checker then holds the answer. A null user is never authorized.
        /// </summary>
        public bool IsUserAuthorizedToOpen(Person user) {
            if (user == null) {
                return false;
            }

            JobAuthorizationChecker visitor = new JobAuthorizationChecker(this);
            user.Accept(visitor);
            return visitor.Authorized;
        }

        /// <summary>
        /// Public trigger for JobCompanyVarOverridesChanged. Job itself does not watch the company
        /// info collection, so code that edits overrides calls this.
        /// </summary>
        public void NotifyJobCompanyVarOverridesChanged() {
            OnJobCompanyVarOverridesChanged(null);
        }

        /// <summary>
        /// True as soon as any company info entry holds at least one variable override; false for
        /// an empty collection.
        /// </summary>
        public bool HasJobCompanyVarOverrides() {
            bool hasJobCompanyVarOverrides = false;

            foreach (JobCompanyInfo jobCompanyInfo in jobCompanyInfoCollection) {
                if (jobCompanyInfo.JobCompanyVarOverrides.Count > 0) {
                    hasJobCompanyVarOverrides = true;
                    break;
                }
            }

            return hasJobCompanyVarOverrides;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// A null oldJob counts as unchanged. Otherwise both jobs' sales persons and their
        /// employers must be non-null, and their employer LogicalIds are compared.
        /// </summary>
        public static bool HasDealerChanged(Job oldJob, Job job) {
            bool hasDealerChanged = oldJob != null &&
                                    job.SalesPerson.Employer.LogicalId !=
                                    oldJob.SalesPerson.Employer.LogicalId;

            return hasDealerChanged;
        }

        /// <summary>
        /// Stops at the first building reporting insulation. Each entry is expected to have a
        /// Building object.
        /// </summary>
        public bool HasInsulation() {
            bool hasInsulation = false;

            // Check if buildings have insulation.
            foreach (JobBuilding jobBuilding in Buildings) {
                if (jobBuilding.Building.HasInsulation()) {
                    hasInsulation = true;
                    break;
                }
            }

            return hasInsulation;
        }

        /// <summary>
        /// Joins JobNumber and the customer folder name with an underscore, then passes the result
        /// through GetSafeFilename. Customer must be set.
        /// </summary>
        public string GetFolderName() {
            string folderName = string.Format(
                    "{0}_{1}",
                    JobNumber,
                    GetCustomerFolderName());
            folderName = StringUtil.GetSafeFilename(folderName, "");
            return folderName;
        }

        /// <summary>
        /// Each name part has its spaces removed and its case normalized before joining. For
        /// example, "van dyke" becomes "Vandyke", so first and last name run together with no
        /// separator.
        /// </summary>
        public string GetCustomerFolderName() {
            string firstName = FormatNameForFolder(Customer.FirstName);
            string lastName = FormatNameForFolder(Customer.LastName);

            string customerFolder = firstName + lastName;
            customerFolder = StringUtil.GetSafeFilename(customerFolder, "");
            return customerFolder;
        }

        /// <summary>
        /// Null, empty or all-space input gives an empty string. Otherwise the first character is
        /// uppercased and the rest lowercased, using the current culture's casing rules.
        /// </summary>
        private static string FormatNameForFolder(string name) {
            if (string.IsNullOrEmpty(name)) {
                return string.Empty;
            }

            string noSpaces = name.Replace(" ", "");
            if (string.IsNullOrEmpty(noSpaces)) {
                return string.Empty;
            }

            return char.ToUpper(noSpaces[0]) + noSpaces.Substring(1).ToLower();
        }

        /// <summary>
        /// Two nulls are equal, and exactly one null is not. Id, LogicalId, Revision, ValidStart,
        /// ValidEnd, ModifiedByPerson, JobCustomerPrices and the active and read-only flags are not
        /// compared. SeismicCoefficient and WindSpeed are compared approximately.
        /// </summary>
        public static bool AreValuesEqual(Job a, Job b) {
            if (a == null && b == null) {
                return true;
            }

            if (a == null || b == null) {
                return false;
            }

            bool areValuesEqual = Customer.AreReferencesEqual(a.Customer, b.Customer)
                                  && Customer.AreValuesEqual(a.Customer, b.Customer)
                                  && Person.AreReferencesEqual(a.SalesPerson, b.SalesPerson)
                                  && Person.AreReferencesEqual(a.AssignedPerson, b.AssignedPerson)
                                  && Person.AreReferencesEqual(a.SplitSalesPerson, b.splitSalesPerson)
                                  && a.SplitSalesPersonAmount == b.SplitSalesPersonAmount
                                  && Comparer.AreEqual(a.CreateDate, b.CreateDate)
                                  && a.Locked == b.Locked
                                  && a.JobNumber == b.JobNumber
                                  && a.JobStatus == b.JobStatus
                                  && a.ProjectName == b.ProjectName

                                  && Person.AreReferencesEqual(a.SitePerson, b.SitePerson)
                                  && Person.AreValuesEqual(a.SitePerson, b.SitePerson)

                                  && FileNode.AreReferencesEqual(a.RootDirectory, b.RootDirectory)
                                  && FileNode
                                          .AreReferencesEqual(a.SharedDirectory, b.SharedDirectory)
                                  && a.BuildingCode == b.BuildingCode
                                  && a.SeismicZone == b.SeismicZone
                                  &&
                                  Comparer.AreApproxEqual(a.SeismicCoefficient, b.SeismicCoefficient)
                                  && a.WindExposure == b.WindExposure
                                  && Comparer.AreApproxEqual(a.WindSpeed, b.WindSpeed)
                                  && a.DrawingCertification == b.DrawingCertification
                                  && a.MeasurementsSystem == b.MeasurementsSystem
                                  && JobQuote.AreValuesEqual(a.JobQuote, b.JobQuote)
                                  && a.JobType == b.JobType
                                  && VendorJobQuoteDictionary.AreValuesEqual(
                                          a.VendorJobQuoteDictionary, b.VendorJobQuoteDictionary)

                                  && BomSheet.AreValueEqual(a.BomSheet, b.BomSheet)

                                  && AccessoryQuantityCollection.AreValuesEqual(a.AccessoryQuantityCollection, b.AccessoryQuantityCollection)
                                  && ChangeOrderCollection.AreValuesEqual(a.ChangeOrderCollection, b.ChangeOrderCollection)
                                  && JobData.AreValuesEqual(a.JobData, b.JobData)
                                  && JobCompanyInfoCollection.AreValuesEqual(
                                          a.JobCompanyInfoCollection, b.JobCompanyInfoCollection);

            // Buildings are compared only after everything else matched, pairwise by position. The
            // same buildings in a different order count as unequal.
            if (areValuesEqual) {
                if (a.Buildings.Count == b.Buildings.Count) {
                    for (int i = 0; i < a.Buildings.Count; i++) {
                        if (!JobBuilding.AreValuesEqual(a.Buildings[i], b.Buildings[i])) {
                            areValuesEqual = false;
                            break;
                        }
                    }
                }
                else {
                    areValuesEqual = false;
                }
            }

            return areValuesEqual;
        }

        #endregion

        /// <summary>
        /// Shows the type name with the identity fields and job number, which is enough to tell
        /// revisions apart in logs.
        /// </summary>
        public override string ToString() {
            return string.Format(
                    "{0} id = {1}, logicalId = {2}, revision = {3}, jobNumber = {4}",
                    GetType().Name,
                    id,
                    logicalId,
                    revision,
                    jobNumber);
        }

        #region Protected members

        /// <summary>
        /// Called at the top of each guarded setter, so a frozen job rejects the edit before any
        /// field or event is touched.
        /// </summary>
        protected void AssertWritable() {
            if (isReadOnly) {
                throw new NotSupportedException("The object is readonly");
            }
        }

        /// <summary>
        /// Each On method invokes its event only when it has subscribers, passing this job as the
        /// sender.
        /// </summary>
        protected virtual void OnCustomerInstanceChanged(CustomerChangedEventArgs e) {
            if (CustomerInstanceChanged != null) {
                CustomerInstanceChanged(this, e);
            }
        }

        protected virtual void OnSitePersonInstanceChanged(EventArgs e) {
            if (SitePersonInstanceChanged != null) {
                SitePersonInstanceChanged(this, e);
            }
        }

        protected virtual void OnJobStatusChanged(EventArgs e) {
            if (JobStatusChanged != null) {
                JobStatusChanged(this, e);
            }
        }

        protected virtual void OnBuildingCodeChanged(EventArgs e) {
            if (BuildingCodeChanged != null) {
                BuildingCodeChanged(this, e);
            }
        }

        protected virtual void OnLockedChanged(EventArgs e) {
            if (LockedChanged != null) {
                LockedChanged(this, e);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Excluded from serialization like the other events, so views must subscribe again after a
        /// job is deserialized.
        /// </summary>
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized] public event EventHandler CustomerZipCodeChanged;
        [field: NonSerialized] public event EventHandler SitePersonZipCodeChanged;

        [field: NonSerialized] public event EventHandler JobCompanyVarOverridesChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        protected virtual void OnCustomerZipCodeChanged(EventArgs e) {
            if (CustomerZipCodeChanged != null) {
                CustomerZipCodeChanged(this, e);
            }
        }

        protected virtual void OnSitePersonZipCodeChanged(EventArgs e) {
            if (SitePersonZipCodeChanged != null) {
                SitePersonZipCodeChanged(this, e);
            }
        }

        protected virtual void OnJobCompanyVarOverridesChanged(EventArgs e) {
            if (JobCompanyVarOverridesChanged != null) {
                JobCompanyVarOverridesChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// These two handlers are attached by SetCustomer and SetSitePerson. They re-raise the held
        /// object's ZIP code change as the job's own event.
        /// </summary>
        private void customer_ZipCodeChanged(object sender, EventArgs e) {
            OnCustomerZipCodeChanged(e);
        }

        private void sitePerson_ZipCodeChanged(object sender, EventArgs e) {
            OnSitePersonZipCodeChanged(e);
        }

        /// <summary>
        /// Assigning the same instance is a no-op with no event. Otherwise the handler is moved
        /// from the old customer to the new one, so a replaced customer no longer raises events
        /// through this job.
        /// </summary>
        private void SetCustomer(Customer value, bool updateSitePersonIfMatching) {
            if (customer == value) {
                return;
            }

            if (customer != null) {
                customer.ZipCodeChanged -= customer_ZipCodeChanged;
            }

            Customer previousCustomer = customer;
            customer = value;
            if (customer != null) {
                customer.ZipCodeChanged += customer_ZipCodeChanged;
            }

            // When the new customer has the same non-empty LogicalId as the site person, it
            // becomes the site person too. The SitePerson setter then calls back into the Customer
            // setter, which stops at the same-instance check.
            if (updateSitePersonIfMatching && value != null && value.LogicalId != Guid.Empty &&
                value.LogicalId == SitePerson.LogicalId) {
                SitePerson = value;
            }

            // Subscribers receive both the previous and the new customer, either of which may be
            // null.
            OnCustomerInstanceChanged(new CustomerChangedEventArgs(previousCustomer, value));
        }

        /// <summary>
        /// Mirrors SetCustomer. The ZIP code handler moves to the new person, and the same-instance
        /// check stops the mutual Customer and SitePerson updates from recursing.
        /// </summary>
        private void SetSitePerson(Person value, bool updateCustomerIfMatching) {
            if (sitePerson == value) {
                return;
            }

            if (sitePerson != null) {
                sitePerson.ZipCodeChanged -= sitePerson_ZipCodeChanged;
            }

            sitePerson = value;
            if (sitePerson != null) {
                sitePerson.ZipCodeChanged += sitePerson_ZipCodeChanged;
            }

            // Syncs back to Customer only when the new site person is itself a Customer with a
            // non-empty LogicalId equal to the current customer's.
            if (updateCustomerIfMatching && value != null && value.LogicalId != Guid.Empty &&
                customer != null && value.LogicalId == Customer.LogicalId && value is Customer) {
                Customer = (Customer) value;
            }

            OnSitePersonInstanceChanged(null);
            OnPropertyChanged(new PropertyChangedEventArgs("SitePerson"));
        }

        #region IRevisionable Members

        public bool IsReadOnly {
            get { return isReadOnly; }
        }

        /// <summary>
        /// Returns the previous flag so a caller can restore it later. With applyToChildren, the
        /// flag cascades through the held customer, directories, site person, buildings, quotes,
        /// BOM sheet, accessory quantities, job data and company info.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            bool isReadOnlyOriginal = this.isReadOnly;
            this.isReadOnly = isReadOnly;

            if (applyToChildren) {
                if (customer != null) {
                    customer.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                if (rootDirectory != null) {
                    rootDirectory.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                if (sharedDirectory != null) {
                    sharedDirectory.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                // Skipped when the site person is the customer object, which was already handled
                // above.
                if (sitePerson != null && sitePerson != customer) {
                    sitePerson.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                foreach (JobBuilding jobBuilding in buildings) {
                    jobBuilding.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                if (jobQuote != null) {
                    jobQuote.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                foreach (JobQuote jq in vendorJobQuoteDictionary.Values) {
                    jq.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                if (bomSheet != null) {
                    bomSheet.SetIsReadOnly(isReadOnly, applyToChildren);
                }

                accessoryQuantityCollection.SetIsReadOnly(isReadOnly, applyToChildren);

                jobData.SetIsReadOnly(isReadOnly, applyToChildren);

                jobCompanyInfoCollection.SetIsReadOnly(isReadOnly, applyToChildren);
            }

            return isReadOnlyOriginal;
        }

        /// <summary>
        /// The copy carries the source's read-only flags, so the whole new graph is unlocked
        /// afterwards. Id, LogicalId and Revision are copied as they are.
        /// </summary>
        public IRevisionable CreateNewRevision() {
            Job job = new Job();
            job.CopyFrom(this);
            job.SetIsReadOnly(false, true);
            return job;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Deep copy through a fresh GraphCloneContext. Objects shared within the source graph stay
        /// shared in the clone, and the read-only flag is copied as well.
        /// </summary>
        public object Clone() {
            Job clone = new Job();
            clone.CopyFrom(this);
            return clone;
        }

        private void CopyFrom(Job from) {
            CopyFrom(new GraphCloneContext(), from);
        }

        #endregion

        #region IGraphCloneable Members

        /// <summary>
        /// The clone is registered before its fields are copied, so a cycle leading back to this
        /// job resolves to the same clone instead of recursing without end.
        /// </summary>
        public IGraphCloneable GraphClone(GraphCloneContext context) {
            Job clone = (Job) context.GetClone(this);
            if (clone == null) {
                clone = new Job();
                context.RegisterClone(this, clone);

                clone.CopyFrom(context, this);
            }

            return clone;
        }

        /// <summary>
        /// Writes fields directly, so no AssertWritable check or property event fires. Customer and
        /// site person go through their setters with sync disabled so each keeps its own cloned
        /// instance and ZIP code subscription.
        /// </summary>
        private void CopyFrom(GraphCloneContext context, Job from) {
            id = from.id;
            logicalId = from.logicalId;
            revision = from.revision;
            validStart = from.validStart;
            validEnd = from.validEnd;
            createDate = from.createDate;
            locked = from.locked;
            salesPerson = (PersonnelT) context.GraphClone(from.salesPerson);
            assignedPerson = (PersonnelT) context.GraphClone(from.assignedPerson);
            splitSalesPerson = (PersonnelT) context.GraphClone(from.splitSalesPerson);
            splitSalesPersonAmount = from.splitSalesPersonAmount;
            modifiedByPerson = (Person) context.GraphClone(from.modifiedByPerson);
            SetCustomer((Customer) context.GraphClone(from.customer), false);
            SetSitePerson((Person) context.GraphClone(from.sitePerson), false);
            jobNumber = from.jobNumber;
            jobStatus = from.jobStatus;
            rootDirectory = (FileNode) context.GraphClone(from.rootDirectory);
            sharedDirectory = (FileNode) context.GraphClone(from.sharedDirectory);
            projectName = from.projectName;

            // Appends to the target's list, which is empty on the fresh Job that every caller
            // creates.
            foreach (JobBuilding jobBuilding in from.buildings) {
                buildings.Add((JobBuilding) context.GraphClone(jobBuilding));
            }

            buildingCode = from.buildingCode;
            seismicZone = from.seismicZone;
            seismicCoefficient = from.seismicCoefficient;
            windExposure = from.windExposure;
            windSpeed = from.windSpeed;
            drawingCertification = from.drawingCertification;
            measurementsSystem = from.measurementsSystem;
            jobQuote = (JobQuote) context.GraphClone(from.jobQuote);
            jobType = from.jobType;
            vendorJobQuoteDictionary =
                    (VendorJobQuoteDictionary) context.GraphClone(from.vendorJobQuoteDictionary);
            bomSheet = (BomSheet) context.GraphClone(from.bomSheet);
            accessoryQuantityCollection =
                    (AccessoryQuantityCollection) context.GraphClone(
                            from.accessoryQuantityCollection);
            changeOrderCollection =
                    (ChangeOrderCollection) context.GraphClone(from.changeOrderCollection);
            jobData = (JobData) context.GraphClone(from.jobData);
            jobCompanyInfoCollection =
                    (JobCompanyInfoCollection) context.GraphClone(from.jobCompanyInfoCollection);
            jobCustomerPrices = (JobCustomerPrices) context.GraphClone(from.jobCustomerPrices);

            // Copied last, so the clone is frozen only if the source was. The direct field writes
            // above do not depend on this flag.
            active = from.active;
            isReadOnly = from.isReadOnly;
        }

        #endregion

        /// <summary>
        /// Visitor used by IsUserAuthorizedToOpen. Authorized stays false unless a Visit overload
        /// sets it.
        /// </summary>
        private class JobAuthorizationChecker : IPersonVisitor {
            private Job job;
            private bool authorized;

            public JobAuthorizationChecker(Job job) {
                this.job = job;
            }

            public bool Authorized {
                get { return authorized; }
            }

            public void Visit(Person person) {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Personnel are authorized by the result of the sales person's employer's
            /// IsThisOrParent check against the visiting person's employer. A job with no sales
            /// person authorizes nobody.
            /// </summary>
            public void Visit(PersonnelT personnel) {
                if (job.SalesPerson == null) {
                    authorized = false;
                }
                else {
                    CompanyT company = job.SalesPerson.Employer;
                    authorized = company.IsThisOrParent(personnel.Employer);
                }
            }

            public void Visit(Customer customer) {
                // Check if authorized by job ownership, implying that the job belongs to
                // the current user.
                if (job.Customer == null) {
                    // A job with no customer cannot be opened by any customer through this check.
                    authorized = false;
                }
                else {
                    // Matching is by LogicalId, so a customer object other than the one the job
                    // holds still qualifies if the ids agree.
                    authorized = job.Customer.LogicalId == customer.LogicalId;
                }
            }
        }
    }
}
