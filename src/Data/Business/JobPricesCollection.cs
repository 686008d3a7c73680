/*
 * A list of JobPrices with deep cloning and a shared read-only switch. Clone and GraphClone copy
 * each element through one GraphCloneContext, and SetIsReadOnly can push the flag to every
 * element. The collection has no identity of its own.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class JobPricesCollection : List<JobPrices>, ICloneable, IGraphCloneable, IRevisionable, IIdentifiable
	{
		#region IIdentifiable

		/// <summary>
		/// Always returns Guid.Empty, and assigning any value throws NotSupportedException.
		/// </summary>
		public Guid Id
		{
			get { return Guid.Empty; }
			set { throw new NotSupportedException(); }
		}

		#endregion

		#region

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion

		#region ICloneable

		public object Clone()
		{
			JobPricesCollection result = new JobPricesCollection();
			result.CopyFrom(this);
			return result;
		}

		private void CopyFrom(JobPricesCollection from)
		{
			CopyFrom(new GraphCloneContext(), from);
		}

		#endregion

		#region IGraphCloneable

		/// <summary>
		/// Returns the clone already registered for this collection in the context, or registers a
		/// new one before filling it.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobPricesCollection result = (JobPricesCollection) context.GetClone(this);
			if (result == null)
			{
				result = new JobPricesCollection();
				context.RegisterClone(this, result);
				result.CopyFrom(context, this);
			}

			return result;
		}
		
		/// <summary>
		/// Each element goes through the context, so a JobPrices listed twice is cloned once and
		/// both slots refer to that clone; order is kept.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, JobPricesCollection from)
		{
			foreach (JobPrices item in from)
			{
				JobPrices item2 = (JobPrices) context.GraphClone(item);
				Add(item2);
			}
		}

		#endregion

		#region IRevisionable

		private bool isReadOnly;

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag. With applyToChildren, each element receives the same flag and
		/// passes it on to its markup.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				foreach (JobPrices item in this)
				{
					item.SetIsReadOnly(isReadOnly, applyToChildren);
				}
			}

			return wasReadOnly;
		}

		/// <summary>
		/// Deep copy first, then the copy and every element in it are made writable.
		/// </summary>
		public IRevisionable CreateNewRevision()
		{
			JobPricesCollection result = new JobPricesCollection();
			result.CopyFrom(this);
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion
	}
}
