using System;
using System.Collections.Generic;
using System.IO;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Dxf;
using ALTENOR.Presentation;
using ALTENOR.Services;
using ALTENOR.Validation;
using ALTENOR.Validation.Business;
using WW.Cad.IO;

namespace ALTENOR.Example
{
    /// <summary>
    /// Uses the library the way the quoting client does: a job with a main building and a front
    /// lean-to, validated, summarized, exported to MBS input folders and drawn as a 3D DXF scene.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: ALTENOR.Example.exe <output-directory>");
                return 1;
            }
            string outputDirectory = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(outputDirectory);

            // 1. A job with a customer, a site address, a main building and a front lean-to.
            Job job = new Job();
            job.JobNumber = "1001";
            job.ProjectName = "Example Shop";
            job.Customer = new Customer();
            job.Customer.FirstName = "Pat";
            job.Customer.LastName = "Builder";
            job.Customer.Address.AddressLine1 = "100 Main Street";
            job.Customer.Address.City = "Austin";
            job.Customer.Address.State = "TX";
            job.Customer.Address.ZipCode = "78701";
            job.Customer.Address.Country = "United States";
            job.Customer.Lead.LeadSource = new LeadSource("Web") { LeadSourceType = LeadSourceType.Web };
            job.SitePerson.Address.AddressLine1 = "200 Ranch Road";
            job.SitePerson.Address.City = "Austin";
            job.SitePerson.Address.State = "TX";
            job.SitePerson.Address.ZipCode = "78702";
            job.SitePerson.Address.Country = "United States";

            BuildingManagerService buildingManager = new BuildingManagerService();
            JobBuilding main = buildingManager.CreateBuilding(job, null, BuildingRelationshipType.Main);
            buildingManager.CreateLeanTo(job, main, Side.Front);

            // The vendor the job is quoted against: its quote and each building's vendor prices.
            Vendor vendor = new Vendor { LogicalId = Guid.NewGuid(), Name = "Example Steel" };
            job.JobQuote = new JobQuote();
            job.VendorJobQuoteDictionary.Add(vendor, job.JobQuote);
            foreach (JobBuilding jobBuilding in job.Buildings)
                jobBuilding.VendorBuildingPricesDictionary.Add(vendor, new JobBuildingVendorPrices());

            // 2. Validation.
            List<ValidationError> errors = new List<ValidationError>();
            JobValidator.Validate(new ValidationContext(job, new List<DoorModel>()), job, errors);
            UnitConverterProvider units = new UnitConverterProvider(MeasurementsSystem.Imperial);
            if (errors.Count == 0)
                Console.WriteLine("Validation: no problems.");
            foreach (ValidationError error in errors)
                Console.WriteLine("Validation: " + error.GetDescription(units));

            // 3. Building summaries in imperial units.
            foreach (JobBuilding jobBuilding in job.Buildings)
                Console.WriteLine(jobBuilding.DisplayName + ": " + BuildingUtil.GetBuildingSummary(jobBuilding.Building, units));

            // 4. MBS export, saved as a folder tree.
            FileNode export = new MultiBuildingMbsExportService(units).ExportMultiBuildingJob(job);
            export.SaveDirectoryNode(outputDirectory);
            Console.WriteLine("Wrote " + Path.Combine(outputDirectory, export.Name));

            // 5. The job's 3D scene as a DXF file.
            SceneDrawing scene = new SceneDrawing(new RenderingOptions());
            JobSceneBuilder.PopulateJobBuildings(scene, job);
            string dxfPath = Path.Combine(outputDirectory, "scene.dxf");
            DxfWriter.Write(dxfPath, scene.Model, false);
            Console.WriteLine("Wrote " + dxfPath);
            return 0;
        }
    }
}
