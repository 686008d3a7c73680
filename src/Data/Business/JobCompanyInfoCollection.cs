using System;
using System.Collections.ObjectModel;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Summary description for JobCompanyInfoCollection.
	/// </summary>
	[Serializable]
    public class JobCompanyInfoCollection : KeyedCollection<CompanyT, JobCompanyInfo>, ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
	{
		private Guid id;
		private bool isReadOnly; // default false, non readonly object.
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
		/// Attempts to get a jobcompanyinfo based upon the logical id of the supplied company.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
        public bool TryGetValue(CompanyT key, out JobCompanyInfo value)
        {
            // This is a linear scan by logical id, not a keyed lookup, so it finds an entry even
            // when the key object is a different instance. Entries with a null company are skipped.
            // A null key throws while an entry with a company exists;
            // an empty collection returns false.
            value = null;

            // Find the job company info instance with a matching logical id.
            foreach (JobCompanyInfo jci in this)
            {
                if (GetKeyForItem(jci) != null && GetKeyForItem(jci).LogicalId == key.LogicalId)
                {
                    value = jci;
                    break;
                }
            }

            return value != null;
        }

		/// <summary>
		/// Returns true if the argument is nonnull, the size is equal, and every element of both are not null
		/// and are equal.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool AreValuesEqual(JobCompanyInfoCollection a, JobCompanyInfoCollection b)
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
				bool result = true;

				// Counts must match, then every entry in a must have a key in b. Contains and the
				// indexer use the key lookup, not the logical-id match in TryGetValue.
				if (a.Count == b.Count)
				{
					foreach (JobCompanyInfo jci in a)
					{
						if (b.Contains(jci.Company))
						{
							JobCompanyInfo jciCompare = b[jci.Company];
							if (!JobCompanyInfo.AreValuesEqual(jci, jciCompare))
							{
								result = false;
								break;
							}
						}
						else
						{
							result = false;
							break;
						}
					}
				}
				else
				{
					result = false;
				}

				return result;
			}
		}

        /// <summary>
        /// Inserts an element into the <see cref="T:System.ObjectModel.Collection`1"></see> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"></paramref> should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        protected override void InsertItem(int index, ALTENOR.Data.Business.JobCompanyInfo item)
        {
            AssertWritable();
			base.InsertItem (index, item);
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="T:System.ObjectModel.Collection`1"></see>.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            AssertWritable();
			base.RemoveItem (index);
        }

        /// <summary>
        /// Removes all elements from the <see cref="T:System.ObjectModel.Collection`1"></see>.
        /// </summary>
        protected override void ClearItems()
        {
            AssertWritable();
			base.ClearItems();
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="item">The new value for the element at the specified index.</param>
        protected override void SetItem(int index, ALTENOR.Data.Business.JobCompanyInfo item)
        {
            AssertWritable();
			base.SetItem (index, item);
        }

        /// <summary>
        /// Entries are keyed by their Company object; a null company is kept out of the key lookup,
        /// so such an entry is found only by scanning.
        /// </summary>
        protected override CompanyT GetKeyForItem(ALTENOR.Data.Business.JobCompanyInfo item)
        {
            return item.Company;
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
            JobCompanyInfoCollection result = new JobCompanyInfoCollection();
            result.CopyFrom(this);
            return result;
        }

		/// <summary>
		/// Copys the properties from the specified object to this object
		/// </summary>
		/// <param name="from"></param>
		private void CopyFrom(JobCompanyInfoCollection from)
		{
			// call graph clone with a new context.
			CopyFrom(new GraphCloneContext(), from);
		}

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			// check if already cloned, if so, return existing clone
			JobCompanyInfoCollection result = (JobCompanyInfoCollection)context.GetClone(this);
			if (result == null)
			{
				// doesn't exist yet, so create it, register it, and copy its member objects graphically.
				result = new JobCompanyInfoCollection();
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
		private void CopyFrom(GraphCloneContext context, JobCompanyInfoCollection from)
		{
			// Copying adds to the existing items, so it expects an empty target; each Add passes
			// through AssertWritable.
			id = from.id;

			foreach (ALTENOR.Data.Business.JobCompanyInfo jobCompanyInfo in from)
			{
				// Entries are graph-cloned through the shared context, so an entry reached
				// elsewhere in the same job maps to one clone.
				JobCompanyInfo result = (JobCompanyInfo)context.GraphClone(jobCompanyInfo);
				this.Add(result);
			}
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

			if (applyToChildren)
			{
				foreach (JobCompanyInfo jobCompanyInfo in this)
				{
					jobCompanyInfo.SetIsReadOnly(isReadOnly, applyToChildren);
				}
			}
			
			return result;
		}

		public IRevisionable CreateNewRevision()
		{
			JobCompanyInfoCollection result = new JobCompanyInfoCollection();
			result.CopyFrom(this);
			// The source's lock is not copied here; the new revision and all its entries end up
			// writable.
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion		
	}
}
