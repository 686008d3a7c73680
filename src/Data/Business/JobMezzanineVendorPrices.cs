/*
 * Holds one mezzanine's job-specific vendor pricing: layered building prices, a design directory
 * and building materials. The three setters throw NotSupportedException while the object is
 * read-only, and SetIsReadOnly can apply the flag to non-null children. GraphClone deep-copies all
 * three members through a shared GraphCloneContext, CreateNewRevision does the same with a fresh
 * context, and AreValuesEqual compares two instances member by member.
 * JobMezzanineVendorPricesCollection and JobBuildingVendorPrices hold these objects and call these
 * methods for each entry.
 */
using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Mezzanine pricing information that's specific to a job
	/// </summary>
	[Serializable]
	public class JobMezzanineVendorPrices : ALTENOR.IGraphCloneable, ALTENOR.IRevisionable
	{
		#region Publically accessible stuff

		// Properties ..............
		public BuildingPricesCollection BuildingPricesLayers
		{
			get { return this.buildingPricesLayers; }
			set
			{ 
				AssertWritable();
				this.buildingPricesLayers = value; 
			}
		}

		public ALTENOR.Data.Business.FileNode DesignDirectory
		{
			get { return this.designDirectory; }
			set
			{
				AssertWritable();
				this.designDirectory = value;
			}
		}

		public BuildingMaterials BuildingMaterials
		{
			get { return this.buildingMaterials; }
			set
			{
				AssertWritable();
				this.buildingMaterials = value;
			}
		}

        // Methods .................
		public static bool AreValuesEqual(JobMezzanineVendorPrices a, JobMezzanineVendorPrices b)
		{
			// null fix
			if (a == null && b == null) return true;
			// Exactly one null is unequal; otherwise all three members must match, with the &&
			// chain stopping at the first mismatch.
			if (a == null || b == null) return false;

			bool eq = BuildingPricesCollection.AreValuesEqual(a.BuildingPricesLayers, b.BuildingPricesLayers) &&
				FileNode.AreReferencesEqual(a.DesignDirectory, b.DesignDirectory) &&
				Business.BuildingMaterials.AreValuesEqual(a.BuildingMaterials, b.BuildingMaterials);
			return eq;
		}

		#region IGraphCloneable Members
		/// <summary>
		/// Guard used by every setter; reads are allowed at any time.
		/// </summary>
		protected void AssertWritable()
		{
			if (this.isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobMezzanineVendorPrices result = (JobMezzanineVendorPrices)context.GetClone(this);

			if (result == null)
			{
				result = new JobMezzanineVendorPrices();
				// Registered before copying so any return to this object during the same clone
				// pass reuses this clone.
				context.RegisterClone(this, result);

				result.CopyFrom(this, context);
			}

			return result;
		}

		private void CopyFrom(JobMezzanineVendorPrices from, GraphCloneContext context)
		{
			// The isReadOnly flag is not copied, so the clone starts writable.
			this.buildingPricesLayers = (BuildingPricesCollection)context.GraphClone(from.buildingPricesLayers);
			this.designDirectory = (FileNode)context.GraphClone(from.designDirectory);
			this.buildingMaterials = (BuildingMaterials)context.GraphClone(from.BuildingMaterials);
		}

		#endregion

		#endregion

		#region IIsReadOnly Members
		public bool IsReadOnly
		{
			get { return this.isReadOnly; }
		}

		/// <summary>
		/// Returns the flag as it was before the call; children are touched only when
		/// applyToChildren is true, and null ones are skipped.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool result = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				if (this.buildingPricesLayers != null) this.buildingPricesLayers.SetIsReadOnly(isReadOnly, applyToChildren);
				if (this.designDirectory != null) this.designDirectory.SetIsReadOnly(isReadOnly, applyToChildren);
				if (this.buildingMaterials != null) this.buildingMaterials.SetIsReadOnly(isReadOnly, applyToChildren);
			}

			return result;
		}
		#endregion

		#region IRevisionable Members

		public ALTENOR.IRevisionable CreateNewRevision()
		{
			// A fresh context means the revision shares no objects with this one.
			JobMezzanineVendorPrices result = (JobMezzanineVendorPrices)this.GraphClone(new GraphCloneContext());
			return result;
		}

		#endregion

		#region IIdentifiable Members

		public System.Guid Id
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion

		#region Private stuff

		/// <summary>
		/// Created up front, unlike the directory and materials, which stay null until assigned.
		/// </summary>
		private BuildingPricesCollection buildingPricesLayers = new BuildingPricesCollection();
		private FileNode designDirectory;
		private BuildingMaterials buildingMaterials;
		private bool isReadOnly;

		#endregion
	}
}
