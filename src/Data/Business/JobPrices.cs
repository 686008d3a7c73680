/*
 * Holds one set of money amounts for a job (parts, total, discounts, deposit, tax and shipping)
 * and derives discounted, taxed and shipped totals from them. Writes go through properties that
 * check the read-only flag, round the value, skip unchanged values and then raise both a
 * per-amount event and PropertyChanged. Instances combine field by field through the + and -
 * operators, and they are copied through Clone, GraphClone and CreateNewRevision. SetIsReadOnly
 * can push the read-only flag down to the markup. Total is not kept current when a part changes,
 * so callers set the parts and then call RecalculateTotal.
 */
using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Every event field is marked NonSerialized, so a deserialized instance starts with no
	/// subscribers.
	/// </summary>
	[Serializable]
	public class JobPrices : ICloneable, IGraphCloneable, IIdentifiable, INotifyPropertyChanged, IRevisionable
	{
		[field: NonSerialized]
		public event EventHandler AccessoriesChanged;
		[field: NonSerialized]
		public event EventHandler LineItemsChanged;
		[field: NonSerialized]
		public event EventHandler ExtraItemsChanged;
		[field: NonSerialized]
		public event EventHandler BuildingsTotalChanged;
		[field: NonSerialized]
		public event EventHandler TotalChanged;
		[field: NonSerialized]
		public event EventHandler DiscountChanged;
		[field: NonSerialized]
		public event EventHandler FeesDiscountChanged;
		[field: NonSerialized]
		public event EventHandler DepositChanged;
		[field: NonSerialized]
		public event EventHandler TaxChanged;
		[field: NonSerialized]
		public event EventHandler BuildingShippingChanged;
		[field: NonSerialized]
		public event EventHandler InsulationShippingChanged;

		#region Properties

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
			}
		}
		
		/// <summary>
		/// Assigning the markup raises no event and does not change the markup's own read-only
		/// state; SetIsReadOnly does that.
		/// </summary>
		public JobMarkup JobMarkup
		{
			get { return jobMarkup; }
			set
			{
				AssertWritable();
				jobMarkup = value;
			}
		}

		/// <summary>
		/// The event-raising amounts below all follow the same steps. They refuse the write when
		/// read-only, round first and then compare the rounded value. A value that rounds to the
		/// stored one therefore raises neither the specific event nor PropertyChanged.
		/// </summary>
		public decimal Accessories
		{
			get { return accessories; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (accessories == value) return;
				accessories = value;
				OnAccessoriesChanged(null);
			}
		}

		public decimal LineItems
		{
			get { return lineItems; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (lineItems == value) return;
				lineItems = value;
				OnLineItemsChanged(null);
			}
		}

		public decimal ExtraItems
		{
			get { return extraItems; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (extraItems == value) return;
				extraItems = value;
				OnExtraItemsChanged(null);
			}
		}

		public decimal BuildingsTotal
		{
			get { return buildingsTotal; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (buildingsTotal == value) return;
				buildingsTotal = value;
				OnBuildingsTotalChanged(null);
			}
		}

		public decimal Total
		{
			get { return total; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (total == value) return;
				total = value;
				OnTotalChanged(null);
			}
		}
		
		public decimal Discount
		{
			get { return discount; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (discount == value) return;
				discount = value;
				OnDiscountChanged(null);
			}
		}

		/// <summary>
		/// Rounded and guarded like the other amounts, but no event is raised when it changes.
		/// </summary>
		public decimal DiscountMaximum
		{
			get { return discountMaximum; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (discountMaximum == value) return;
				discountMaximum = value;
			}
		}
		
		public decimal FeesDiscount
		{
			get { return feesDiscount; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (feesDiscount == value) return;
				feesDiscount = value;
				OnFeesDiscountChanged(null);
			}
		}
		
		public decimal Deposit
		{
			get { return deposit; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (deposit == value) return;
				deposit = value;
				OnDepositChanged(null);
			}
		}
		
		public decimal Tax
		{
			get { return tax; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (tax == value) return;
				tax = value;
				OnTaxChanged(null);
			}
		}
		
		public decimal BuildingShipping
		{
			get { return buildingShipping; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (buildingShipping == value) return;
				buildingShipping = value;
				OnBuildingShippingChanged(null);
			}
		}

		public decimal InsulationShipping
		{
			get { return insulationShipping; }
			set
			{
				AssertWritable();
				value = BusinessUtil.RoundPrice(value);
				if (insulationShipping == value) return;
				insulationShipping = value;
				OnInsulationShippingChanged(null);
			}
		}

		/// <summary>
		/// The derived totals below are computed on every read and raise no events of their own, so
		/// a display of them must refresh on the events of their inputs.
		/// </summary>
		public decimal TotalDiscount
		{
			get { return discount + feesDiscount; }
		}
		
		public decimal ShippingTotal
		{
			get { return buildingShipping + insulationShipping; }
		}
		
		/// <summary>
		/// Example: with total 1000, discount 50 and fees discount 20, TotalDiscount is 70 and this
		/// returns 930.
		/// </summary>
		public decimal TotalWithDiscount
		{
			get { return total - TotalDiscount; }
		}

		/// <summary>
		/// Continuing the example with tax 80, this gives 1000 - 70 + 80 = 1010.
		/// </summary>
		public decimal TotalWithDiscountAndTax
		{
			get { return total - TotalDiscount + tax; }
		}

		/// <summary>
		/// Continuing the example with building shipping 100 and insulation shipping 30,
		/// ShippingTotal is 130 and this gives 1060; adding tax 80 in the next property gives 1140.
		/// </summary>
		public decimal TotalWithDiscountAndShipping
		{
			get { return total - TotalDiscount + ShippingTotal; }
		}
		
		public decimal TotalWithDiscountAndShippingAndTax
		{
			get { return TotalWithDiscountAndShipping + tax; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Goes through the Total setter, so the sum is checked for read-only, rounded, and raises
		/// TotalChanged only when it differs. Discounts, tax and shipping are left out; the
		/// TotalWith properties add them. Example: buildings 800, accessories 100, line items 60
		/// and extras 40 give a Total of 1000.
		/// </summary>
		public void RecalculateTotal()
		{
			Total = buildingsTotal + accessories + lineItems + extraItems;
		}

		/// <summary>
		/// Returns the materials total of the passed building prices; nothing on this instance is
		/// read.
		/// </summary>
		public decimal GetBuildingMaterialsTotal(BuildingPrices totalBuildingPrices)
		{
			return totalBuildingPrices.BuildingMaterialsTotal;
		}

		/// <summary>
		/// Copies discount, discount maximum and deposit straight into the fields, skipping the
		/// read-only check, rounding and change events; the fees discount and every other amount
		/// stay as they are.
		/// </summary>
		public void OverrideSpecialFields(JobPrices from)
		{
			discount = from.discount;
			discountMaximum = from.discountMaximum;
			deposit = from.deposit;
		}

		#endregion

		#region Operators

		/// <summary>
		/// The result is a new writable instance with an empty Id and no markup; only the twelve
		/// amounts are summed.
		/// </summary>
		public static JobPrices operator +(JobPrices a, JobPrices b)
		{
			JobPrices result = new JobPrices();
			result.AssignSumOf(a, b);
			return result;
		}

		/// <summary>
		/// Writes the fields directly, so there is no read-only check, rounding or event. Each
		/// field reads both inputs before it is written, so passing this instance as a or b still
		/// gives the right sum. Id and markup are left untouched.
		/// </summary>
		public void AssignSumOf(JobPrices a, JobPrices b)
		{
			accessories = a.accessories + b.accessories;
			lineItems = a.lineItems + b.lineItems;
			extraItems = a.extraItems + b.extraItems;
			buildingsTotal = a.buildingsTotal + b.buildingsTotal;
			total = a.total + b.total;
			discount = a.discount + b.discount;
			discountMaximum = a.discountMaximum + b.discountMaximum;
			feesDiscount = a.feesDiscount + b.feesDiscount;
			tax = a.tax + b.tax;
			deposit = a.deposit + b.deposit;
			buildingShipping = a.buildingShipping + b.buildingShipping;
			insulationShipping = a.insulationShipping + b.insulationShipping;
		}

		/// <summary>
		/// Subtraction negates b into a temporary instance and then sums, so a - b equals a + (-b)
		/// field by field.
		/// </summary>
		public static JobPrices operator -(JobPrices a, JobPrices b)
		{
			JobPrices result = new JobPrices();
			result.AssignSumOf(a, -b);
			return result;
		}

		public void AssignDifferenceOf(JobPrices a, JobPrices b)
		{
			AssignSumOf(a, -b);
		}

		/// <summary>
		/// Negates each of the twelve amounts; Id and markup keep their defaults in the result.
		/// </summary>
		public static JobPrices operator -(JobPrices a)
		{
			JobPrices result = new JobPrices();
			result.accessories = -a.accessories;
			result.lineItems = -a.lineItems;
			result.extraItems = -a.extraItems;
			result.buildingsTotal = -a.buildingsTotal;
			result.total = -a.total;
			result.discount = -a.discount;
			result.discountMaximum = -a.discountMaximum;
			result.feesDiscount = -a.feesDiscount;
			result.tax = -a.tax;
			result.deposit = -a.deposit;
			result.buildingShipping = -a.buildingShipping;
			result.insulationShipping = -a.insulationShipping;
			return result;
		}

		#endregion

		#region Jobmarkup

		/// <summary>
		/// When the source has no markup, nothing happens. When this instance has none, it receives
		/// a clone of the source's markup. When both have one, only AccessoriesFraction is added,
		/// e.g. 0.10 plus 0.05 gives 0.15, and the other markup values stay as they are.
		/// </summary>
		public void CopyMarkup(JobPrices jobPrices)
		{
			if (jobPrices.jobMarkup != null)
			{
				if (jobMarkup == null)
				{
					jobMarkup = (JobMarkup) jobPrices.jobMarkup.Clone();
				}
				else
				{
					jobMarkup.AccessoriesFraction += jobPrices.jobMarkup.AccessoriesFraction;
				}
			}
		}

		#endregion

		#region Equality

		/// <summary>
		/// Two nulls are equal and a single null is not. Otherwise the markup is compared with
		/// JobMarkup.AreValuesEqual and each amount with Comparer.ArePricesEqual, stopping at the
		/// first mismatch. Id is not compared, so copies with different ids can still be equal.
		/// </summary>
		public static bool AreValuesEqual(JobPrices a, JobPrices b)
		{
			if (a == null && b == null)
			{
				return true;
			}
			else if (a == null || b == null)
			{
				return false;
			}
			else
			{
				bool result =
					JobMarkup.AreValuesEqual(a.JobMarkup, b.JobMarkup)
					&& Comparer.ArePricesEqual(a.BuildingsTotal, b.BuildingsTotal)
					&& Comparer.ArePricesEqual(a.Total, b.Total)
					&& Comparer.ArePricesEqual(a.Discount, b.Discount)
					&& Comparer.ArePricesEqual(a.DiscountMaximum, b.DiscountMaximum)
					&& Comparer.ArePricesEqual(a.FeesDiscount, b.FeesDiscount)
					&& Comparer.ArePricesEqual(a.Accessories, b.Accessories)
					&& Comparer.ArePricesEqual(a.LineItems, b.LineItems)
					&& Comparer.ArePricesEqual(a.ExtraItems, b.ExtraItems)
					&& Comparer.ArePricesEqual(a.Tax, b.Tax)
					&& Comparer.ArePricesEqual(a.Deposit, b.Deposit)
					&& Comparer.ArePricesEqual(a.BuildingShipping, b.BuildingShipping)
					&& Comparer.ArePricesEqual(a.InsulationShipping, b.InsulationShipping);
				return result;
			}
		}

		#endregion

		#region

		/// <summary>
		/// Every property setter calls this first, so a read-only instance throws
		/// NotSupportedException before any field changes.
		/// </summary>
		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion

		#region Events

		/// <summary>
		/// Each On method raises its specific event and then PropertyChanged with the property's
		/// name. That string must match the property name for bindings to pick it up. The setters
		/// pass null as the EventArgs.
		/// </summary>
		protected virtual void OnAccessoriesChanged(EventArgs e)
		{
			if (AccessoriesChanged != null) AccessoriesChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("Accessories"));
		}

		protected virtual void OnLineItemsChanged(EventArgs e)
		{
			if (LineItemsChanged != null) LineItemsChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("LineItems"));
		}

		protected virtual void OnExtraItemsChanged(EventArgs e)
		{
			if (ExtraItemsChanged != null) ExtraItemsChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("ExtraItems"));
		}
		
		protected virtual void OnBuildingsTotalChanged(EventArgs e)
		{
			if (BuildingsTotalChanged != null) BuildingsTotalChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("BuildingsTotal"));
		}
		
		protected virtual void OnTotalChanged(EventArgs e)
		{
			if (TotalChanged != null) TotalChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("Total"));
		}
		
		protected virtual void OnDiscountChanged(EventArgs e)
		{
			if (DiscountChanged != null) DiscountChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("Discount"));
		}

		protected virtual void OnFeesDiscountChanged(EventArgs e)
		{
			if (FeesDiscountChanged != null) FeesDiscountChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("FeesDiscount"));
		}
		
		protected virtual void OnDepositChanged(EventArgs e)
		{
			if (DepositChanged != null) DepositChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("Deposit"));
		}
		
		protected virtual void OnTaxChanged(EventArgs e)
		{
			if (TaxChanged != null) TaxChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("Tax"));
		}
		
		protected virtual void OnBuildingShippingChanged(EventArgs e)
		{
			if (BuildingShippingChanged != null) BuildingShippingChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("BuildingShipping"));
		}
		
		protected virtual void OnInsulationShippingChanged(EventArgs e)
		{
			if (InsulationShippingChanged != null) InsulationShippingChanged(this, e);
			OnPropertyChanged(new PropertyChangedEventArgs("InsulationShipping"));
		}

		#endregion

		#region INotifyPropertyChanged

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Single point through which every On method above reports the change to PropertyChanged
		/// subscribers.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null) PropertyChanged(this, e);
		}

		#endregion

		#region ICloneable

		/// <summary>
		/// Copies through a fresh GraphCloneContext, so the markup is cloned too. The copy keeps
		/// the same Id, and its isReadOnly keeps the default false.
		/// </summary>
		public object Clone()
		{
			JobPrices result = new JobPrices();
			result.CopyFrom(this);
			return result;
		}

		private void CopyFrom(JobPrices from)
		{
			CopyFrom(new GraphCloneContext(), from);
		}

		#endregion

		#region IGraphCloneable

		/// <summary>
		/// Reuses a clone already made in this context, so an instance reached twice in one graph
		/// maps to one copy. The new copy is registered before its fields are filled, so references
		/// back to it made during copying resolve to the same object.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobPrices result = (JobPrices) context.GetClone(this);
			if (result == null)
			{
				result = new JobPrices();
				context.RegisterClone(this, result);
				result.CopyFrom(context, this);
			}

			return result;
		}

		/// <summary>
		/// Copies the Id and every amount directly and clones the markup through the context;
		/// subscribers and the read-only flag are not copied.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, JobPrices from)
		{
			id = from.id;
			jobMarkup = (JobMarkup) context.GraphClone(from.jobMarkup);
			accessories = from.accessories;
			lineItems = from.lineItems;
			extraItems = from.extraItems;
			buildingsTotal = from.buildingsTotal;
			total = from.total;
			discount = from.discount;
			discountMaximum = from.discountMaximum;
			feesDiscount = from.feesDiscount;
			deposit = from.deposit;
			tax = from.tax;
			buildingShipping = from.buildingShipping;
			insulationShipping = from.insulationShipping;
		}

		#endregion

		#region IRevisionable

		private bool isReadOnly;

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag so a caller can restore it afterwards. With applyToChildren
		/// set, the markup, if there is one, receives the same flag.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				if (jobMarkup != null) jobMarkup.SetIsReadOnly(isReadOnly, applyToChildren);
			}

			return wasReadOnly;
		}

		/// <summary>
		/// Starts from a full copy with the same Id, then clears read-only on the copy and its
		/// markup. The revision can then be edited while the source keeps its state.
		/// </summary>
		public IRevisionable CreateNewRevision()
		{
			JobPrices result = new JobPrices();
			result.CopyFrom(this);
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion
		
		/// <summary>
		/// Stays Guid.Empty until assigned; copies and revisions carry the source's id over.
		/// </summary>
		private Guid id = Guid.Empty;

		private JobMarkup jobMarkup;
		private decimal accessories;
		private decimal lineItems;
		private decimal extraItems;
		private decimal buildingsTotal;
		private decimal total;
		private decimal discount;
		private decimal discountMaximum;
		private decimal feesDiscount;
		private decimal deposit;
		private decimal tax;
		private decimal buildingShipping;
		private decimal insulationShipping;
	}
}
