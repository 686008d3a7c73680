/*
 * Holds one wrap corner's job-specific vendor pricing: layered building prices, a design directory
 * and building materials. The setters throw NotSupportedException while SetIsReadOnly has the
 * object read-only, and the flag can be pushed down to non-null children. GraphClone deep-copies
 * the three members through a shared GraphCloneContext, CreateNewRevision does the same with a
 * fresh context, and AreValuesEqual compares two instances member by member.
 * WrapCornerVendorPricesDictionary keeps these objects keyed by corner id.
 */
using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Wrap corner pricing information that's specific to a job
	/// </summary>
	[Serializable]
	public class JobWrapCornerVendorPrices : ALTENOR.IGraphCloneable, ALTENOR.IRevisionable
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
		public static bool AreValuesEqual(JobWrapCornerVendorPrices a, JobWrapCornerVendorPrices b)
		{
			// null fix
			if (a == null && b == null) return true;
			// Exactly one null is unequal; otherwise the layers, directory and materials must all
			// match, checked in that order with a short-circuit && chain.
			if (a == null || b == null) return false;

			return
				BuildingPricesCollection.AreValuesEqual(a.BuildingPricesLayers, b.BuildingPricesLayers) &&
				FileNode.AreReferencesEqual(a.DesignDirectory, b.DesignDirectory) &&
				Business.BuildingMaterials.AreValuesEqual(a.BuildingMaterials, b.BuildingMaterials);
		}

		#region IGraphCloneable Members
		/// <summary>
		/// Shared guard for the three setters; reads are never blocked.
		/// </summary>
		protected void AssertWritable()
		{
			if (this.isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobWrapCornerVendorPrices result = (JobWrapCornerVendorPrices)context.GetClone(this);

			if (result == null)
			{
				result = new JobWrapCornerVendorPrices();
				// Registered before CopyFrom so a second path to this object in the same pass
				// returns this clone instead of a new one.
				context.RegisterClone(this, result);

				result.CopyFrom(this, context);
			}

			return result;
		}

		private void CopyFrom(JobWrapCornerVendorPrices from, GraphCloneContext context)
		{
			// Children are cloned through the context; isReadOnly is not copied, so the clone
			// starts writable.
			this.buildingPricesLayers = (BuildingPricesCollection)context.GraphClone(from.buildingPricesLayers);
			this.designDirectory = (FileNode)context.GraphClone(from.designDirectory);
			this.buildingMaterials = (BuildingMaterials)context.GraphClone(from.buildingMaterials);
		}

		#endregion

		#endregion

		#region IIsReadOnly Members
		public bool IsReadOnly
		{
			get { return this.isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag; with applyToChildren false only this object changes.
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
			// A fresh context gives a revision that shares no objects with this one.
			JobWrapCornerVendorPrices result = (JobWrapCornerVendorPrices)this.GraphClone(new GraphCloneContext());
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
		/// Created up front, so the layers are non-null until a caller assigns null, while the
		/// directory and materials start null.
		/// </summary>
		private BuildingPricesCollection buildingPricesLayers = new BuildingPricesCollection();
		private FileNode designDirectory;
		private BuildingMaterials buildingMaterials;
		private bool isReadOnly;

		#endregion
	}
}
