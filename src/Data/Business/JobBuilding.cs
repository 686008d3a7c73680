using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Summary description for Building.
	/// </summary>
	[Serializable]
    public class JobBuilding : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
	{
		// Fields
        public double WallInsulationLength { get; set; }
        public double RoofInsulationLength { get; set; }
        public double PartitionWallInsulationLength { get; set; }

		/// <summary>
		/// Equality, cloning and read-only locking below cover the fields from here down; the three
		/// insulation lengths above are not compared, not copied by CopyFrom and not guarded by
		/// AssertWritable.
		/// </summary>
		private Guid id;
		private Building building;
        private FileNode designDirectory;
        private BuildingPricesCollection buildingPricesLayers = new BuildingPricesCollection();
        private VendorBuildingPricesDictionary vendorBuildingPricesDictionary = new VendorBuildingPricesDictionary();
		private BuildingMaterials buildingMaterials;
        private JobMezzanineVendorPricesCollection jobMezzanineVendorPricesCollection;
		private WrapCornerVendorPricesDictionary wrapCornerVendorPricesDictionary;
        // Relationship fields - store logical position in coordinate system
        private BuildingRelationshipType relationshipType = BuildingRelationshipType.Main;
        private JobBuilding parentBuilding; // Reference to parent building
        private Side attachmentSide = Side.Left;
        private string displayName = string.Empty;
        /// <summary>
        /// The four placement values are null whenever the relationship is Main; the
        /// RelationshipType setter and each placement setter enforce this.
        /// </summary>
        private int? startFramelineIndex; // Relative to parent building
        private int? endFramelineIndex; // Relative to parent building
        private double? startOffsetFeet; // Perpendicular offset from parent wall
        private double? endOffsetFeet; // Perpendicular offset from parent wall

		private bool isReadOnly; // default false, non readonly object.
		// Constructor
		public JobBuilding()
		{
		}

		public JobBuilding(Building building)
		{
			this.building = building;
		}

		// Properties

		/// <summary>
		/// The globally unique id for this building (job building)
		/// </summary>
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
		/// Building instance
		/// </summary>
		public Building Building
		{
			get { return building; }
			set 
			{ 
				AssertWritable();
                building = value; 
			}
		}

        public FileNode DesignDirectory
        {
            get { return designDirectory; }
            set
            {
                AssertWritable();
                designDirectory = value;
            }
        }

        public BuildingPricesCollection BuildingPricesLayers
        {
            get { return buildingPricesLayers; }
            set 
            { 
                AssertWritable();
                buildingPricesLayers = value;  
            }
        }

        /// <summary>
        /// There is no setter, so the dictionary instance lives as long as the building; CopyFrom
        /// clears and refills it rather than replacing it.
        /// </summary>
        public VendorBuildingPricesDictionary VendorBuildingPricesDictionary
        {
            get { return vendorBuildingPricesDictionary; }
        }

		public BuildingMaterials BuildingMaterials
		{
			get { return buildingMaterials; }
			set 
			{ 
				AssertWritable();
				buildingMaterials = value; 
			}
		}

        public JobMezzanineVendorPricesCollection JobMezzanineVendorPricesCollection
        {
            get { return jobMezzanineVendorPricesCollection; }
            set 
            { 
                AssertWritable();
                jobMezzanineVendorPricesCollection = value; 
            }
        }

		public WrapCornerVendorPricesDictionary WrapCornerVendorPricesDictionary
		{
			get { return wrapCornerVendorPricesDictionary; }
			set 
			{ 
				AssertWritable();
				wrapCornerVendorPricesDictionary = value; 
			}
		}

        /// <summary>
        /// The type of relationship this building has to its parent (if any).
        /// </summary>
        public BuildingRelationshipType RelationshipType
        {
            get { return relationshipType; }
            set
            {
                AssertWritable();
                relationshipType = value;
                // Switching back to Main drops any placement, so a later switch to LeanTo or
                // Attached starts with null indexes and offsets.
                if (value == BuildingRelationshipType.Main)
                {
                    startFramelineIndex = null;
                    endFramelineIndex = null;
                    startOffsetFeet = null;
                    endOffsetFeet = null;
                }
            }
        }

        /// <summary>
        /// Reference to parent building. Not XML serialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public JobBuilding ParentBuilding
        {
            get { return parentBuilding; }
            set
            {
                AssertWritable();
                parentBuilding = value;
            }
        }

        /// <summary>
        /// Which side of the parent building this lean-to attaches to.
        /// </summary>
        public Side AttachmentSide
        {
            get { return attachmentSide; }
            set
            {
                AssertWritable();
                attachmentSide = value;
            }
        }

        /// <summary>
        /// Optional user-specified display name for the building.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                AssertWritable();
                displayName = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Starting FRAMELINEInfo index relative to parent building's start column.
        /// 0 = snapped to parent's start column.
        /// </summary>
        public int? StartFramelineIndex
        {
            get { return startFramelineIndex; }
            set
            {
                AssertWritable();
                // Set RelationshipType before the placement values; while the building is still
                // Main any value assigned here is discarded as null.
                startFramelineIndex = (RelationshipType == BuildingRelationshipType.Main) ? null : value;
            }
        }

        /// <summary>
        /// Ending FRAMELINEInfo index relative to parent building's start column.
        /// Uses same reference point as StartFramelineIndex.
        /// </summary>
        public int? EndFramelineIndex
        {
            get { return endFramelineIndex; }
            set
            {
                AssertWritable();
                endFramelineIndex = (RelationshipType == BuildingRelationshipType.Main) ? null : value;
            }
        }

        /// <summary>
        /// Perpendicular offset in feet from parent wall at start column (X direction).
        /// Pure offset, no door offset.
        /// </summary>
        public double? StartOffsetFeet
        {
            get { return startOffsetFeet; }
            set
            {
                AssertWritable();
                startOffsetFeet = (RelationshipType == BuildingRelationshipType.Main) ? null : value;
            }
        }

        /// <summary>
        /// Perpendicular offset in feet from parent wall at end column (X direction).
        /// Pure offset, no door offset.
        /// </summary>
        public double? EndOffsetFeet
        {
            get { return endOffsetFeet; }
            set
            {
                AssertWritable();
                endOffsetFeet = (RelationshipType == BuildingRelationshipType.Main) ? null : value;
            }
        }

		/// <summary>
		/// Sets the job mezzanine vendor prices from the prices of the job's current vendor.
		/// </summary>
        public void UpdateJobMezzanineVendorPricesCollection(Job job)
        {
            // Nothing changes when the job has no current vendor or the vendor has no prices here;
            // the previous collection is kept. A null job throws.
            Vendor v = job.CurrentVendor;
            if (v != null)
            {
                JobBuildingVendorPrices jbvp;
                if (vendorBuildingPricesDictionary.TryGetValue(v, out jbvp))
                {
                    // The collection is shared with the vendor prices entry, not copied, so edits
                    // through either one show in both.
                    this.JobMezzanineVendorPricesCollection = jbvp.JobMezzanineVendorPricesCollection;
                }
            }
        }

		/// <summary>
		/// Sets the job wrap corner vendor prices from the prices of the job's current vendor.
		/// </summary>
        public void UpdateWrapCornerVendorPricesDictionary(Job job)
        {
            Vendor v = job.CurrentVendor;
            if (v != null)
            {
                JobBuildingVendorPrices jbvp;
                if (vendorBuildingPricesDictionary.TryGetValue(v, out jbvp))
                {
                    // As with mezzanines, the dictionary is shared with the vendor prices entry
                    // and is left unchanged when no entry matches.
                    this.WrapCornerVendorPricesDictionary = jbvp.WrapCornerVendorPricesDictionary;
                }
            }
        }

		/// <summary>
		/// Sums the base materials, every mezzanine's materials and every wrap corner's materials.
		/// With a vendor, the mezzanines and corners come from that vendor's prices and count for
		/// nothing if the vendor has no entry; with a null vendor, the building's own current
		/// collections are used. Null materials are skipped, so the result is never null.
		/// </summary>
		public BuildingMaterials GetBuildingMaterialsTotal(Vendor vendor)
		{
			// Starting from an empty total means nothing is ever added into the building's own
			// materials object.
			BuildingMaterials result = new BuildingMaterials();

			if (buildingMaterials != null)
			{
				result += buildingMaterials;
			}

			if (vendor != null)
			{
				JobBuildingVendorPrices jobBuildingVendorPrices;
			
				if (vendorBuildingPricesDictionary.TryGetValue(vendor, out jobBuildingVendorPrices))
				{
					// update for mezzanine materials
					foreach (JobMezzanineVendorPrices jobMezzanineVendorPrices in jobBuildingVendorPrices.JobMezzanineVendorPricesCollection)
					{
						if (jobMezzanineVendorPrices.BuildingMaterials != null)
						{
							result += jobMezzanineVendorPrices.BuildingMaterials;
						}
					}

					// update for wrapping corner materials
					result = AddWrapCornerMaterials(result, jobBuildingVendorPrices.WrapCornerVendorPricesDictionary);
				}
			}
			else
			{
				// update for mezzanine materials
				if (this.JobMezzanineVendorPricesCollection != null)
				{
					foreach (JobMezzanineVendorPrices jobMezzanineVendorPrices in this.JobMezzanineVendorPricesCollection)
					{
						if (jobMezzanineVendorPrices.BuildingMaterials != null)
						{
							result += jobMezzanineVendorPrices.BuildingMaterials;
						}
					}
				}

				// update for wrapping corner materials
				result = AddWrapCornerMaterials
					(result, this.WrapCornerVendorPricesDictionary);
			}

			return result;
		}

		/// <summary>
		/// Adds wrap corner materials to existing results.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="wrapCornerVendorPrices"></param>
		/// <returns></returns>
		private static BuildingMaterials AddWrapCornerMaterials(BuildingMaterials result, WrapCornerVendorPricesDictionary wrapCornerVendorPrices)
		{
			// A missing dictionary adds nothing rather than failing.
			if (wrapCornerVendorPrices == null)
			{
				return result;
			}

			foreach (JobWrapCornerVendorPrices jobWrapCornerVendorPrices in wrapCornerVendorPrices.Values)
			{
				if (jobWrapCornerVendorPrices.BuildingMaterials != null)
				{
					result += jobWrapCornerVendorPrices.BuildingMaterials;
				}
			}

			return result;
		}

        /// <summary>
        /// Gets a friendly display name for this building.
        /// </summary>
        /// <returns>User-specified display name or computed generic name</returns>
        public string GetComputedDisplayName()
        {
            // A user-given name always wins; an empty name falls through to a name built from the
            // relationship and side.
            if (!string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }
            
            switch (relationshipType)
            {
                case BuildingRelationshipType.Main:
                    return "Main";
                case BuildingRelationshipType.LeanTo:
                    return GetLeanToAbbreviation(attachmentSide);
                case BuildingRelationshipType.Attached:
                    return $"Attached Building ({attachmentSide} Side)";
                default:
                    return "Building";
            }
        }

        /// <summary>
        /// Returns the short form abbreviation for a lean-to on a given side.
        /// </summary>
        public static string GetLeanToAbbreviation(Side side)
        {
            switch (side)
            {
                case Side.Front: return "LTFSW";
                case Side.Back: return "LTBSW";
                case Side.Right: return "LTREW";
                // Left and any other side value map to the left abbreviation.
                default: return "LTLEW";
            }
        }

        /// <summary>
        /// Determines if this building is a lean-to or attached building
        /// (i.e., has a relationship to a parent building).
        /// </summary>
        public bool IsAttached()
        {
            return relationshipType != BuildingRelationshipType.Main;
        }

		/// <summary>
		/// Handles nullable double comparison with small tolerance for floating point differences.
		/// </summary>
		private static bool AreNullableDoublesEqual(double? a, double? b)
		{
			if (a.HasValue && b.HasValue)
			{
				// Use small tolerance for floating point comparisons
				return Math.Abs(a.Value - b.Value) < 0.00001;
			}
			// With one value present the result is false; with both null it is true.
			return a.HasValue == b.HasValue;  // true only when both are null
		}

		/// <summary>
		/// Both null counts as equal, and one null as unequal. The vendor prices, mezzanine and
		/// wrap corner collections and the insulation lengths are not compared.
		/// </summary>
		public static bool AreValuesEqual(JobBuilding a, JobBuilding b)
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
				return
					Building.AreValuesEqual(a.Building, b.Building) &&
						BuildingPricesCollection.AreValuesEqual(a.BuildingPricesLayers, b.BuildingPricesLayers) &&
					FileNode.AreReferencesEqual(a.DesignDirectory, b.DesignDirectory) &&
						BuildingMaterials.AreValuesEqual(a.BuildingMaterials, b.BuildingMaterials) &&
						a.relationshipType == b.relationshipType &&
					AreValuesEqual(a.parentBuilding, b.parentBuilding) &&
						a.attachmentSide == b.attachmentSide &&
						a.displayName == b.displayName &&
						a.startFramelineIndex == b.startFramelineIndex &&
						a.endFramelineIndex == b.endFramelineIndex &&
						AreNullableDoublesEqual(a.startOffsetFeet, b.startOffsetFeet) &&
					AreNullableDoublesEqual(a.endOffsetFeet, b.endOffsetFeet);
			}
		}

		/// <summary>
		/// Subclasses should use this method to test if they are writable
		/// </summary>
		protected void AssertWritable()
		{
			if (isReadOnly)
			{
				throw new NotSupportedException("The object is readonly");
			}
		}

        public object Clone()
        {
			// The clone keeps the source's read-only state, because CopyFrom copies the flag.
			JobBuilding result = new JobBuilding();
			result.CopyFrom(this);
			return result;
        }

		/// <summary>
		/// Copys the properties from the specified object to this object
		/// </summary>
		/// <param name="from"></param>
		private void CopyFrom(JobBuilding from)
		{
			// call graph clone with a new context.
			CopyFrom(new GraphCloneContext(), from);
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
            // check if already cloned, if so, return existing clone
			JobBuilding result = (JobBuilding)context.GetClone(this);
            if (result == null)
            {
                // doesn't exist yet, so create it, register it, and copy its member objects graphically.
                result = new JobBuilding();
                // Register before copying so that a reference back to this building, for example
                // through a child's parent, resolves to this clone and does not recurse without
                // end.
                context.RegisterClone(this, result);
                result.CopyFrom(context, this);
            }

            // return the clone
            return result;
        }

		/// <summary>
		/// Copys the properties from the specified object to this object
		/// </summary>
		/// <param name="context"></param>
		/// <param name="from"></param>
		private void CopyFrom(GraphCloneContext context, JobBuilding from)
		{
			id = from.id;

			if (from.building == null)
			{
				building = null;
			}
			else
			{
				// The Building is cloned on its own, outside the graph context, so it is never
				// shared with other clones made in the same pass.
				building = (Building)from.building.Clone();
			}

			designDirectory = (FileNode)context.GraphClone(from.designDirectory);

			buildingPricesLayers = (BuildingPricesCollection)context.GraphClone(from.BuildingPricesLayers);

			// The clone's existing entries are cleared first, so copying into an object already
			// holding prices does not leave stale vendors behind.
			vendorBuildingPricesDictionary.Clear();

			foreach (Vendor vendor in from.VendorBuildingPricesDictionary.Keys)
			{
				JobBuildingVendorPrices jobBuildingVendorPrices = from.VendorBuildingPricesDictionary[vendor];

				// Vendors are graph-cloned as keys, so the same vendor across buildings maps to a
				// single cloned key within one context.
				Vendor resultVendor = (Vendor)vendor.GraphClone(context);
				JobBuildingVendorPrices resultJobBuildingVendorPrices = (JobBuildingVendorPrices)jobBuildingVendorPrices.GraphClone(context);
				vendorBuildingPricesDictionary.Add(resultVendor, resultJobBuildingVendorPrices);
			}

			buildingMaterials = (BuildingMaterials)context.GraphClone(from.buildingMaterials);

			jobMezzanineVendorPricesCollection = (JobMezzanineVendorPricesCollection)context.GraphClone(from.JobMezzanineVendorPricesCollection);

			wrapCornerVendorPricesDictionary = (WrapCornerVendorPricesDictionary)context.GraphClone(from.WrapCornerVendorPricesDictionary);

			relationshipType = from.relationshipType;
			// Note: parentBuilding gets cloned via context.GraphClone which will clone the parent JobBuilding
			parentBuilding = (JobBuilding)context.GraphClone(from.parentBuilding);
			attachmentSide = from.attachmentSide;
			displayName = from.displayName;
			startFramelineIndex = from.startFramelineIndex;
			endFramelineIndex = from.endFramelineIndex;
			startOffsetFeet = from.startOffsetFeet;
			endOffsetFeet = from.endOffsetFeet;

			// The flag is copied last; copying the earlier fields writes the private fields
			// directly, so a read-only source can still be copied.
			isReadOnly = from.isReadOnly;
		}

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
		}

		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool result = this.isReadOnly;

			this.isReadOnly = isReadOnly;

			// The mezzanine and wrap corner collections and the materials are never locked here.
			// The layers collection is locked only when there are no vendor prices.
			if (applyToChildren)
			{
				if (building != null)
				{
					building.SetIsReadOnly(isReadOnly, applyToChildren);
				}

                if (designDirectory != null)
                {
                    // This reads the IsReadOnly property, which already holds the new value, so
                    // the effect matches passing the argument.
                    designDirectory.SetIsReadOnly(IsReadOnly, applyToChildren);
                }

                if (vendorBuildingPricesDictionary.Count > 0)
                {
                    foreach (JobBuildingVendorPrices jbvp in vendorBuildingPricesDictionary.Values)
                    {
                        jbvp.SetIsReadOnly(isReadOnly, applyToChildren);
                    }
                }
                else
                {
                    buildingPricesLayers.SetIsReadOnly(isReadOnly, applyToChildren);
                }
			}
			
			return result;
		}

		public IRevisionable CreateNewRevision()
		{
			JobBuilding result = new JobBuilding();
			result.CopyFrom(this);
			// The copy and all its children are unlocked so the new revision can be edited while
			// the source stays as it was.
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion
	}

	/// <summary>
    /// Source job parameters before merging into a target job.
	/// </summary>
	[System.Serializable]
    public class JobBuildingMergeSource
	{
        /// <summary>
        /// These describe a job whose building is to be attached to the target, on the given side
        /// at the given offset.
        /// </summary>
        public Guid SourceJobLogicalId { get; set; }
		public Side AttachmentSide { get; set; }
		public double OffsetFeet { get; set; }

        public JobBuildingMergeSource()
		{
		}
	}

	/// <summary>
    /// Per-source and combined result of a building merge operation.
	/// </summary>
	[System.Serializable]
    public class JobBuildingMergeSourceResult
	{
        public Guid SourceJobLogicalId { get; set; }
        public string SourceJobNumber { get; set; }
        public string MergedBuildingName { get; set; }
        /// <summary>
        /// The lists are created once and only exposed for reading, so callers add to them rather
        /// than replace them.
        /// </summary>
        public System.Collections.Generic.List<string> Errors { get { return errors; } }
        public System.Collections.Generic.List<string> Warnings { get { return warnings; } }

        private System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> warnings = new System.Collections.Generic.List<string>();
	}

	/// <summary>
    /// Result of merging one or more building jobs into a target job.
	/// </summary>
	[System.Serializable]
    public class JobBuildingMergeResult
	{
        /// <summary>
        /// Top-level outcome of the merge; each source job also gets its own errors and warnings in
        /// SourceResults.
        /// </summary>
        public bool Success { get; set; }
        public string TargetJobNumber { get; set; }
        public string TargetError { get; set; }
        public System.Collections.Generic.List<JobBuildingMergeSourceResult> SourceResults { get { return sourceResults; } }

        private System.Collections.Generic.List<JobBuildingMergeSourceResult> sourceResults
            = new System.Collections.Generic.List<JobBuildingMergeSourceResult>();
	}
}
