using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Utilities;
using ALTENOR.Validation.Business;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ALTENOR.Services
{
	/// <summary>
	/// Export service for multi-building projects
	/// Generates individual building ZIP files with MBS.IN input files for each building in a job
	/// </summary>
	public class MultiBuildingMbsExportService
	{
		private readonly IUnitConverterProvider _unitConverterProvider;

		/// <summary>
		/// Constructor initializes default unit converter provider
		/// </summary>
		public MultiBuildingMbsExportService(IUnitConverterProvider unitConverterProvider = null)
		{
			// When no provider is passed, a default UnitConverterProvider is used, so the distance
			// strings in the readmes follow whatever units that default gives.
			_unitConverterProvider = unitConverterProvider ?? new UnitConverterProvider();
		}

		/// <summary>
		/// Exports a multi-building job as a hierarchical ZIP archive
		/// Each building gets its own directory with isolated design files and MBS.IN
		/// </summary>
		/// <param name="job">Multi-building job to export</param>
		/// <returns>FileNode representing the root directory for ZIP creation</returns>
		public FileNode ExportMultiBuildingJob(Job job, Func<JobBuilding, FileNode> desLoadNodeFactory = null)
		{
			if (job == null)
				throw new ArgumentNullException(nameof(job));
			if (job.Buildings == null || job.Buildings.Count == 0)
				throw new ArgumentException("Job must contain at least one building.", nameof(job));

			string customerName = GetSafeCustomerName(job);
			// The root folder name is "{JobNumber}_{customer}", for example job 2417 with customer
			// folder "Acme" gives "2417_Acme"; the customer part falls back to "UnknownCustomer".
			string jobRootName = $"{job.JobNumber}_{customerName}";

			FileNode rootExportDir = new FileNode(jobRootName, true);

			foreach (JobBuilding building in job.Buildings)
			{
				// ExportSingleBuilding never returns null from the code shown; on failure it
				// returns a folder holding an error text file, so a bad building still shows up in
				// the export instead of stopping the whole job.
				FileNode buildingDir = ExportSingleBuilding(job, building, desLoadNodeFactory);
				if (buildingDir != null)
				{
					// Folder names are built from the job number and the building's safe name, so
					// two buildings can collide; AddWithUniqueName is what keeps siblings from
					// overwriting each other, and mezzanine and wrap-corner folders go through the
					// same call.
					FileNodeUtil.AddWithUniqueName(rootExportDir, buildingDir);
				}

				// Create mezzanines as separate buildings at root level (flattened structure)
				ExportMezzaninesFlat(job, building, rootExportDir);
			}

			// Each active corner lean-to becomes its own sibling
			// building folder ({JN}-WRAP-{corner}) at root level, exactly like a
			// mezzanine.
			ExportWrapCorners(job, rootExportDir);

			// Add job-level summary markdown file
			FileNode summaryFile = GenerateJobSummaryMarkdown(job, customerName);
			// The summary is added last so that it sits beside every building, mezzanine and
			// wrap-corner folder already placed at the root.
			FileNodeUtil.AddWithUniqueName(rootExportDir, summaryFile);

			return rootExportDir;
		}

		/// <summary>
		/// Exports a single building from a multi-building job as a standalone MBS.IN
		/// </summary>
		/// <param name="job">Multi-building job</param>
		/// <param name="jobBuilding">Specific building to export</param>
		/// <returns>FileNode representing the building export</returns>
		public FileNode ExportSingleBuilding(Job job, JobBuilding jobBuilding, Func<JobBuilding, FileNode> desLoadNodeFactory = null)
		{
			if (job == null)
				throw new ArgumentNullException(nameof(job));
			if (jobBuilding == null)
				throw new ArgumentNullException(nameof(jobBuilding));

			string buildingName = jobBuilding.GetComputedDisplayName();
			string safeBuildingName = BuildingNameUtil.MakeSafeBuildingName(buildingName);
			// No separator is put between job number and building name, so job "2417" and safe
			// name "-B1" give "2417-B1"; any separator has to come from MakeSafeBuildingName.
			var buildingDirName = job.JobNumber + safeBuildingName;

			FileNode buildingExportDir = new FileNode(buildingDirName, true);

			try
			{
				// Step 1: Get building vendor pricing
				Vendor buildingVendor = GetBuildingVendor(job, jobBuilding);
				// A building with no vendor pricing still gets its folder, holding only the error
				// file, so the rest of the job can still be exported.
				if (buildingVendor == null)
				{
					// Create error file instead of throwing
					var errorFile = new FileNode($"{safeBuildingName}_ERROR.txt",
						Encoding.UTF8.GetBytes($"No vendor pricing available for building: {buildingName}"));
					buildingExportDir.Children.Add(errorFile);
					return buildingExportDir;
				}

				// The indexer cannot miss here: GetBuildingVendor only returns a key taken from
				// this same dictionary, and null when the dictionary is empty or null.
				var vendorPrices = jobBuilding.VendorBuildingPricesDictionary[buildingVendor];

				// Step 2: Building design files (flattened structure)
				if (vendorPrices.DesignDirectory != null)
				{
					// The vendor's design files are added by reference into this folder, not
					// copied, so the same FileNode instances stay shared with the stored pricing
					// data.
					foreach (var file in vendorPrices.DesignDirectory.Children)
					{
						buildingExportDir.Children.Add(file);
					}
				}

				// Step 3: Generate single-building MBS.IN with isolated context
				FileNode buildingMbsInFile = GenerateBuildingMbsInFile(job, jobBuilding);
				// The generated node is renamed to "MBS.IN" whatever name GenerateFileNode gave
				// it, because every building folder has to carry its input under this fixed name.
				buildingMbsInFile.Name = "MBS.IN";
				buildingExportDir.Children.Add(buildingMbsInFile);

				// Step 3.5: Generate DES_LOAD.IN (optional - only for HSS column buildings)
				FileNode desLoadIn = desLoadNodeFactory == null ? null : desLoadNodeFactory(jobBuilding);
				if (desLoadIn != null)
				{
					buildingExportDir.Children.Add(desLoadIn);
				}

				//   Step 4: Generate building relationship info file
				FileNode relationshipInfoFile = GenerateBuildingRelationshipMarkdown(job, jobBuilding, safeBuildingName);
				buildingExportDir.Children.Add(relationshipInfoFile);

			}
			catch (Exception)
			{
				// Create diagnostic error file instead of throwing
				var errorFile = new FileNode($"{safeBuildingName}_EXPORT_ERROR.txt",
					Encoding.UTF8.GetBytes($"Export failed for building '{buildingName}'. Please contact support with job number {job.JobNumber}."));
				buildingExportDir.Children.Add(errorFile);
			}

			return buildingExportDir;
		}

		/// <summary>
		/// Create a sibling wrap-corner stand-in building folder ({JN}-WRAP-{corner}) for
		/// every active corner lean-to.
		/// </summary>
		private void ExportWrapCorners(Job job, FileNode rootExportDir)
		{
			foreach (var root in job.Buildings)
			{
				// The pairs are asked for per root building, so each root contributes its own
				// corners, and the same job-level call is used again when counting corners in the
				// summary.
				foreach (var pair in WrapCornerLeanToFactory.GetActiveCornerPairs(job, root))
				{
					FileNode cornerDir = ExportWrapCornerBuilding(job, root, pair);
					if (cornerDir != null)
						FileNodeUtil.AddWithUniqueName(rootExportDir, cornerDir);
				}
			}
		}

		/// <summary>
		/// Create one FileNode folder (JN{WRAP-{corner}}) containing the corner's
		/// stand-in MBS.IN, the sibling lean-to's captured vendor design files, and a
		/// README.md explicitly labeling the building as a phantom-corner stand-in.
		/// </summary>
		private FileNode ExportWrapCornerBuilding(Job job, JobBuilding root, CornerLeanToPair pair)
		{
			string cornerId = WrapCornerLeanToFactory.GetCornerId(pair);
			try
			{
				var cornerLeanTo = WrapCornerLeanToFactory.CreateCornerLeanTo(pair);
				string safeBuildingName = BuildingNameUtil.MakeSafeBuildingName(cornerLeanTo.GetComputedDisplayName());
				var buildingDirNode = new FileNode(job.JobNumber + safeBuildingName, true);

				buildingDirNode.Children.Add(GenerateWrapCornerReadme(job, cornerLeanTo, cornerId, pair, safeBuildingName));

				// Captured vendor design files from the actual sibling lean-to's design directory.
				try
				{
					// Missing design files are not an error: a null result or a throw just leaves
					// the corner folder without vendor files.
					var cornerDir = GetPersistedCornerDesignDirectory(job, root, cornerId);
					if (cornerDir != null)
					{
						foreach (var file in cornerDir.Children)
							buildingDirNode.Children.Add(file);
					}
				}
				catch (Exception)
				{
					// No captured design files for this corner.
				}

				// MBS.IN generation has its own catch so that a failure still leaves the readme
				// and design files in the folder, along with an MBS error note.
				try
				{
					FileNode mbsInNode = GenerateBuildingMbsInFile(job, cornerLeanTo);
					mbsInNode.Name = "MBS.IN";
					buildingDirNode.Children.Add(mbsInNode);
				}
				catch (Exception)
				{
					buildingDirNode.Children.Add(new FileNode($"{safeBuildingName}_MBSIN_ERROR.txt",
						Encoding.UTF8.GetBytes($"Wrap corner MBS.IN generation failed for {cornerId}. Please contact support with job number {job.JobNumber}.")));
				}

				return buildingDirNode;
			}
			catch (Exception)
			{
				var errorFolder = new FileNode(job.JobNumber + "WRAP-" + cornerId, true);
				errorFolder.Children.Add(new FileNode("WRAP-" + cornerId + "_EXPORT_ERROR.txt",
					Encoding.UTF8.GetBytes($"Wrap corner export failed for {cornerId}. Please contact support with job number {job.JobNumber}.")));
				return errorFolder;
			}
		}

		/// <summary>
		/// Locate the persisted corner design FileNode
		/// captured for the given root building and corner, walking
		/// VendorBuildingPricesDictionary -> WrapCornerVendorPricesDictionary. Returns
		/// null when absent (no captured corner design directory).
		/// </summary>
		private FileNode GetPersistedCornerDesignDirectory(Job job, JobBuilding root, string cornerId)
		{
			var vendor = GetBuildingVendor(job, root);
			if (vendor == null)
				return null;

			// Each lookup is checked in turn, so a missing vendor entry or corner entry gives null
			// instead of a key-not-found exception.
			if (!root.VendorBuildingPricesDictionary.TryGetValue(vendor, out var vendorPrices))
				return null;

			if (!vendorPrices.WrapCornerVendorPricesDictionary.TryGetValue(cornerId, out var cornerPrices))
				return null;

			return cornerPrices.DesignDirectory;
		}

		/// <summary>
		/// Create a README.md labeling the corner building as a phantom-corner stand-in
		/// (explicitly NOT a real wrap-corner building), with the corner lean-to names and
		/// stand-in specs.
		/// </summary>
		private FileNode GenerateWrapCornerReadme(Job job, JobBuilding cornerLeanTo, string cornerId, CornerLeanToPair pair, string safeBuildingName)
		{
			var md = new StringBuilder();
			var building = cornerLeanTo.Building;
			md.AppendLine("# WRAP BUILDING: " + cornerLeanTo.GetComputedDisplayName());
			md.AppendLine();
			md.AppendLine("> **This is a wrapped-corner stand-in, not a real building.** It is a square " +
				"lean-to that models the hip corner where two lean-tos meet, priced by reducing its BOM " +
				"to the corner's parts. **Manually convert this lean-to into the actual wrapped corner** " +
				"before detailing.");
			md.AppendLine();
			// The readme carries the local time of the export, so two exports of the same job
			// never give byte-identical files.
			md.AppendLine($"**Generated**: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
			md.AppendLine();
			md.AppendLine("## Corner");
			md.AppendLine("- **Job Number**: " + job.JobNumber);
			md.AppendLine("- **Corner**: " + cornerId);
			md.AppendLine("- **Sidewall lean-to**: " + pair.Sidewall.GetComputedDisplayName());
			md.AppendLine("- **Endwall lean-to**: " + pair.Endwall.GetComputedDisplayName());
			md.AppendLine();
			md.AppendLine("## Stand-in Specifications");
			md.AppendLine("- **Footprint**: " + _unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(building.Width) + " x " + _unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(building.Length));
			md.AppendLine("- **High Eave**: " + _unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(building.FrontWall.EaveHeight));
			md.AppendLine("- **Preset**: " + WrappedCornerValidator.DerivePreset(building));

			var content = Encoding.UTF8.GetBytes(md.ToString());
			// The readme name repeats the folder name, for example "2417" + "-WRAP-NE" gives
			// "2417-WRAP-NE_README.md".
			return new FileNode($"{job.JobNumber}{safeBuildingName}_README.md", content);
		}

		/// <summary>
		/// Get vendor for a building that has vendor pricing
		/// </summary>
		private Vendor GetBuildingVendor(Job job, JobBuilding jobBuilding)
		{
			// Check if building has any vendor pricing
			if (jobBuilding.VendorBuildingPricesDictionary?.Count > 0)
			{
				// Try to find matching vendor from job level preference
				if (job.CurrentVendor != null)
				{
					// The job's current vendor is matched by logical id rather than by reference,
					// so an equivalent Vendor instance still picks up this building's pricing key.
					var matchingVendor = jobBuilding.VendorBuildingPricesDictionary.Keys
						.FirstOrDefault(v => Vendor.AreLogicalIdsEqual(v, job.CurrentVendor));
					if (matchingVendor != null)
						return matchingVendor;
				}

				// Fallback to first available vendor
				return jobBuilding.VendorBuildingPricesDictionary.Keys.FirstOrDefault();
			}

			return null;
		}

		/// <summary>
		/// Generates MBS.IN file content for a single building from multi-building job with pre-computed error handling
		/// Uses isolated single-building context to prevent cross-building contamination
		/// </summary>
		/// <param name="job">Multi-building job</param>
		/// <param name="jobBuilding">Specific JobBuilding to generate MBS.IN for</param>
		/// <returns>FileNode representing the generated MBS.IN file</returns>
		public FileNode GenerateBuildingMbsInFile(Job job, JobBuilding jobBuilding)
		{
			string buildingName = jobBuilding.GetComputedDisplayName();
			string safeBuildingName = MakeSafeFileName(buildingName);

			try
			{
				// Create single-building context job for isolated calculations
				Job singleBuildingJob = CreateSingleBuildingJob(job, jobBuilding);

				// Delegate to proven GenerateMbsIn.GenerateFileNode() method with isolated context
				FileNode mbsInFileNode = GenerateMbsIn.GenerateFileNode(singleBuildingJob);

				return mbsInFileNode;
			}
			catch
			{
				// Re-throw the exception to be caught by the calling export workflow
				throw;
			}
		}

		/// <summary>
		/// Creates a single-building Job context from a multi-building Job to prevent cross-building contamination
		/// </summary>
		/// <param name="originalJob">Original multi-building job</param>
		/// <param name="targetBuilding">Specific building to export</param>
		/// <returns>Single-building Job with clean context</returns>
		private Job CreateSingleBuildingJob(Job originalJob, JobBuilding targetBuilding)
		{
			try
			{
				// Create isolated Job context with single building
				var singleBuildingJob = new Job
				{
					JobNumber = originalJob.JobNumber,
					ProjectName = originalJob.ProjectName + " - " + targetBuilding.GetComputedDisplayName(),
					Customer = originalJob.Customer,
					SitePerson = originalJob.SitePerson,
					JobData = originalJob.JobData,
					JobQuote = originalJob.JobQuote,
					DrawingCertification = originalJob.DrawingCertification,
					Revision = originalJob.Revision,
					SalesPerson = originalJob.SalesPerson
				};

				// Clone target building to prevent reference contamination
				var isolatedBuilding = (JobBuilding)targetBuilding.Clone();
				singleBuildingJob.Buildings.Add(isolatedBuilding);

				return singleBuildingJob;
			}
			catch (Exception ex)
			{
				// Wrap and re-throw with context for better error handling
				throw new InvalidOperationException($"Unable to create single-building context for MBS export", ex);
			}
		}

		/// <summary>
		/// Export mezzanines for a specific building
		/// </summary>
		private FileNode ExportBuildingMezzanines(Job job, JobBuilding jobBuilding, JobBuildingVendorPrices vendorPrices)
		{
			var mezzanineDir = new FileNode("Mezzanines", true);

			int mezzanineIndex = 0;
			// Folder numbers start at 1, so the first entry gives "..._Mezzanine1".
			foreach (var mezzanine in vendorPrices.JobMezzanineVendorPricesCollection)
			{
				string mezzanineFolderName = $"{job.JobNumber}_{MakeSafeFileName(jobBuilding.GetComputedDisplayName())}_Mezzanine{mezzanineIndex + 1}";
				var mezzanineDirNode = new FileNode(mezzanineFolderName, true);

				// Add mezzanine design files if available
				if (mezzanine.DesignDirectory != null)
				{
					mezzanineDirNode.Children.Add(mezzanine.DesignDirectory);
				}

				mezzanineDir.Children.Add(mezzanineDirNode);
				mezzanineIndex++;
			}

			return mezzanineDir;
		}

		/// <summary>
		/// Export mezzanines as separate building folders at root level (flattened structure)
		/// </summary>
		/// <param name="job">Multi-building job</param>
		/// <param name="jobBuilding">Parent building containing the mezzanines</param>
		/// <param name="rootExportDir">Root export directory to add mezzanine folders to</param>
		private void ExportMezzaninesFlat(Job job, JobBuilding jobBuilding, FileNode rootExportDir)
		{
			var buildingVendor = GetBuildingVendor(job, jobBuilding);
			// ContainsKey repeats the guarantee from GetBuildingVendor, so the indexer on the next
			// line cannot throw.
			if (buildingVendor == null || !jobBuilding.VendorBuildingPricesDictionary.ContainsKey(buildingVendor))
			{
				return; // No vendor pricing available
			}

			var vendorPrices = jobBuilding.VendorBuildingPricesDictionary[buildingVendor];

			// Only process if building has mezzanines
			if (vendorPrices.JobMezzanineVendorPricesCollection?.Count > 0)
			{
				string safeBuildingName = BuildingNameUtil.MakeSafeBuildingName(jobBuilding.GetComputedDisplayName());

				int mezzanineIndex = 0;
				foreach (var mezzanine in vendorPrices.JobMezzanineVendorPricesCollection)
				{
					// Create mezzanine folder with same style as regular buildings
					string mezzanineFolderName = $"{job.JobNumber}{safeBuildingName}Mezz{mezzanineIndex + 1}";
					var mezzanineDirNode = new FileNode(mezzanineFolderName, true);

					// Add mezzanine design files if available
					if (mezzanine.DesignDirectory != null)
					{
						foreach (var file in mezzanine.DesignDirectory.Children)
						{
							mezzanineDirNode.Children.Add(file);
						}
					}

					// Generate MBS.IN file for the mezzanine
					try
					{
						FileNode mezzanineMbsInFile = GenerateBuildingMbsInFile(job, jobBuilding);
						mezzanineMbsInFile.Name = "MBS.IN";
						mezzanineDirNode.Children.Add(mezzanineMbsInFile);
					}
					catch (Exception)
					{
						mezzanineDirNode.Children.Add(new FileNode($"{mezzanineFolderName}_MBSIN_ERROR.txt",
							Encoding.UTF8.GetBytes($"Mezzanine MBS.IN generation failed for {mezzanineFolderName}. Please contact support with job number {job.JobNumber}.")));
					}

					// Add the readme to the mezzanine folder
					FileNode readmeNode = GenerateMezzanineReadme(job, jobBuilding, mezzanineIndex + 1, safeBuildingName);
					mezzanineDirNode.Children.Add(readmeNode);

					// Add mezzanine as sibling to root buildings with unique name handling
					FileNodeUtil.AddWithUniqueName(rootExportDir, mezzanineDirNode);

					mezzanineIndex++;
				}
			}
		}

		/// <summary>
		/// Generate building relationship and metadata information file
		/// </summary>
		private FileNode GenerateBuildingRelationshipInfoFile(Job job, JobBuilding jobBuilding)
		{
			var content = new StringBuilder();
			content.AppendLine($"Building Relationship Information");
			content.AppendLine($"Generated: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
			content.AppendLine();
			content.AppendLine($"Job Number: {job.JobNumber}");
			content.AppendLine($"Building Name: {jobBuilding.GetComputedDisplayName()}");
			content.AppendLine($"Building ID: {jobBuilding.Id}");
			content.AppendLine($"Relationship Type: {jobBuilding.RelationshipType}");

			if (jobBuilding.ParentBuilding != null)
			{
				content.AppendLine($"Parent Building: {jobBuilding.ParentBuilding.GetComputedDisplayName()}");
				content.AppendLine($"Attachment Side: {jobBuilding.AttachmentSide}");
			}

			// Check for child buildings
			var childBuildings = job.Buildings.Where(b => b.ParentBuilding == jobBuilding).ToList();
			if (childBuildings.Count > 0)
			{
				content.AppendLine();
				content.AppendLine("Attached Buildings:");
				foreach (var child in childBuildings)
				{
					content.AppendLine($"  - {child.GetComputedDisplayName()} ({child.RelationshipType} on {child.AttachmentSide} side)");
				}
			}

			content.AppendLine();
			// These dimensions are the raw values with no unit conversion, unlike the markdown
			// readmes.
			content.AppendLine($"Building Dimensions: {jobBuilding.Building.Width} x {jobBuilding.Building.Length} x {jobBuilding.Building.FrontWall.EaveHeight}");

			var fileName = $"{MakeSafeFileName(jobBuilding.GetComputedDisplayName())}_RelationshipInfo.txt";
			var fileNode = new FileNode(fileName, Encoding.UTF8.GetBytes(content.ToString()));
			return fileNode;
		}

		/// <summary>
		/// Generate building-specific markdown documentation file
		/// </summary>
		/// <param name="job">Multi-building job containing the building</param>
		/// <param name="jobBuilding">Specific building to document</param>
		/// <param name="safeBuildingName">Safe building name for filename generation</param>
		/// <returns>FileNode containing building documentation markdown</returns>
		private FileNode GenerateBuildingRelationshipMarkdown(Job job, JobBuilding jobBuilding, string safeBuildingName)
		{
			var content = new StringBuilder();
			content.AppendLine($"# Building Information: {jobBuilding.GetComputedDisplayName()}");
			content.AppendLine();
			content.AppendLine($"**Generated**: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
			content.AppendLine();

			// Basic Information
			content.AppendLine("## Basic Information");
			content.AppendLine($"- **Job Number**: {job.JobNumber}");
			content.AppendLine($"- **Building Name**: {jobBuilding.GetComputedDisplayName()}");
			content.AppendLine($"- **Building ID**: {jobBuilding.Id}");
			content.AppendLine($"- **Relationship Type**: {jobBuilding.RelationshipType}");

			// Parent Relationship (if applicable)
			if (jobBuilding.ParentBuilding != null)
			{
				content.AppendLine($"- **Attachment Side**: {jobBuilding.AttachmentSide}");
				content.AppendLine();
				content.AppendLine("## Parent Building");
				content.AppendLine($"- **Parent Building**: {jobBuilding.ParentBuilding.GetComputedDisplayName()}");
				content.AppendLine($"- **Parent Building ID**: {jobBuilding.ParentBuilding.Id}");
				var p = jobBuilding.ParentBuilding.Building;
				content.AppendLine($"- **Parent Dimensions**: {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(p.Width)} x {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(p.Length)} x {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(p.FrontWall.EaveHeight)}");
			}

			// Child Buildings (if any)
			var childBuildings = job.Buildings.Where(b => b.ParentBuilding == jobBuilding).ToList();
			if (childBuildings.Count > 0)
			{
				content.AppendLine();
				content.AppendLine("## Attached Buildings");
				foreach (var child in childBuildings)
				{
					content.AppendLine($"- **{child.GetComputedDisplayName()}** ({child.RelationshipType} on {child.AttachmentSide} side)");
					content.AppendLine($"  - Building ID: {child.Id}");
				}
			}

			content.AppendLine();
			content.AppendLine("## Building Specifications");
			var bldg = jobBuilding.Building;
			content.AppendLine($"- **Dimensions**: {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(bldg.Width)} x {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(bldg.Length)} x {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(bldg.FrontWall.EaveHeight)}");
			content.AppendLine($"- **Frame Type**: {jobBuilding.Building.FrameProfile}");
			content.AppendLine($"- **Building Type**: {jobBuilding.Building.BuildingType}");
			content.AppendLine();
			content.AppendLine("## EndWall Conditions");
			content.AppendLine($"- **Left EndWall**: {bldg.LeftWall.EndWallCondition}");
			content.AppendLine($"- **Right EndWall**: {bldg.RightWall.EndWallCondition}");

			// Vendor Pricing Information
			var buildingVendor = GetBuildingVendor(job, jobBuilding);
			if (buildingVendor != null)
			{
				content.AppendLine();
				content.AppendLine("## Vendor Information");
				content.AppendLine($"- **Vendor**: {buildingVendor.Name}");
				// This line is fixed text and is not checked against the files actually copied
				// into the folder.
				content.AppendLine($"- **Design Files**: DESCTRL.IN, BOM.OUT included");
			}

			// Create FileNode with safe filename using job number
			var fileName = $"{job.JobNumber}{safeBuildingName}_README.md";
			var fileNode = new FileNode(fileName, Encoding.UTF8.GetBytes(content.ToString()));
			return fileNode;
		}

		/// <summary>
		/// Generate job-level summary file
		/// </summary>
		private FileNode GenerateJobSummaryFile(Job job)
		{
			var content = new StringBuilder();
			content.AppendLine($"Multi-Building Job Summary");
			content.AppendLine($"Generated: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
			content.AppendLine();
			content.AppendLine($"Job Number: {job.JobNumber}");
			content.AppendLine($"Project Name: {job.ProjectName}");
			content.AppendLine($"Customer: {job.Customer?.FullName}");
			content.AppendLine($"Total Buildings: {job.Buildings.Count}");
			content.AppendLine();
			content.AppendLine("Building Structure:");

			// Show hierarchical structure
			var mainBuildings = job.Buildings.Where(b => b.RelationshipType == BuildingRelationshipType.Main).ToList();
			foreach (var mainBuilding in mainBuildings)
			{
				content.AppendLine($"├── {mainBuilding.GetComputedDisplayName()} (Main Building)");

				var attachedBuildings = job.Buildings.Where(b => b.ParentBuilding == mainBuilding).ToList();
				foreach (var attached in attachedBuildings)
				{
					// Last() is compared by reference to draw the closing branch on the final
					// child only.
					var prefix = attachedBuildings.Last() == attached ? "└──" : "├──";
					content.AppendLine($"│   {prefix} {attached.GetComputedDisplayName()} ({attached.RelationshipType} - {attached.AttachmentSide} side)");
				}
			}

			// Handle attached buildings without matching parents (broken relationships)
			var orphanedBuildings = job.Buildings.Where(b => b.RelationshipType != BuildingRelationshipType.Main && b.ParentBuilding == null).ToList();
			if (orphanedBuildings.Count > 0)
			{
				content.AppendLine();
				content.AppendLine("Orphaned Buildings (Parent Not Found):");
				foreach (var orphan in orphanedBuildings)
				{
					content.AppendLine($"├── {orphan.GetComputedDisplayName()} (Parent reference is null)");
				}
			}

			var fileName = $"{job.JobNumber}_JobSummary.txt";
			var fileNode = new FileNode(fileName, Encoding.UTF8.GetBytes(content.ToString()));
			return fileNode;
		}

		/// <summary>
		/// Generates job-level markdown documentation file with project hierarchy
		/// Provides comprehensive overview of multi-building project structure
		/// </summary>
		/// <param name="job">Multi-building job to document</param>
		/// <param name="customerName">Customer name for filename</param>
		/// <returns>FileNode containing job summary markdown</returns>
		private FileNode GenerateJobSummaryMarkdown(Job job, string customerName)
		{
			var content = new StringBuilder();
			content.AppendLine($"# Project Summary: {job.JobNumber}_{customerName}");
			content.AppendLine();
			content.AppendLine($"**Generated**: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
			content.AppendLine();

			// Project Information
			content.AppendLine("## Project Information");
			content.AppendLine($"- **Job Number**: {job.JobNumber}");
			content.AppendLine($"- **Customer**: {job.Customer?.FullName ?? "Unknown"}");
			content.AppendLine($"- **Project Name**: {job.ProjectName ?? "N/A"}");
			content.AppendLine($"- **Total Buildings**: {job.Buildings.Count}");
			content.AppendLine();

			// Building Structure with Tree View
			content.AppendLine("## Building Structure");
			content.AppendLine("```");

			var mainBuildings = job.Buildings.Where(b => b.RelationshipType == BuildingRelationshipType.Main).ToList();
			foreach (var mainBuilding in mainBuildings)
			{
				content.AppendLine($"├── {mainBuilding.GetComputedDisplayName()} (Main Building)");

				// Regular attached buildings.
				var children = new List<string>();
				foreach (var attached in job.Buildings.Where(b => b.ParentBuilding == mainBuilding))
					children.Add($"{attached.GetComputedDisplayName()} ({attached.RelationshipType} - {attached.AttachmentSide} side)");
				// Phantom wrap-corner stand-ins (one per active corner lean-to).
				foreach (var pair in WrapCornerLeanToFactory.GetActiveCornerPairs(job, mainBuilding))
					children.Add($"WRAP-{WrapCornerLeanToFactory.GetCornerId(pair)} (Wrapped corner stand-in)");

				for (int i = 0; i < children.Count; i++)
				{
					var prefix = (i == children.Count - 1) ? "└──" : "├──";
					content.AppendLine($"│   {prefix} {children[i]}");
				}
			}

			content.AppendLine("```");
			content.AppendLine();

			// Export Statistics
			content.AppendLine("## Export Summary");
			var mainBuildingCount = job.Buildings.Count(b => b.RelationshipType == BuildingRelationshipType.Main);
			var attachedBuildingCount = job.Buildings.Count(b => b.RelationshipType != BuildingRelationshipType.Main);
			// Mezzanines are summed over every vendor's pricing, not just the chosen vendor, so
			// this count can be higher than the number of mezzanine folders exported.
			var totalMezzanines = job.Buildings.Sum(b => b.VendorBuildingPricesDictionary?.Values.Sum(v => v.JobMezzanineVendorPricesCollection?.Count ?? 0) ?? 0);
			// Count of active corner lean-tos exported as wrap-corner stand-ins.
			var totalWrapCorners = job.Buildings.Sum(b => WrapCornerLeanToFactory.GetActiveCornerPairs(job, b).Count);

			content.AppendLine($"- **Main Buildings**: {mainBuildingCount}");
			content.AppendLine($"- **Attached Buildings**: {attachedBuildingCount}");
			content.AppendLine($"- **Mezzanines**: {totalMezzanines}");
			content.AppendLine($"- **Wrapped Corners**: {totalWrapCorners}");
			content.AppendLine($"- **Export Date**: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");

			var fileName = $"{job.JobNumber}_{customerName}_README.md";
			var fileNode = new FileNode(fileName, Encoding.UTF8.GetBytes(content.ToString()));
			return fileNode;
		}

		/// <summary>
		/// Generates mezzanine-specific readme file with building relationship information
		/// </summary>
		/// <param name="job">Multi-building job containing the mezzanine</param>
		/// <param name="parentBuilding">Parent building that contains this mezzanine</param>
		/// <param name="mezzanineNumber">Mezzanine number within the building (1-based)</param>
		/// <param name="safeBuildingName">Safe building name for filename generation</param>
		/// <returns>FileNode containing mezzanine readme content</returns>
		private FileNode GenerateMezzanineReadme(Job job, JobBuilding parentBuilding, int mezzanineNumber, string safeBuildingName)
		{
			var content = new StringBuilder();
			content.AppendLine($"# Mezzanine Information: {parentBuilding.GetComputedDisplayName()} - Level {mezzanineNumber}");
			content.AppendLine();
			content.AppendLine($"**Generated**: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
			content.AppendLine();

			// Basic Information
			content.AppendLine("## Basic Information");
			content.AppendLine($"- **Job Number**: {job.JobNumber}");
			content.AppendLine($"- **Parent Building**: {parentBuilding.GetComputedDisplayName()}");
			content.AppendLine($"- **Parent Building ID**: {parentBuilding.Id}");
			content.AppendLine($"- **Mezzanine Level**: {mezzanineNumber}");
			content.AppendLine($"- **Building Type**: Mezzanine");
			content.AppendLine();

			// Parent Building
			content.AppendLine("## Parent Building Information");
			content.AppendLine($"- **Relationship Type**: {parentBuilding.RelationshipType}");
			if (parentBuilding.ParentBuilding != null)
			{
				content.AppendLine($"- **Attachment Side**: {parentBuilding.AttachmentSide}");
				content.AppendLine($"- **Attached To**: {parentBuilding.ParentBuilding.GetComputedDisplayName()}");
			}
			// Dimensions
			var pb = parentBuilding.Building;
			content.AppendLine($"- **Dimensions**: {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(pb.Width)} x {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(pb.Length)} x {_unitConverterProvider.DistanceUnitConverter.ToTargetUnitShortString(pb.FrontWall.EaveHeight)}");
			content.AppendLine();

			// File Contents Information
			content.AppendLine("## Files Included");
			content.AppendLine("- **MBS.IN**: Mezzanine-specific MBS input file");
			content.AppendLine("- **Design Files**: Vendor-provided design and calculation files");

			var fileName = $"{job.JobNumber}{safeBuildingName}Mezz{mezzanineNumber}_README.md";
			var fileNode = new FileNode(fileName, Encoding.UTF8.GetBytes(content.ToString()));
			return fileNode;
		}


		/// <summary>
		/// Utility method to create safe file names
		/// </summary>
		private string MakeSafeFileName(string fileName)
		{
			// Null, empty or whitespace-only names all become "Unknown", so two such buildings get
			// the same file name.
			if (string.IsNullOrEmpty(fileName) || fileName.Trim().Length == 0)
				return "Unknown";

			char[] invalidChars = Path.GetInvalidFileNameChars();
			string safeName = fileName;

			foreach (char c in invalidChars)
			{
				// Each invalid character becomes an underscore, for example "A/B" gives "A_B";
				// different names can therefore map to the same result.
				safeName = safeName.Replace(c, '_');
			}

			// Also replace spaces with underscores for consistency
			safeName = safeName.Replace(' ', '_');

			return safeName;
		}

		/// <summary>
		/// Gets safe customer folder name using Job.GetCustomerFolderName() helper
		/// </summary>
		/// <param name="job">Multi-building job</param>
		/// <returns>Customer folder name or fallback</returns>
		private string GetSafeCustomerName(Job job)
		{
			// A null customer gives the same fallback as a failing folder-name helper, so the root
			// folder name always has a customer part.
			if (job?.Customer == null)
				return "UnknownCustomer";

			try
			{
				return job.GetCustomerFolderName();
			}
			catch (Exception)
			{
				// Fallback if job is not properly configured
				return "UnknownCustomer";
			}
		}

		/// <summary>
		/// Checks if job has any mezzanines across all buildings
		/// </summary>
		/// <param name="job">Job to check</param>
		/// <returns>True if any building has mezzanines</returns>
		private bool HasMezzanines(Job job)
		{
			if (job?.Buildings == null)
				return false;

			return job.Buildings.Any(building =>
				building.VendorBuildingPricesDictionary?.Values.Any(v => v.JobMezzanineVendorPricesCollection?.Count > 0) == true);
		}

		/// <summary>
		/// Gets export statistics for a multi-building job
		/// </summary>
		/// <param name="job">Multi-building job</param>
		/// <returns>Export statistics</returns>
		public MultiBuildingExportStatistics GetExportStatistics(Job job)
		{
			var stats = new MultiBuildingExportStatistics
			{
				JobNumber = job.JobNumber,
				TotalBuildings = job.Buildings.Count,
				BuildingExportStatus = new List<BuildingExportStatus>()
			};

			foreach (var building in job.Buildings)
			{
				var status = new BuildingExportStatus
				{
					BuildingName = building.GetComputedDisplayName(),
					RelationshipType = building.RelationshipType,
					HasVendorPricing = building.VendorBuildingPricesDictionary?.Count > 0,
					VendorCount = building.VendorBuildingPricesDictionary?.Count ?? 0,
					HasMezzanines = building.VendorBuildingPricesDictionary?.Values.Any(v => v.JobMezzanineVendorPricesCollection?.Count > 0) == true
				};
				// Exportable means only that some vendor pricing exists; design files and MBS.IN
				// generation are not tried here.
				status.CanExport = status.HasVendorPricing;

				stats.BuildingExportStatus.Add(status);
			}

			stats.TotalExportableBuildings = stats.BuildingExportStatus.Count(b => b.CanExport);

			return stats;
		}
	}
}
