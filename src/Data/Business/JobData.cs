/*
 * Holds the order details of one job: notes, price adjustments, rush approvals, wind and load
 * strings, delivery and mailing contacts, and building colors. Its setters refuse changes once the
 * object is marked read-only. Only the note, tag, price and two flag setters raise Changed; the
 * other setters just check writability and store the value. AreValuesEqual compares two jobs field
 * by field, handing prices, dates, line items, vendor and addresses to their own comparers. Clone,
 * GraphClone and CreateNewRevision all go through one copy routine that graph-clones the line
 * items, vendor and addresses through a shared GraphCloneContext and shares every other reference.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business {
    [Serializable]
    public class JobData : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable {
        /// <summary>
        /// Identity of the job. Every clone path copies it, but AreValuesEqual leaves it out, so
        /// two jobs with different ids can still compare equal.
        /// </summary>
        private Guid id;
        /// <summary>
        /// The three note strings and tags start as empty strings and their setters reject null, so
        /// readers can use them without a null check. The text fields further down default to null
        /// and accept it.
        /// </summary>
        private string notesToCustomer = string.Empty;
        private string notesToAdmin = string.Empty;
        private string notesToRootAdmin = string.Empty;
        private string tags = string.Empty;
        private decimal extraItemsPrice = decimal.Zero;
        private decimal feesDiscount = decimal.Zero;
        private bool includeFoundationPlans = false;
        private bool loadReductionAllowed = true;
        /// <summary>
        /// Created eagerly, so a newly constructed job already has a collection that SetIsReadOnly
        /// can propagate to and that CopyFrom can graph-clone.
        /// </summary>
        private LineItemQuantityCollection lineItemQuantityCollection = new LineItemQuantityCollection();
        /// <summary>
        /// Both dates default to DateTimeUtil.SqlDateTimeMin instead of DateTime.MinValue. Code
        /// that tests for an unset date must compare against that value.
        /// </summary>
        private DateTime orderBy = ALTENOR.Presentation.DateTimeUtil.SqlDateTimeMin;
        private DateTime pricesEffectiveDate = ALTENOR.Presentation.DateTimeUtil.SqlDateTimeMin;
        private WindFramingType minWindFramingType = WindFramingType.None;
        /// <summary>
        /// This date and the nullable dates below use null to mean not set, unlike orderBy and
        /// pricesEffectiveDate.
        /// </summary>
        private DateTime? deliveryDate = null;
        /// <summary>
        /// AreValuesEqual compares the vendor by logical id, and copying graph-clones it. The
        /// colors, by contrast, are shared by reference.
        /// </summary>
        private Vendor preferredVendor = null;
        private bool rushJob = false;
        private string rushJobNotes = null;
        private DateTime? rushDrawingDate = null;
        private string rushDrawingDateApprovedBy = null;
        private DateTime? rushDrawingDateApprovedOn = null;
        private DateTime? rushDeliveryDate = null;
        private string rushDeliveryDateApprovedBy = null;
        private DateTime? rushDeliveryDateApprovedOn = null;
        private string nameOnDrawings = null;
        private string detailingNotes = null;
        private string buildingCode = null;
        private string wind = null;
        private string windExposure = null;
        private string roofCollateralLoad = null;
        private string roofLiveLoad = null;
        private string roofDeadLoad = null;
        private string groundSnow = null;
        private string seismicZone = null;
        private string additionalLoads = null;
        private string deliveryAddressName = null;
        private Address deliveryAddress = null;
        private string deliveryTelephone = null;
        private string deliveryCell = null;
        private string mailingAddressName = null;
        private Address mailingAddress = null;
        private bool progressPayment = false;
        /// <summary>
        /// CopyFrom assigns the color references as they are, so a clone shares the same
        /// BuildingColor and FrameColor instances with its source.
        /// </summary>
        private BuildingColor wallColor = null;
        private BuildingColor roofColor = null;
        private BuildingColor wallTrimColor = null;
        private BuildingColor roofTrimColor = null;
        private BuildingColor downspoutsColor = null;
        private FrameColor primaryFramesColor = null;
        private FrameColor secondaryFramesColor = null;
        private string additionalColors = null;
        /// <summary>
        /// Changed only through SetIsReadOnly or by CopyFrom. The IsReadOnly property exposes it
        /// without a setter.
        /// </summary>
        private bool isReadOnly = false;

        /// <summary>
        /// NonSerialized keeps subscribers out of the serialized graph, so a deserialized job
        /// starts with no handlers. CopyFrom does not carry handlers over either, so clones start
        /// with none.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        public string NotesToCustomer {
            get {
                return notesToCustomer;
            }
            // The read-only check runs before the null check, so a frozen job reports
            // NotSupportedException even for null. Null otherwise throws ArgumentException.
            // Changed fires on every successful set, even when the text is the same as before.
            set {
                AssertWritable();
                if (value == null) throw new ArgumentException();
                notesToCustomer = value;
                OnChanged();
            }
        }

        public string NotesToAdmin {
            get {
                return notesToAdmin;
            }
            set {
                AssertWritable();
                if (value == null) throw new ArgumentException();
                notesToAdmin = value;
                OnChanged();
            }
        }

        public string NotesToRootAdmin {
            get {
                return notesToRootAdmin;
            }
            set {
                AssertWritable();
                if (value == null) throw new ArgumentException();
                notesToRootAdmin = value;
                OnChanged();
            }
        }

        public string Tags {
            get {
                return tags;
            }
            set {
                AssertWritable();
                if (value == null) throw new ArgumentException();
                tags = value;
                OnChanged();
            }
        }

        public decimal ExtraItemsPrice {
            get {
                return extraItemsPrice;
            }
            // Accepts any decimal, negative values included. Changed is raised on every
            // assignment, without comparing against the old value.
            set {
                AssertWritable();
                extraItemsPrice = value;
                OnChanged();
            }
        }

        public decimal FeesDiscount {
            get {
                return feesDiscount;
            }
            set {
                AssertWritable();
                feesDiscount = value;
                OnChanged();
            }
        }

        public bool IncludeFoundationPlans {
            get {
                return includeFoundationPlans;
            }
            // Returns early when the value is unchanged, so setting true on a job that already
            // holds true raises no Changed. The read-only check still runs first, so even a no-op
            // assignment throws on a frozen job.
            set {
                AssertWritable();
                if (includeFoundationPlans == value) return;
                includeFoundationPlans = value;
                OnChanged();
            }
        }

        public bool LoadReductionAllowed {
            get {
                return loadReductionAllowed;
            }
            set {
                AssertWritable();
                if (loadReductionAllowed == value) return;
                loadReductionAllowed = value;
                OnChanged();
            }
        }

        public LineItemQuantityCollection LineItemQuantityCollection {
            get {
                return lineItemQuantityCollection;
            }
            // Stores the given reference as it is and raises no Changed. The replacement's
            // read-only state is not brought in line with this job's until SetIsReadOnly runs with
            // applyToChildren set.
            set {
                AssertWritable();
                lineItemQuantityCollection = value;
            }
        }

        public DateTime OrderBy {
            get {
                return orderBy;
            }
            // From this setter down to AdditionalColors, setters only check writability and store
            // the value. None of them raise Changed, so listeners that depend on that event do not
            // see these edits.
            set {
                AssertWritable();
                orderBy = value;
            }
        }

        public DateTime PricesEffectiveDate {
            get {
                return pricesEffectiveDate;
            }
            set {
                AssertWritable();
                pricesEffectiveDate = value;
            }
        }

        public WindFramingType MinWindFramingType {
            get {
                return minWindFramingType;
            }
            set {
                AssertWritable();
                minWindFramingType = value;
            }
        }

        public DateTime? DeliveryDate {
            get {
                return deliveryDate;
            }
            set {
                AssertWritable();
                deliveryDate = value;
            }
        }

        public Vendor PreferredVendor {
            get {
                return preferredVendor;
            }
            set {
                AssertWritable();
                preferredVendor = value;
            }
        }

        public bool RushJob {
            get {
                return rushJob;
            }
            // Setting the flag does not clear, require or validate the rush notes, dates or
            // approvals below; each is stored on its own and null is accepted.
            set {
                AssertWritable();
                rushJob = value;
            }
        }

        public string RushJobNotes {
            get {
                return rushJobNotes;
            }
            set {
                AssertWritable();
                rushJobNotes = value;
            }
        }

        public DateTime? RushDrawingDate {
            get {
                return rushDrawingDate;
            }
            set {
                AssertWritable();
                rushDrawingDate = value;
            }
        }

        public string RushDrawingDateApprovedBy {
            get {
                return rushDrawingDateApprovedBy;
            }
            set {
                AssertWritable();
                rushDrawingDateApprovedBy = value;
            }
        }

        public DateTime? RushDrawingDateApprovedOn {
            get {
                return rushDrawingDateApprovedOn;
            }
            set {
                AssertWritable();
                rushDrawingDateApprovedOn = value;
            }
        }

        public DateTime? RushDeliveryDate {
            get {
                return rushDeliveryDate;
            }
            set {
                AssertWritable();
                rushDeliveryDate = value;
            }
        }

        public string RushDeliveryDateApprovedBy {
            get {
                return rushDeliveryDateApprovedBy;
            }
            set {
                AssertWritable();
                rushDeliveryDateApprovedBy = value;
            }
        }

        public DateTime? RushDeliveryDateApprovedOn {
            get {
                return rushDeliveryDateApprovedOn;
            }
            set {
                AssertWritable();
                rushDeliveryDateApprovedOn = value;
            }
        }

        public string NameOnDrawings {
            get {
                return nameOnDrawings;
            }
            set {
                AssertWritable();
                nameOnDrawings = value;
            }
        }

        public string DetailingNotes {
            get {
                return detailingNotes;
            }
            set {
                AssertWritable();
                detailingNotes = value;
            }
        }

        public string BuildingCode {
            get {
                return buildingCode;
            }
            set {
                AssertWritable();
                buildingCode = value;
            }
        }

        public string Wind {
            get {
                return wind;
            }
            set {
                AssertWritable();
                wind = value;
            }
        }

        public string WindExposure {
            get {
                return windExposure;
            }
            set {
                AssertWritable();
                windExposure = value;
            }
        }

        public string RoofCollateralLoad {
            get {
                return roofCollateralLoad;
            }
            set {
                AssertWritable();
                roofCollateralLoad = value;
            }
        }

        public string RoofLiveLoad {
            get {
                return roofLiveLoad;
            }
            set {
                AssertWritable();
                roofLiveLoad = value;
            }
        }

        public string RoofDeadLoad {
            get {
                return roofDeadLoad;
            }
            set {
                AssertWritable();
                roofDeadLoad = value;
            }
        }

        public string GroundSnow {
            get {
                return groundSnow;
            }
            set {
                AssertWritable();
                groundSnow = value;
            }
        }

        public string SeismicZone {
            get {
                return seismicZone;
            }
            set {
                AssertWritable();
                seismicZone = value;
            }
        }

        public string AdditionalLoads {
            get {
                return additionalLoads;
            }
            set {
                AssertWritable();
                additionalLoads = value;
            }
        }

        public string DeliveryAddressName {
            get {
                return deliveryAddressName;
            }
            set {
                AssertWritable();
                deliveryAddressName = value;
            }
        }

        public Address DeliveryAddress {
            get {
                return deliveryAddress;
            }
            // Stores the caller's Address instance itself. A separate copy is made only when the
            // whole job is cloned through CopyFrom.
            set {
                AssertWritable();
                deliveryAddress = value;
            }
        }

        public string DeliveryTelephone {
            get {
                return deliveryTelephone;
            }
            set {
                AssertWritable();
                deliveryTelephone = value;
            }
        }

        public string DeliveryCell {
            get {
                return deliveryCell;
            }
            set {
                AssertWritable();
                deliveryCell = value;
            }
        }

        public string MailingAddressName {
            get {
                return mailingAddressName;
            }
            set {
                AssertWritable();
                mailingAddressName = value;
            }
        }

        public Address MailingAddress {
            get {
                return mailingAddress;
            }
            set {
                AssertWritable();
                mailingAddress = value;
            }
        }

        public bool ProgressPayment {
            get {
                return progressPayment;
            }
            set {
                AssertWritable();
                progressPayment = value;
            }
        }

        public BuildingColor WallColor {
            get {
                return wallColor;
            }
            set {
                AssertWritable();
                wallColor = value;
            }
        }

        public BuildingColor RoofColor {
            get {
                return roofColor;
            }
            set {
                AssertWritable();
                roofColor = value;
            }
        }

        public BuildingColor CornerTrimColor {
            get {
                return wallColor;
            }
        }

        public BuildingColor WallTrimColor {
            get {
                return wallTrimColor;
            }
            set {
                AssertWritable();
                wallTrimColor = value;
            }
        }

        public BuildingColor RoofTrimColor {
            get {
                return roofTrimColor;
            }
            set {
                AssertWritable();
                roofTrimColor = value;
            }
        }

        public BuildingColor DownspoutsColor {
            get {
                return downspoutsColor;
            }
            set {
                AssertWritable();
                downspoutsColor = value;
            }
        }

        public FrameColor PrimaryFramesColor {
            get {
                return primaryFramesColor;
            }
            set {
                AssertWritable();
                primaryFramesColor = value;
            }
        }

        public FrameColor SecondaryFramesColor {
            get {
                return secondaryFramesColor;
            }
            set {
                AssertWritable();
                secondaryFramesColor = value;
            }
        }

        public string AdditionalColors {
            get {
                return additionalColors;
            }
            set {
                AssertWritable();
                additionalColors = value;
            }
        }

        /// <summary>
        /// Two nulls count as equal and one null as unequal. Otherwise every business field except
        /// Id and the read-only flag is compared, and the &amp;&amp; chain stops at the first
        /// mismatch.
        /// </summary>
        public static bool AreValuesEqual(JobData x, JobData y) {
            if ((x == null) && (y == null)) {
                return true;
            }
            else if ((x == null) || (y == null)) {
                return false;
            }
            else {
                // Strings compare by value with ==. Prices go through Comparer.ArePricesEqual, and
                // plain and nullable dates through Comparer.AreEqual. The vendor compares by
                // logical id, while line items and addresses use their own AreValuesEqual. Colors
                // use == on the color references.
                bool equal =
                    ((x.NotesToCustomer == y.NotesToCustomer) &&
                    (x.NotesToAdmin == y.NotesToAdmin) &&
                    (x.NotesToRootAdmin == y.NotesToRootAdmin) &&
                    (x.Tags == y.Tags) &&
                    (Comparer.ArePricesEqual(x.ExtraItemsPrice, y.ExtraItemsPrice)) &&
                    (Comparer.ArePricesEqual(x.FeesDiscount, y.FeesDiscount)) &&
                    (x.IncludeFoundationPlans == y.IncludeFoundationPlans) &&
                    (x.LoadReductionAllowed == y.LoadReductionAllowed) &&
                    (LineItemQuantityCollection.AreValuesEqual(x.LineItemQuantityCollection, y.LineItemQuantityCollection)) &&
                    (Comparer.AreEqual(x.OrderBy, y.OrderBy)) &&
                    (Comparer.AreEqual(x.PricesEffectiveDate, y.PricesEffectiveDate)) &&
                    (x.MinWindFramingType == y.MinWindFramingType) &&
                    (Comparer.AreEqual(x.DeliveryDate, y.DeliveryDate)) &&
                    (Vendor.AreLogicalIdsEqual(x.PreferredVendor, y.PreferredVendor)) &&
                    (x.RushJob == y.RushJob) &&
                    (x.RushJobNotes == y.RushJobNotes) &&
                    (Comparer.AreEqual(x.RushDrawingDate, y.RushDrawingDate)) &&
                    (x.RushDrawingDateApprovedBy == y.RushDrawingDateApprovedBy) &&
                    (Comparer.AreEqual(x.RushDrawingDateApprovedOn, y.RushDrawingDateApprovedOn)) &&
                    (Comparer.AreEqual(x.RushDeliveryDate, y.RushDeliveryDate)) &&
                    (x.RushDeliveryDateApprovedBy == y.RushDeliveryDateApprovedBy) &&
                    (Comparer.AreEqual(x.RushDeliveryDateApprovedOn, y.RushDeliveryDateApprovedOn)) &&
                    (x.NameOnDrawings == y.NameOnDrawings) &&
                    (x.DetailingNotes == y.DetailingNotes) &&
                    (x.BuildingCode == y.BuildingCode) &&
                    (x.Wind == y.Wind) &&
                    (x.WindExposure == y.WindExposure) &&
                    (x.RoofCollateralLoad == y.RoofCollateralLoad) &&
                    (x.RoofLiveLoad == y.RoofLiveLoad) &&
                    (x.RoofDeadLoad == y.RoofDeadLoad) &&
                    (x.GroundSnow == y.GroundSnow) &&
                    (x.SeismicZone == y.SeismicZone) &&
                    (x.AdditionalLoads == y.AdditionalLoads) &&
                    (x.DeliveryAddressName == y.DeliveryAddressName) &&
                    (Address.AreValuesEqual(x.DeliveryAddress, y.DeliveryAddress)) &&
                    (x.DeliveryTelephone == y.DeliveryTelephone) &&
                    (x.DeliveryCell == y.DeliveryCell) &&
                    (x.MailingAddressName == y.MailingAddressName) &&
                    (Address.AreValuesEqual(x.MailingAddress, y.MailingAddress)) &&
                    (x.ProgressPayment == y.ProgressPayment) &&
                    (x.WallColor == y.WallColor) &&
                    (x.RoofColor == y.RoofColor) &&
                    (x.WallTrimColor == y.WallTrimColor) &&
                    (x.RoofTrimColor == y.RoofTrimColor) &&
                    (x.DownspoutsColor == y.DownspoutsColor) &&
                    (x.PrimaryFramesColor == y.PrimaryFramesColor) &&
                    (x.SecondaryFramesColor == y.SecondaryFramesColor) &&
                    (x.AdditionalColors == y.AdditionalColors));
                return equal;
            }
        }

        /// <summary>
        /// Called at the top of every setter. It throws NotSupportedException so a read-only job
        /// cannot be edited in place; CreateNewRevision is the way to get an editable copy.
        /// </summary>
        protected void AssertWritable() {
            if (isReadOnly) throw new NotSupportedException("The object is readonly");
        }

        /// <summary>
        /// Raises Changed with null event args, so handlers receive null rather than
        /// EventArgs.Empty. It is virtual so derived classes can add work.
        /// </summary>
        protected virtual void OnChanged() {
            if (Changed != null) Changed(this, null);
        }

        #region ICloneable Members

        /// <summary>
        /// Copies through a fresh GraphCloneContext, so line items, vendor and addresses are
        /// graph-cloned. The clone also inherits isReadOnly, so cloning a frozen job yields a
        /// frozen copy.
        /// </summary>
        public object Clone() {
            JobData clone = new JobData();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// Each call starts a new context, so separate Clone calls never share cloned children with
        /// each other.
        /// </summary>
        private void CopyFrom(JobData from) {
            CopyFrom(new GraphCloneContext(), from);
        }

        #endregion

        #region IIdentifiable Members

        /// <summary>
        /// Settable only while the job is writable, and it raises no Changed.
        /// </summary>
        public Guid Id {
            get {
                return id;
            }
            set {
                AssertWritable();
                id = value;
            }
        }

        #endregion

        #region IGraphCloneable Members

        /// <summary>
        /// If context already holds a clone of this job, that clone is returned. A job reached
        /// twice during one graph copy therefore maps to a single clone.
        /// </summary>
        public IGraphCloneable GraphClone(GraphCloneContext context) {
            JobData clone = (JobData)context.GetClone(this);
            if (clone == null) {
                clone = new JobData();
                // Registered before copying so that if copying the children leads back to this
                // job, GetClone finds this clone instead of building another one and recursing
                // without end.
                context.RegisterClone(this, clone);
                clone.CopyFrom(context, this);
            }
            return clone;
        }

        /// <summary>
        /// Copies every field by direct assignment, bypassing the setters, so AssertWritable and
        /// Changed never run during a copy. Value types and strings are assigned straight across.
        /// The line item collection, vendor and addresses go through context.GraphClone, so objects
        /// shared within the source graph stay shared in the copy.
        /// </summary>
        private void CopyFrom(GraphCloneContext context, JobData from) {
            id = from.id;
            notesToCustomer = from.notesToCustomer;
            notesToAdmin = from.notesToAdmin;
            notesToRootAdmin = from.notesToRootAdmin;
            tags = from.tags;
            extraItemsPrice = from.extraItemsPrice;
            feesDiscount = from.feesDiscount;
            includeFoundationPlans = from.includeFoundationPlans;
            loadReductionAllowed = from.loadReductionAllowed;
            // Graph-cloned, so edits to the clone's line items leave the source's collection
            // untouched.
            lineItemQuantityCollection = (LineItemQuantityCollection)context.GraphClone(from.lineItemQuantityCollection);
            orderBy = from.orderBy;
            pricesEffectiveDate = from.pricesEffectiveDate;
            minWindFramingType = from.minWindFramingType;
            deliveryDate = from.deliveryDate;
            preferredVendor = (Vendor)context.GraphClone(from.preferredVendor);
            rushJob = from.rushJob;
            rushJobNotes = from.rushJobNotes;
            rushDrawingDate = from.rushDrawingDate;
            rushDrawingDateApprovedBy = from.rushDrawingDateApprovedBy;
            rushDrawingDateApprovedOn = from.rushDrawingDateApprovedOn;
            rushDeliveryDate = from.rushDeliveryDate;
            rushDeliveryDateApprovedBy = from.rushDeliveryDateApprovedBy;
            rushDeliveryDateApprovedOn = from.rushDeliveryDateApprovedOn;
            nameOnDrawings = from.nameOnDrawings;
            detailingNotes = from.detailingNotes;
            buildingCode = from.buildingCode;
            wind = from.wind;
            windExposure = from.windExposure;
            roofCollateralLoad = from.roofCollateralLoad;
            roofLiveLoad = from.roofLiveLoad;
            roofDeadLoad = from.roofDeadLoad;
            groundSnow = from.groundSnow;
            seismicZone = from.seismicZone;
            additionalLoads = from.additionalLoads;
            deliveryAddressName = from.deliveryAddressName;
            deliveryAddress = (Address)context.GraphClone(from.deliveryAddress);
            deliveryTelephone = from.deliveryTelephone;
            deliveryCell = from.deliveryCell;
            mailingAddressName = from.mailingAddressName;
            mailingAddress = (Address)context.GraphClone(from.mailingAddress);
            progressPayment = from.progressPayment;
            // Assigned by reference, so source and clone point at the same color objects.
            wallColor = from.wallColor;
            roofColor = from.roofColor;
            wallTrimColor = from.wallTrimColor;
            roofTrimColor = from.roofTrimColor;
            downspoutsColor = from.downspoutsColor;
            primaryFramesColor = from.primaryFramesColor;
            secondaryFramesColor = from.secondaryFramesColor;
            additionalColors = from.additionalColors;
            // Copied last like any other field. Because nothing here goes through a setter, a
            // read-only source never blocks its own copy from being filled, and the clone ends up
            // frozen exactly when the source is.
            isReadOnly = from.isReadOnly;
        }

        #endregion

        #region IRevisionable Members

        public bool IsReadOnly {
            get {
                return isReadOnly;
            }
        }

        /// <summary>
        /// Returns the previous flag so callers can restore it. For example, on a writable job
        /// SetIsReadOnly(true, false) returns false, and passing that false back later unfreezes
        /// it.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            bool oldIsReadOnly = this.isReadOnly;
            this.isReadOnly = isReadOnly;
            if (applyToChildren) {
                // The line item collection is the only child this reaches. Vendor, addresses and
                // colors keep their own state.
                this.lineItemQuantityCollection.SetIsReadOnly(isReadOnly, applyToChildren);
            }
            return oldIsReadOnly;
        }

        #endregion

        #region IRevisionable Members

        /// <summary>
        /// Copies everything, Id included, then clears isReadOnly directly so a frozen job yields
        /// an editable copy. SetIsReadOnly is not called, so the copied line item collection keeps
        /// whatever state its own cloning produced.
        /// </summary>
        public IRevisionable CreateNewRevision() {
            JobData newRevision = new JobData();
            newRevision.CopyFrom(this);
            newRevision.isReadOnly = false;
            return newRevision;
        }

        #endregion
    }

}
