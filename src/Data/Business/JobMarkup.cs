/*
 * Holds a job's pricing fractions (accessories markup, discount, tax and deposit) together with a
 * fees discount and a deposit minimum, guarded by a read-only flag. Each setter ignores an
 * assignment equal to the current value. Otherwise it stores the value and raises both the
 * property's own event and PropertyChanged with its name. AreValuesEqual compares the six values
 * approximately, sending decimals and doubles to different Comparer methods. Clone, GraphClone and
 * CreateNewRevision share one CopyFrom that does not copy the read-only flag, so copies made here
 * start writable.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business {
    /// <summary>
    /// ExpandableObjectConverter lets property grids show the markup's values as expandable
    /// sub-properties of whatever holds it.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class JobMarkup : ICloneable, IGraphCloneable, IIdentifiable, System.ComponentModel.INotifyPropertyChanged, IRevisionable {
        /// <summary>
        /// Unique instance ID (GUID) identifying this instance of the JobMarkup object.
        /// </summary>
        private Guid id;

        /// <summary>
        /// Accessories markup as a fraction of accessories cost.
        /// </summary>
        private double accessoriesFraction;

        /// <summary>
        /// Discount as a fraction of the net price.
        /// </summary>
        private double discountFraction;

        /// <summary>
        /// Discount to apply on the job's permit and inspection fees.
        /// </summary>
        private decimal feesDiscount;

        /// <summary>
        /// Sales tax as a fraction of subtotal (net total).
        /// </summary>
        private double taxFraction;

        /// <summary>
        /// Deposit amount as a fraction of total.
        /// </summary>
        private double depositFraction;

        /// <summary>
        /// Minimum total deposit amount.
        /// </summary>
        private decimal depositMinimum;

        /// <summary>
        /// Flag indicating whether the object is in readonly state.
        /// </summary>
        private bool isReadOnly;

        /// <summary>
        /// The per-property events are NonSerialized so handlers are not serialized with the
        /// markup. Each one fires from its On...Changed method, just before PropertyChanged.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler AccessoriesFractionChanged;

        [field: NonSerialized]
        public event EventHandler DiscountFractionChanged;

        [field: NonSerialized]
        public event EventHandler FeesDiscountChanged;

        [field: NonSerialized]
        public event EventHandler TaxFractionChanged;

        [field: NonSerialized]
        public event EventHandler DepositFractionChanged;

        [field: NonSerialized]
        public event EventHandler DepositMinimumChanged;

        #region IIdentifiable Members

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

        public double AccessoriesFraction {
            get {
                return accessoriesFraction;
            }
            set {
                AssertWritable();
                // Uses exact ==, not the approximate comparison that AreValuesEqual uses.
                // Assigning the identical value raises nothing, but any difference at all counts
                // as a change.
                if (accessoriesFraction == value) return; 
                accessoriesFraction = value;
                OnAccessoriesFractionChanged(null);
            }
        }

        public double DiscountFraction {
            get {
                return discountFraction;
            }
            set {
                AssertWritable();
                if (discountFraction == value) return;
                discountFraction = value;
                OnDiscountFractionChanged(null);
            }
        }

        public decimal FeesDiscount {
            get {
                return feesDiscount;
            }
            set {
                AssertWritable();
                if (feesDiscount == value) return;
                feesDiscount = value;
                OnFeesDiscountChanged(null);
            }
        }

        public double TaxFraction {
            get {
                return taxFraction;
            }
            set {
                AssertWritable();
                if (taxFraction == value) return;
                taxFraction = value;
                OnTaxFractionChanged(null);
            }
        }

        public double DepositFraction {
            get {
                return depositFraction;
            }
            set {
                AssertWritable();
                if (depositFraction == value) return;
                depositFraction = value;
                OnDepositFractionChanged(null);
            }
        }

        public decimal DepositMinimum {
            get {
                return depositMinimum;
            }
            set {
                AssertWritable();
                if (depositMinimum == value) return;
                depositMinimum = value;
                OnDepositMinimumChanged(null);
            }
        }

        /// <summary>
        /// Derives only the accessories fraction, as markup divided by base cost; for example 150
        /// over 1000 gives 0.15. A zero base cost leaves the fraction as it was instead of dividing
        /// by zero. The field is written directly, so no writability check or change event runs.
        /// </summary>
        public void FromAbsoluteValues(JobPrices baseCost, JobPrices markup) {
            if (baseCost.Accessories != decimal.Zero) {
                this.accessoriesFraction = (double)(markup.Accessories / baseCost.Accessories);
            }
        }
        
        /// <summary>
        /// Two nulls are equal and one null is unequal. Id and the read-only flag are not compared.
        /// </summary>
        public static bool AreValuesEqual(JobMarkup a, JobMarkup b) {
            if ((a == null) && (b == null)) {
                return true;
            }
            else if ((a == null) || (b == null)) {
                return false;
            }
            else {
                // FeesDiscount and DepositMinimum are decimals and resolve to the price-comparison
                // overload; the four fractions use the double overload.
                bool equal =
                    (AreApproxEqual(a.AccessoriesFraction, b.AccessoriesFraction) &&
                    AreApproxEqual(a.DiscountFraction, b.DiscountFraction) &&
                    AreApproxEqual(a.FeesDiscount, b.FeesDiscount) &&
                    AreApproxEqual(a.TaxFraction, b.TaxFraction) &&
                    AreApproxEqual(a.DepositFraction, b.DepositFraction) &&
                    AreApproxEqual(a.DepositMinimum, b.DepositMinimum));
                return equal;
            }
        }

        /// <summary>
        /// Copies only the accessories fraction, leaving the other five values to
        /// CopyUserMutableFields. Like that method, it writes fields directly, so no read-only
        /// check runs and no events fire.
        /// </summary>
        public void CopyUserImmutableFields(JobMarkup from) {
            accessoriesFraction = from.accessoriesFraction;
        }

        /// <summary>
        /// Copies the discount, fees discount, tax, deposit fraction and deposit minimum. Id, the
        /// accessories fraction and the read-only flag stay as they were.
        /// </summary>
        public void CopyUserMutableFields(JobMarkup from) {
            discountFraction = from.discountFraction;
            feesDiscount = from.feesDiscount;
            taxFraction = from.taxFraction;
            depositFraction = from.depositFraction;
            depositMinimum = from.depositMinimum;
        }

        /// <summary>
        /// GetType().Name gives the runtime type, so a derived class prints its own name followed
        /// by the id.
        /// </summary>
        public override string ToString() {
            return String.Format("{0} id = {1}", this.GetType().Name, id);
        }

        protected void AssertWritable() {
            if (isReadOnly) throw new NotSupportedException("The object is readonly");
        }

        /// <summary>
        /// Raises the specific event first, then PropertyChanged with the property name, so both
        /// kinds of listener see every change that the setter let through.
        /// </summary>
        protected virtual void OnAccessoriesFractionChanged(EventArgs e) {
            if (AccessoriesFractionChanged != null) AccessoriesFractionChanged(this, e);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AccessoriesFraction"));
        }

        protected virtual void OnDiscountFractionChanged(EventArgs e) {
            if (DiscountFractionChanged != null) DiscountFractionChanged(this, e);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DiscountFraction"));
        }

        protected virtual void OnFeesDiscountChanged(EventArgs e) {
            if (FeesDiscountChanged != null) FeesDiscountChanged(this, e);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("FeesDiscount"));
        }

        protected virtual void OnTaxFractionChanged(EventArgs e) {
            if (TaxFractionChanged != null) TaxFractionChanged(this, e);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TaxFraction"));
        }

        protected virtual void OnDepositFractionChanged(EventArgs e) {
            if (DepositFractionChanged != null) DepositFractionChanged(this, e);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DepositFraction"));
        }

        protected virtual void OnDepositMinimumChanged(EventArgs e) {
            if (DepositMinimumChanged != null) DepositMinimumChanged(this, e);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DepositMinimum"));
        }

        /// <summary>
        /// These overloads let AreValuesEqual use one call name for both decimal and double fields.
        /// </summary>
        private static bool AreApproxEqual(decimal a, decimal b) {
            return Comparer.ArePricesEqual(a, b);
        }

        private static bool AreApproxEqual(double a, double b) {
            return Comparer.AreApproxEqual(a, b);
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e) {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        #endregion

        #region ICloneable Members

        public object Clone() {
            JobMarkup clone = new JobMarkup();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// Copies Id and the six values but not isReadOnly, so the target keeps its own flag. For a
        /// newly constructed target, that means writable.
        /// </summary>
        private void CopyFrom(JobMarkup from) {
            id = from.id;
            accessoriesFraction = from.accessoriesFraction;
            discountFraction = from.discountFraction;
            feesDiscount = from.feesDiscount;
            taxFraction = from.taxFraction;
            depositFraction = from.depositFraction;
            depositMinimum = from.depositMinimum;
        }
#endregion

        #region IGraphCloneable Members

        /// <summary>
        /// The new clone is registered before copying, so a repeated visit in the same context
        /// returns it. The markup holds no child references, so CopyFrom runs without the context.
        /// </summary>
        public IGraphCloneable GraphClone(GraphCloneContext context) {
            JobMarkup clone = (JobMarkup)context.GetClone(this);
            if (clone == null) {
                clone = new JobMarkup();
                context.RegisterClone(this, clone);
                clone.CopyFrom(this);
            }
            return clone;
        }

        #endregion

        #region IRevisionable Members

        public bool IsReadOnly {
            get {
                return isReadOnly;
            }
        }

        /// <summary>
        /// Returns the previous flag. applyToChildren has no effect because the markup holds no
        /// child objects.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            bool oldIsReadOnly = this.isReadOnly;
            this.isReadOnly = isReadOnly;
            return oldIsReadOnly;
        }

        #endregion

        #region IRevisionable Members

        public IRevisionable CreateNewRevision() {
            JobMarkup newRevision = new JobMarkup();
            newRevision.CopyFrom(this);
            // CopyFrom already leaves a new object writable, so this call only restates that
            // state.
            newRevision.SetIsReadOnly(false, true);
            return newRevision;
        }

        #endregion
    }
}
