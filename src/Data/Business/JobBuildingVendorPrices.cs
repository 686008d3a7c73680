/*
 * Holds a job's building-level vendor pricing: the layered building prices, a design directory,
 * the building materials, a list of per-mezzanine prices and a case-insensitive dictionary of
 * per-wrap-corner prices. The three single-valued setters throw NotSupportedException once
 * SetIsReadOnly has made the object read-only, and SetIsReadOnly can push the same flag down to
 * non-null children and to every mezzanine and wrap-corner entry. GraphClone deep-copies the whole
 * tree through a shared GraphCloneContext, while ShallowCopyFrom and SynchToJobBuilding only pass
 * references along. AreValuesEqual compares two instances member by member.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Building pricing information that's specific to a job
	/// </summary>
	[Serializable]
	public class JobBuildingVendorPrices : ALTENOR.IGraphCloneable, ALTENOR.IRevisionable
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

		public JobMezzanineVendorPricesCollection JobMezzanineVendorPricesCollection
		{
			get { return jobMezzanineVendorPricesCollection; }
		}

		public WrapCornerVendorPricesDictionary WrapCornerVendorPricesDictionary
		{
			get { return this.wrapCornerVendorPricesDictionary; }
		}

		// Methods .................
		/// <summary>
		/// Copy from this building's vendor prices into the JobBuilding
		/// </summary>
		public void SynchToJobBuilding(JobBuilding jobBuilding)
		{
			// Hands over the same object references, not copies, so the JobBuilding and this
			// object share the layers, directory and materials afterwards; the mezzanine and
			// wrap-corner data are not passed on.
			jobBuilding.DesignDirectory = this.DesignDirectory;
			jobBuilding.BuildingPricesLayers = this.BuildingPricesLayers;
			jobBuilding.BuildingMaterials = this.BuildingMaterials;
		}

		public void ShallowCopyFrom(JobBuildingVendorPrices from)
		{
			// Copying from itself must stop here, because the Clear calls below would empty the
			// source collections before AddRange and the loop read them.
			if (this == from) return;

			// Goes through the public setters, so this throws NotSupportedException if this object
			// is read-only.
			this.DesignDirectory = from.DesignDirectory;
			this.BuildingPricesLayers = from.BuildingPricesLayers;
			this.BuildingMaterials = from.BuildingMaterials;

			this.JobMezzanineVendorPricesCollection.Clear();
			// The list is refilled with the same JobMezzanineVendorPrices instances as the source,
			// not with clones.
			this.JobMezzanineVendorPricesCollection.AddRange(from.JobMezzanineVendorPricesCollection);

			// Values are the source's own JobWrapCornerVendorPrices objects; the indexer
			// overwrites instead of throwing if a key is already present.
			this.WrapCornerVendorPricesDictionary.Clear();
			foreach (KeyValuePair<string, JobWrapCornerVendorPrices> p in from.WrapCornerVendorPricesDictionary)
			{
			    this.WrapCornerVendorPricesDictionary[p.Key] = p.Value;
			}
		}

		public static bool AreValuesEqual(JobBuildingVendorPrices a, JobBuildingVendorPrices b)
		{
			// null fix
			if (a == null && b == null) return true;
			// Exactly one null means unequal; otherwise all five members must match, and the &&
			// chain stops at the first mismatch.
			if (a == null || b == null) return false;

            bool eq = BuildingPricesCollection.AreValuesEqual(a.BuildingPricesLayers, b.BuildingPricesLayers) &&
				FileNode.AreReferencesEqual(a.DesignDirectory, b.DesignDirectory) &&
				Business.BuildingMaterials.AreValuesEqual(a.BuildingMaterials, b.BuildingMaterials) &&
				JobMezzanineVendorPricesCollection.AreValuesEqual(a.JobMezzanineVendorPricesCollection, b.JobMezzanineVendorPricesCollection) &&
				WrapCornerVendorPricesDictionary.AreValuesEqual(a.WrapCornerVendorPricesDictionary, b.WrapCornerVendorPricesDictionary);

            return eq;
		}

		#region IGraphCloneable Members
		/// <summary>
		/// Guard called by each property setter; the mezzanine list and wrap-corner dictionary are
		/// changed through their own methods and do not pass through it.
		/// </summary>
		protected void AssertWritable()
		{
			if (this.isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			// If this object was already cloned within the same context, that clone is returned,
			// so references shared in the source graph stay shared in the copy.
			JobBuildingVendorPrices result = (JobBuildingVendorPrices)context.GetClone(this);

			if (result == null)
			{
				result = new JobBuildingVendorPrices();
				// Registered before CopyFrom so that any path back to this object during the copy
				// finds this clone instead of cloning it again.
				context.RegisterClone(this, result);

				result.CopyFrom(this, context);
			}

			return result;
		}

		private void CopyFrom(JobBuildingVendorPrices from, GraphCloneContext context)
		{
			// Writes the private fields directly; the isReadOnly flag is not copied, so the clone
			// starts writable.
			this.buildingPricesLayers = (BuildingPricesCollection)context.GraphClone(from.buildingPricesLayers);
			this.designDirectory = (FileNode)context.GraphClone(from.designDirectory);
			this.buildingMaterials = (BuildingMaterials)context.GraphClone(from.BuildingMaterials);

			// Each mezzanine entry is cloned one by one through the context instead of sharing the
			// source's entries.
			this.jobMezzanineVendorPricesCollection.Clear();
			foreach (JobMezzanineVendorPrices p in from.JobMezzanineVendorPricesCollection)
			{
				this.jobMezzanineVendorPricesCollection.Add((JobMezzanineVendorPrices)context.GraphClone(p));
			}

			this.wrapCornerVendorPricesDictionary.Clear();
			foreach (KeyValuePair<string, JobWrapCornerVendorPrices> p in from.wrapCornerVendorPricesDictionary)
			{
				this.wrapCornerVendorPricesDictionary[p.Key] = (JobWrapCornerVendorPrices)context.GraphClone(p.Value);
			}
		}

		#endregion

		#endregion

		#region IIsReadOnly Members
		public bool IsReadOnly
		{
			get { return this.isReadOnly; }
		}

		/// <summary>
		/// Returns the flag as it was before this call.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool result = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				// Children are visited only when applyToChildren is true and null members are
				// skipped; the list and dictionary carry no flag of their own, so their entries
				// are set directly.
				if (this.buildingPricesLayers != null)this.buildingPricesLayers.SetIsReadOnly(isReadOnly, applyToChildren);
				if(this.designDirectory != null)this.designDirectory.SetIsReadOnly(isReadOnly, applyToChildren);
				if(this.buildingMaterials != null) this.buildingMaterials.SetIsReadOnly(isReadOnly, applyToChildren);

				foreach(JobMezzanineVendorPrices p in this.jobMezzanineVendorPricesCollection) p.SetIsReadOnly(isReadOnly, applyToChildren);
				foreach (JobWrapCornerVendorPrices p in this.wrapCornerVendorPricesDictionary.Values) p.SetIsReadOnly(isReadOnly, applyToChildren);
			}

			return result;
		}
		#endregion

		#region IRevisionable Members

		public ALTENOR.IRevisionable CreateNewRevision()
		{
			// A fresh context means the revision shares no objects with this one, and it starts
			// writable because CopyFrom does not copy isReadOnly.
			JobBuildingVendorPrices result = (JobBuildingVendorPrices)this.GraphClone(new GraphCloneContext());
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
		/// Null until assigned; only the list and dictionary below are created up front and never
		/// reassigned, so their getters do not return null.
		/// </summary>
		private BuildingPricesCollection buildingPricesLayers;
		private JobMezzanineVendorPricesCollection jobMezzanineVendorPricesCollection = new JobMezzanineVendorPricesCollection();
		private FileNode designDirectory;
		private BuildingMaterials buildingMaterials;
		private WrapCornerVendorPricesDictionary wrapCornerVendorPricesDictionary = new WrapCornerVendorPricesDictionary();
		private bool isReadOnly;

		#endregion
	}
}
