/*
 * Bundles the job, building, supplier and dealer companies, company-level markup and price totals,
 * a drawing context and two pricing flags into one serializable object that carries them together.
 * The constructor fills every property from its matching argument, and the class has no other
 * logic. Because every property has a public setter, a holder can replace any value after
 * construction, and nothing keeps the values consistent with each other.
 */
using System;
using ALTENOR.Dxf;
 
namespace ALTENOR.Data.Business
{
   [Serializable]
    public class PurchaseOrderInfo
 {
     
     

      /// <summary>
      /// Assigns each argument to the property of the same name, with no checks. Null references
      /// are stored as given, and so is any integer for the layer count, including zero or a
      /// negative number.
      /// </summary>
      public PurchaseOrderInfo(IUnitConverterProvider unitConverterProvider, Job job, JobBuilding jobBuilding, CompanyT supplierCompany, CompanyOccasionalData supplierCompanyOccassionalData, CompanyT dealerCompany, JobMarkup totalJobMarkupForCompany, JobPrices totalJobPricesForCompany, BuildingMarkup totalBuildingMarkupForCompany, BuildingPrices totalBuildingPricesForCompany, BuildingOptionPrices totalBuildingOptionPricesForCompany, DrawingInfoContext drawingInfoContext, bool isParentPurchaseOrder, int noOfPricingLayersToBeExcludedForCompany)
      {
         UnitConverterProvider = unitConverterProvider;
         Job = job;
         JobBuilding = jobBuilding;
         SupplierCompany = supplierCompany;
         SupplierCompanyOccassionalData = supplierCompanyOccassionalData;
         DealerCompany = dealerCompany;
         TotalJobMarkupForCompany = totalJobMarkupForCompany;
         TotalJobPricesForCompany = totalJobPricesForCompany;
         TotalBuildingMarkupForCompany = totalBuildingMarkupForCompany;
         TotalBuildingPricesForCompany = totalBuildingPricesForCompany;
         TotalBuildingOptionPricesForCompany = totalBuildingOptionPricesForCompany;
         DrawingInfoContext = drawingInfoContext;
         IsParentPurchaseOrder = isParentPurchaseOrder;
         NoOfPricingLayersToBeExcludedForCompany = noOfPricingLayersToBeExcludedForCompany;
      }

      public IUnitConverterProvider UnitConverterProvider { get; set; }
      public Job Job { get; set; }
      public JobBuilding JobBuilding { get; set; }
      public CompanyT SupplierCompany { get; set; }
      public CompanyOccasionalData SupplierCompanyOccassionalData { get; set; }
      public CompanyT DealerCompany { get; set; }
      public JobMarkup TotalJobMarkupForCompany { get; set; }
      public JobPrices TotalJobPricesForCompany { get; set; }
      public BuildingMarkup TotalBuildingMarkupForCompany { get; set; }
      public BuildingPrices TotalBuildingPricesForCompany { get; set; }
      public BuildingOptionPrices TotalBuildingOptionPricesForCompany { get; set; }
      public DrawingInfoContext DrawingInfoContext { get; set; }
      public bool IsParentPurchaseOrder { get; set; }
      /// <summary>
      /// Only stored here. Nothing in this class reads it or limits its range.
      /// </summary>
      public int NoOfPricingLayersToBeExcludedForCompany { get; set; }  
   }
}
