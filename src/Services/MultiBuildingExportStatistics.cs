using ALTENOR.Data.Business;
using System.Collections.Generic;

namespace ALTENOR.Services
{
   /// <summary>
   /// Represents comprehensive statistics for multi-building render asset validation.
   /// </summary>
   public class MultiBuildingExportStatistics
   {
      /// <summary>
      /// Gets or sets the job number.
      /// </summary>
      public string JobNumber { get; set; }

      /// <summary>
      /// Gets or sets the total number of buildings in the job.
      /// </summary>
      public int TotalBuildings { get; set; }

      /// <summary>
      /// Gets or sets the total number of exportable buildings.
      /// </summary>
      public int TotalExportableBuildings { get; set; }

      /// <summary>
      /// Gets or sets the per-building export status.
      /// </summary>
      public List<BuildingExportStatus> BuildingExportStatus { get; set; }

      /// <summary>
      /// Gets a value indicating whether all buildings are exportable.
      /// </summary>
      public bool AllBuildingsExportable => TotalBuildings == TotalExportableBuildings;

      /// <summary>
      /// Gets a value indicating whether there are any exportable buildings.
      /// </summary>
      public bool HasExportableBuildings => TotalExportableBuildings > 0;
   }

   /// <summary>
   /// Represents the export status for an individual building.
   /// </summary>
   public class BuildingExportStatus
   {
      /// <summary>
      /// Gets or sets the building display name.
      /// </summary>
      public string BuildingName { get; set; }

      /// <summary>
      /// Gets or sets the building relationship type.
      /// </summary>
      public BuildingRelationshipType RelationshipType { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether the building has vendor pricing.
      /// </summary>
      public bool HasVendorPricing { get; set; }

      /// <summary>
      /// Gets or sets the number of vendors with pricing.
      /// </summary>
      public int VendorCount { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether the building has mezzanines.
      /// </summary>
      public bool HasMezzanines { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether the building can be exported.
      /// </summary>
      public bool CanExport { get; set; }
   }
}
