/*
 * Turns a job's stacked price layers into base cost, markup and total cost figures for the job,
 * its buildings, its mezzanines and buildings and mezzanines together. The constructor treats
 * every layer but the last as base cost and the last as the markup, and sums them with the +
 * operators of JobPrices and BuildingPrices. UpdateTotal later copies user-editable markup fields
 * into the last job layer and recomputes totals, discount, tax and deposit in a fixed order,
 * relying on the fields the constructor built. The vendor is only stored and exposed.
 */
using System;
using System.Collections.Generic;

using ALTENOR.Data.Business;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class JobSalesPersonPrices
	{
		private Vendor vendor;

		private JobQuote jobQuote;

		private JobPrices jobBaseCost;
		private JobPrices jobMarkup;
		private JobPrices jobTotalCost;

		private BuildingPrices buildingsBaseCost;
		private BuildingPrices buildingsMarkup;
		private BuildingPrices buildingsTotalCost;

		private BuildingPrices mezzaninesBaseCost;
		private BuildingPrices mezzaninesMarkup;
		private BuildingPrices mezzaninesTotalCost;

		private BuildingPrices buildingsAndMezzaninesBaseCost;
		private BuildingPrices buildingsAndMezzaninesMarkup;
		private BuildingPrices buildingsAndMezzaninesTotalCost;

		public JobSalesPersonPrices(Vendor vendor, JobQuote jobQuote, 
			List<BuildingPrices> buildingsPricesLayers, List<BuildingPrices> mezzaninesPricesLayers)
		{
			this.vendor = vendor;
			this.jobQuote = jobQuote;

			this.jobBaseCost = new JobPrices();
			this.buildingsBaseCost = new BuildingPrices();
			this.mezzaninesBaseCost = new BuildingPrices();
			// Sums layers 0 to Count-2 into the base costs, so with three layers the base is layer
			// 0 plus layer 1. jobQuote.JobPricesLayers and mezzaninesPricesLayers are read at the
			// same indexes, so each needs at least as many entries as buildingsPricesLayers; with
			// zero layers the loop does not run.
			for (int i = 0; i < buildingsPricesLayers.Count - 1; i++)
			{
				this.jobBaseCost = this.jobBaseCost + jobQuote.JobPricesLayers[i];
				this.buildingsBaseCost = this.buildingsBaseCost + buildingsPricesLayers[i];
				this.mezzaninesBaseCost = this.mezzaninesBaseCost + mezzaninesPricesLayers[i];
			}
			this.buildingsBaseCost.RecalculateBuildingMaterialsTotal();
			this.mezzaninesBaseCost.RecalculateBuildingMaterialsTotal();
			this.buildingsAndMezzaninesBaseCost = this.buildingsBaseCost + this.mezzaninesBaseCost;

			// The last layer is the markup: with three layers it is layer 2, with one layer it is
			// layer 0 and the base costs stay empty, and with none, new empty prices are used.
			bool isLastLayerDefined = buildingsPricesLayers.Count > 0;
			if (isLastLayerDefined)
			{
				this.jobMarkup = jobQuote.JobPricesLayers[buildingsPricesLayers.Count - 1];
				this.buildingsMarkup = buildingsPricesLayers[buildingsPricesLayers.Count - 1];
				this.mezzaninesMarkup = mezzaninesPricesLayers[buildingsPricesLayers.Count - 1];
			}
			else
			{
				this.jobMarkup = new JobPrices();
				this.buildingsMarkup = new BuildingPrices();
				this.mezzaninesMarkup = new BuildingPrices();
			}

			this.buildingsMarkup.RecalculateBuildingMaterialsTotal();
			this.mezzaninesMarkup.RecalculateBuildingMaterialsTotal();
			this.buildingsAndMezzaninesMarkup = this.buildingsMarkup + this.mezzaninesMarkup;

			this.jobTotalCost = this.jobBaseCost + this.jobMarkup;
			// The total is first the plain sum of base and markup, then OverrideSpecialFields is
			// applied with the markup; UpdateTotal repeats this same order.
			this.jobTotalCost.OverrideSpecialFields(this.jobMarkup);
			this.buildingsTotalCost = this.buildingsBaseCost + this.buildingsMarkup;
			this.mezzaninesTotalCost = this.mezzaninesBaseCost + this.mezzaninesMarkup;
			this.buildingsAndMezzaninesTotalCost = this.buildingsTotalCost + this.mezzaninesTotalCost;
		}

		/// <summary>
		/// Vendor to which JobPrices belongs
		/// </summary>
		public Vendor Vendor
		{
			get { return this.vendor; }
		}

		public JobPrices JobBaseCost
		{
			get { return this.jobBaseCost; }
		}

		public JobPrices JobMarkup
		{
			get { return this.jobMarkup; }
		}

		public JobPrices JobTotalCost
		{
			get { return this.jobTotalCost; }
		}

		public BuildingPrices BuildingsBaseCost
		{
			get { return this.buildingsBaseCost; }
		}

		public BuildingPrices BuildingsMarkup
		{
			get { return this.buildingsMarkup; }
		}

		public BuildingPrices BuildingsTotalCost
		{
			get { return this.buildingsTotalCost; }
		}

		public BuildingPrices MezzaninesBaseCost
		{
			get { return this.mezzaninesBaseCost; }
		}

		public BuildingPrices MezzaninesMarkup
		{
			get { return this.mezzaninesMarkup; }
		}

		public BuildingPrices MezzaninesTotalCost
		{
			get { return this.mezzaninesTotalCost; }
		}

		public BuildingPrices BuildingsAndMezzaninesBaseCost
		{
			get { return this.buildingsAndMezzaninesBaseCost; }
		}

		public BuildingPrices BuildingsAndMezzaninesMarkup
		{
			get { return this.buildingsAndMezzaninesMarkup; }
		}

		public BuildingPrices BuildingsAndMezzaninesTotalCost
		{
			get { return this.buildingsAndMezzaninesTotalCost; }
		}

		/// <summary>
		/// Recalculate Tax, Discount, and Total
		/// </summary>
		public void UpdateTotal(JobMarkup sourceSalesPersonJobMarkup)
		{
			// Copy Job Markup Fields JUST on the last sales person's layer
			JobPricesCollection layers = this.jobQuote.JobPricesLayers;
			// Assumes the quote has at least one job layer; the user-editable fields land in that
			// last layer, and its fractions drive the discount, tax and deposit below.
			JobMarkup lastLayerJobMarkup = layers[layers.Count - 1].JobMarkup;

			lastLayerJobMarkup.CopyUserMutableFields(sourceSalesPersonJobMarkup);

			this.buildingsMarkup.RecalculateTotal();
			this.buildingsTotalCost.AssignSumOf(this.buildingsBaseCost, this.buildingsMarkup);
			this.buildingsTotalCost.RecalculateTotal();

			this.mezzaninesMarkup.RecalculateTotal();
			this.mezzaninesTotalCost.AssignSumOf(this.mezzaninesBaseCost, this.mezzaninesMarkup);
			this.mezzaninesTotalCost.RecalculateTotal();

			// Local combined base cost, used only for the tax step; the field of the same name is
			// left unchanged.
			BuildingPrices buildingsAndMezzaninesBaseCost = new BuildingPrices();
			buildingsAndMezzaninesBaseCost.AssignSumOf(this.buildingsBaseCost, this.mezzaninesBaseCost);
			buildingsAndMezzaninesBaseCost.RecalculateTotal();
			
			this.buildingsAndMezzaninesMarkup.AssignSumOf(this.buildingsMarkup, this.mezzaninesMarkup);
			this.buildingsAndMezzaninesTotalCost.AssignSumOf(this.buildingsTotalCost, this.mezzaninesTotalCost);

			// Initial layered jobMarkup.TaxFraction, jobMarkup.DepositFraction are from
			// last sales person's copy. Reassign BuildingsTotal, override since it might
			// relate to TaxableSalesPercentage and other override fields
			this.jobMarkup.BuildingsTotal = this.buildingsAndMezzaninesMarkup.Total;
			this.jobMarkup.RecalculateTotal();

			// Rebuilt from the base and the just-recalculated markup, then overridden as in the
			// constructor; the discount step reads jobTotalCost, so this must come first.
			this.jobTotalCost.AssignSumOf(this.jobBaseCost, this.jobMarkup);
			this.jobTotalCost.OverrideSpecialFields(this.jobMarkup);

			// Discount maximum, or discount fraction times building total if smaller
			jobMarkup.Discount = Math.Min(
                jobMarkup.DiscountMaximum,
				jobTotalCost.GetBuildingMaterialsTotal(buildingsTotalCost + mezzaninesTotalCost) * 
					(decimal)lastLayerJobMarkup.DiscountFraction);
			// Example for the discount above: a materials total of 20000 with a fraction of 0.05
			// gives 1000, capped by a maximum of 750, so the markup discount is 750; the total's
			// discount adds the base discount to it.
			jobTotalCost.Discount = jobBaseCost.Discount + jobMarkup.Discount;

			// Tax uses the combined base cost's materials total, not the total cost: 10000 at a
			// tax fraction of 0.07 gives 700, and the base tax is then added for the total.
			jobMarkup.Tax = buildingsAndMezzaninesBaseCost.BuildingMaterialsTotal * (decimal)lastLayerJobMarkup.TaxFraction;
			jobTotalCost.Tax = jobBaseCost.Tax + jobMarkup.Tax;

			// Computed last so it reads jobTotalCost after its discount and tax were set: 0.25 of
			// 12000 is 3000, which wins over a minimum of 1000. The total's deposit is the markup
			// deposit alone, not added to a base deposit.
			jobMarkup.Deposit = Math.Max(
				(decimal)lastLayerJobMarkup.DepositFraction * jobTotalCost.TotalWithDiscountAndShipping,
				lastLayerJobMarkup.DepositMinimum);
			jobTotalCost.Deposit = jobMarkup.Deposit;
		}
	}
}
