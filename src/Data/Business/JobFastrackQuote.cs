/*
 * Holds the priced components of a quote and derives totals, deposit and balance from them. Every
 * amount setter first checks the read-only latch through AssertWritable, then stores the value
 * only after passing it through BusinessUtil.RoundPrice. The derived properties only add or scale
 * these fields and are recomputed on each read. Clone and CreateNewRevision copy the eight amount
 * fields directly and leave Id at its default.
 */
using System;

namespace ALTENOR.Data.Business {
    [Serializable]
    public class JobFastrackQuote : ICloneable, IRevisionable, IIdentifiable {

        #region Identity Roles

        private Guid id;
        public Guid Id {
            get { return id; }
            set {
                this.AssertWritable();
                id = value;
            }
        }

        #endregion Identity Roles


        private decimal building;
        public decimal Building {
            get { return building; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.building = value;
            }
        }

        private decimal gutter;
        public decimal Gutter {
            get { return gutter; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.gutter = value;
            }
        }

        private decimal accessories;
        public decimal Accessories {
            get { return accessories; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.accessories = value;
            }
        }
        /// <summary>
        /// Sum of building, gutter and accessories; shipping and tax are not included.
        /// </summary>
        public decimal BuildingMaterial {
            get { return this.building + this.gutter + this.accessories; }
        }

        private decimal insulationRoof;
        public decimal InsulationRoof {
            get { return insulationRoof; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.insulationRoof = value;
            }
        }
        private decimal insulationWall;
        public decimal InsulationWall {
            get { return insulationWall; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.insulationWall = value;
            }
        }
        public decimal InsulationMaterial {
            get { return this.insulationRoof + insulationWall; }
        }


        private decimal tax;
        public decimal Tax {
            get { return tax; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.tax = value;
            }
        }

        /// <summary>
        /// True for any nonzero tax, including a negative one.
        /// </summary>
        public bool HasTax {
            get { return tax != 0; }
        }

        public decimal BuildingPlusTax {
            get { return building + tax; }
        }

        /// <summary>
        /// Unlike InsulationMaterial, this also adds InsulationShipping.
        /// </summary>
        public decimal InsulationTotalCost {
            get { return InsulationRoof + InsulationWall + InsulationShipping; }
        }

        /// <summary>
        /// Adds all eight stored amounts, including tax and both shipping charges.
        /// </summary>
        public decimal Total {
            get { return this.building + this.tax + this.gutter + this.accessories + this.insulationRoof + this.insulationWall + this.insulationShipping + this.buildingShipping; }
        }

        /// <summary>
        /// Takes a quarter of Total and raises it to 2500 only when Total itself exceeds 2500. For
        /// a Total of 8000 the quarter is 2000, so 2500 is returned; for 20000 it is 5000. For 2000
        /// the quarter, 500, is kept because Total is not above 2500.
        /// </summary>
        public decimal Deposit {
            get {

                decimal deposit = BusinessUtil.RoundPrice(this.Total * .25m);

                if (deposit < 2500 && this.Total > 2500) {
                    return 2500;
                }
                return deposit;
            }
        }

        /// <summary>
        /// Whatever Deposit returns is subtracted from Total, so a Total of 8000 leaves 5500.
        /// </summary>
        public decimal BalanceDue {
            get { return this.Total - this.Deposit; }
        }

        private decimal buildingShipping;
        public decimal BuildingShipping {
            get { return buildingShipping; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.buildingShipping = value;
            }
        }

        private decimal insulationShipping;
        public decimal InsulationShipping {
            get { return insulationShipping; }
            set {
                this.AssertWritable();
                value = BusinessUtil.RoundPrice(value);
                this.insulationShipping = value;
            }
        }




        /// <summary>
        /// Throws NotSupportedException while the read-only flag is set; every setter calls it
        /// before changing a field.
        /// </summary>
        protected void AssertWritable() {
            if (this.isReadOnly) {
                throw new NotSupportedException("The object is readonly");
            }
        }
        /// <summary>
        /// Copies fields directly and skips the setters, so the copy is writable and no rounding is
        /// applied again; Id is not copied.
        /// </summary>
        public object Clone() {
            JobFastrackQuote result = new JobFastrackQuote();

            result.building = this.building;
            result.gutter = this.gutter;
            result.accessories = this.accessories;

            result.insulationRoof = this.insulationRoof;
            result.insulationWall = this.insulationWall;
            result.buildingShipping = this.buildingShipping;
            result.insulationShipping = this.insulationShipping;

            result.tax = this.tax;
            return result;
        }


        #region IRevisionable Members

        private bool isReadOnly = false;
        public bool IsReadOnly {
            get { return this.isReadOnly; }
        }
        /// <summary>
        /// Returns the flag it was just given.
        /// </summary>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            this.isReadOnly = isReadOnly;
            return isReadOnly;
        }

        /// <summary>
        /// The revision is a Clone, so it carries the amounts but not the Id, and it is explicitly
        /// left writable.
        /// </summary>
        public IRevisionable CreateNewRevision() {
            JobFastrackQuote result = (JobFastrackQuote)this.Clone();
            result.SetIsReadOnly(false, true);
            return result;
        }

        #endregion IRevisionable Members

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise the result depends only on Id.
        /// </summary>
        public static bool AreReferencesEqual(JobFastrackQuote a, JobFastrackQuote b) {
            if (a == null && b == null) {
                return true;
            }

            if (a == null || b == null) {
                return false;
            }

            bool result = (a.Id == b.Id);

            return result;
        }

        /// <summary>
        /// Compares the eight amounts with exact decimal equality and ignores Id, so a Clone
        /// compares equal here to its source.
        /// </summary>
        public static bool AreValuesEqual(JobFastrackQuote a, JobFastrackQuote b) {
            if (a == null && b == null) {
                return true;
            }

            if (a == null || b == null) {
                return false;
            }

            bool result = a.building == b.building
                && a.gutter == b.gutter
                && a.accessories == b.accessories
                && a.insulationRoof == b.insulationRoof
                && a.insulationWall == b.insulationWall
                && a.buildingShipping == b.buildingShipping
                && a.insulationShipping == b.insulationShipping
                && a.tax == b.tax;


            return result;
        }
    }
}
