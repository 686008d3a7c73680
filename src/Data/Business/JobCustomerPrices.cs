/*
 * Carries a job's customer-facing money figures as decimals plus a BuildingOptionPrices breakdown,
 * with two derived amounts computed on each read. The setters have no read-only guard. Clone and
 * GraphClone both go through CopyFrom, which copies every decimal and deep-clones the option
 * prices through a GraphCloneContext.
 */
using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Important prices and info, to be used by reports
	/// </summary>
	[Serializable]
	public class JobCustomerPrices : ICloneable, ALTENOR.IGraphCloneable
	{
		// Properties ..............
		public decimal Tax
		{
			get { return this.tax; }
			set { this.tax = value; }
		}

		public decimal Total
		{
			get { return this.total; }
			set { this.total = value; }
		}

		public decimal Deposit
		{
			get { return this.deposit; }
			set { this.deposit = value; }
		}

		public decimal BuildingMaterialsTotal
		{
			get { return this.buildingMaterialsTotal; }
			set { this.buildingMaterialsTotal = value; }
		}

		public decimal Discount
		{
			get { return this.discount; }
			set { this.discount = value; }
		}

		public decimal Accessories
		{
			get { return this.accessories; }
			set { this.accessories = value; }
		}

		public decimal Doors
		{
			get { return this.doors; }
			set { this.doors = value; }
		}

		public decimal LineItems
		{
			get { return this.lineItems; }
			set { this.lineItems = value; }
        }

        public decimal FoundationPlansFees
        {
            get { return this.foundationPlansFees; }
            set { this.foundationPlansFees = value; }
        }

        public decimal WallInsulation
        {
            get { return this.wallInsulation; }
            set { this.wallInsulation = value; }
        }

        public decimal RoofInsulation
        {
            get { return this.roofInsulation; }
            set { this.roofInsulation = value; }
        }

        public BuildingOptionPrices TotalBuildingOptionPrices
		{
			get { return totalBuildingOptionPrices; }
			set { this.totalBuildingOptionPrices = value; }
		}

		public decimal BalanceOnDelivery
		{
			// Computed, not stored: for Total 10000 and Deposit 2500 this returns 7500, and a
			// deposit above the total gives a negative balance.
			get { return this.total - this.deposit; }
		}

		public decimal BuildingMaterialsWithDiscount
		{
			// Computed on read: a BuildingMaterialsTotal of 8000 less a Discount of 500 gives
			// 7500.
			get { return this.buildingMaterialsTotal - this.discount; }
		}


		// Fields ..................
		decimal tax;
		decimal total;
		decimal deposit;
		decimal buildingMaterialsTotal;
		decimal discount;
		decimal accessories;
		decimal doors;
		decimal lineItems;
        decimal foundationPlansFees;
        decimal wallInsulation;
        decimal roofInsulation;
        /// <summary>
        /// Created up front, so the option prices are not null unless a caller assigns null.
        /// </summary>
        BuildingOptionPrices totalBuildingOptionPrices = new BuildingOptionPrices();

		// Methods .................
		public object Clone()
		{
			JobCustomerPrices result = new JobCustomerPrices();
			// Uses a fresh context, so the clone's option prices are a separate copy rather than
			// shared.
			result.CopyFrom(this, new GraphCloneContext());
			return result;
		}

		private void CopyFrom(JobCustomerPrices from, GraphCloneContext context)
		{
			this.tax = from.tax;
			this.total = from.total;
			this.deposit = from.deposit;
			this.buildingMaterialsTotal = from.buildingMaterialsTotal;
			this.discount = from.discount;
			this.accessories = from.accessories;
			this.doors = from.doors;
			this.lineItems = from.lineItems;
            this.wallInsulation = from.wallInsulation;
            this.roofInsulation = from.roofInsulation;
            this.foundationPlansFees = from.foundationPlansFees;
			// The only member that needs the context; the decimals are value types and copy
			// directly.
			this.totalBuildingOptionPrices = (BuildingOptionPrices)context.GraphClone(from.totalBuildingOptionPrices);
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobCustomerPrices result = (JobCustomerPrices)context.GetClone(this);

			if (result == null)
			{
				result = new JobCustomerPrices();
				// Registered before CopyFrom so a repeat visit within the same context returns
				// this clone.
				context.RegisterClone(this, result);

				result.CopyFrom(this, context);
			}

			return result;
		}
	}
}
