using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
    public class JobCompanyInfo : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
	{
		// Fields
		private Guid id;
		private CompanyT company;
		private FileNode purchaseOrderDocFile;
        private FileNode parentPurchaseOrderDocFile;
        /// <summary>
        /// The overrides collection starts empty, so a new entry always has a collection to add to
        /// until a setter replaces it.
        /// </summary>
        private JobCompanyVarOverrideCollection jobCompanyVarOverrides = new JobCompanyVarOverrideCollection();

		private bool isReadOnly; // default false, non readonly object.
		// Constructor
		public JobCompanyInfo()
		{
		}

		public JobCompanyInfo(CompanyT company)
		{
			this.company = company;
		}

		// Properties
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
		/// Returns the company.
		/// </summary>
		public CompanyT Company
		{
			get { return company; }
			set 
			{ 
				AssertWritable();
				company = value; 
			}
		}

        // Purchase Order Document Info
        public FileNode PurchaseOrderDocFile 
        { 
            get { return purchaseOrderDocFile; }
            set 
			{ 
				AssertWritable();
				purchaseOrderDocFile = value; 
			}
        }

        /// <summary>
        /// Related parent job document needed to generate the given job doc for this company.
        /// </summary>
        public FileNode ParentPurchaseOrderDocFile
        {
            get { return parentPurchaseOrderDocFile; }
            set
            {
                AssertWritable();
                parentPurchaseOrderDocFile = value;
            }
        }

        /// <summary>
        /// The discretionary job related pricebook and equipment item pricing overrides driven from options choices.
        /// </summary>
        public JobCompanyVarOverrideCollection JobCompanyVarOverrides
        {
            get { return jobCompanyVarOverrides; }
            set
            {
                AssertWritable();
                jobCompanyVarOverrides = value;
            }
        }

        /// <summary>
        /// Removes the job and parent po docfiles from this company.  This should normally be done only
        /// when the company has not yet been published.  However, the enforcement of unpublished state
        /// is left up to the client and not this object.
        /// </summary>
        public void ClearPurchaseOrderDocuments()
        {
            // The fields are cleared directly, skipping AssertWritable, so this works on a
            // read-only entry too.
            this.purchaseOrderDocFile = null;
            this.parentPurchaseOrderDocFile = null;
        }

		// Methods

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

		/// <summary>
		/// Returns true if the company, both purchase order documents and the overrides of both are equal.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool AreValuesEqual(JobCompanyInfo a, JobCompanyInfo b)
		{
			// A null argument throws. The company and both documents are compared by reference,
			// and only the overrides by value; the id is not compared.
			bool result =			
					CompanyT.AreReferencesEqual(a.Company, b.Company) &&
					FileNode.AreReferencesEqual(a.PurchaseOrderDocFile, b.PurchaseOrderDocFile) &&
					FileNode.AreReferencesEqual(a.ParentPurchaseOrderDocFile, b.ParentPurchaseOrderDocFile) &&
					JobCompanyVarOverrideCollection.AreValuesEqual(a.jobCompanyVarOverrides,b.jobCompanyVarOverrides);

			return result;
		}

		private static bool AreApproxEqual(decimal x, decimal y)
		{
			return Math.Abs(x - y) < 0.0001m;
		}

        public object Clone()
        {
            JobCompanyInfo result = new JobCompanyInfo();
            result.CopyFrom(this);
            return result;
        }

		/// <summary>
		/// Copys the properties from the specified object to this object
		/// </summary>
		/// <param name="from"></param>
		private void CopyFrom(JobCompanyInfo from)
		{
			// call graph clone with a new context.
			CopyFrom(new GraphCloneContext(), from);
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			// check if already cloned, if so, return existing clone
			JobCompanyInfo result = (JobCompanyInfo)context.GetClone(this);
			if (result == null)
			{
				// doesn't exist yet, so create it, register it, and copy its member objects graphically.
				result = new JobCompanyInfo();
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
		private void CopyFrom(GraphCloneContext context, JobCompanyInfo from)
		{
			id = from.id;
			// The company reference is shared with the source, not cloned, so AreValuesEqual still
			// matches a clone against its source.
			company = from.company;
            purchaseOrderDocFile = (FileNode)context.GraphClone(from.purchaseOrderDocFile);
            parentPurchaseOrderDocFile = (FileNode)context.GraphClone(from.parentPurchaseOrderDocFile);
            // Graph cloning keeps a document shared by several entries shared among their clones
            // within one context.
            jobCompanyVarOverrides = (JobCompanyVarOverrideCollection)context.GraphClone(from.jobCompanyVarOverrides);
			isReadOnly = from.isReadOnly;
		}

		public bool IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
		}

		///<summary>
		///<para>Sets the read only flag with the specified parameter.</para>
		///</summary>
		///<param name="isReadOnly">A value of true sets the read only flag, and a value of false
		///unsets it.</param>
		///<param name="applyToChildren">A value of true sets the read only flag for this object
		///and all subsequent child objects, recursively.  A value of false sets applies the read
		///only flag to this object alone and does not affect any subsequent child objects.</param>
		///<returns>The original state of the isReadOnly flag for this object prior to calling
		///this method.</returns>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool result = this.isReadOnly;

			this.isReadOnly = isReadOnly;

			// The company is never locked here; only the documents and overrides follow the flag.
			if (applyToChildren)
			{
                if (purchaseOrderDocFile!=null)
                {
					purchaseOrderDocFile.SetIsReadOnly(isReadOnly, applyToChildren);
				}
                if (parentPurchaseOrderDocFile !=null)
                {
                    parentPurchaseOrderDocFile.SetIsReadOnly(isReadOnly, applyToChildren);
                }
                if (jobCompanyVarOverrides != null)
                {
                    jobCompanyVarOverrides.SetIsReadOnly(isReadOnly, applyToChildren);
                }
			}

			return result;
		}

		public IRevisionable CreateNewRevision()
		{
			JobCompanyInfo result = new JobCompanyInfo();
			result.CopyFrom(this);
			// Unlike the other types, only this entry is unlocked; its documents and overrides
			// keep the source's read-only state.
			result.isReadOnly = false;
			return result;
		}
	}
}
