/*
 * Maps JobVariableId keys to string values by storing each key under its enum name in a private
 * string dictionary and parsing the names back whenever keys are read. Add, Remove, the indexer
 * setter and Clear throw NotSupportedException once SetIsReadOnly has set the flag. GraphClone and
 * CreateNewRevision copy the pairs into a new writable collection, and AreValuesEqual compares two
 * collections pair by pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A collection of custom "Company.var" definitions that should be temporarily in
	/// effect in Building Graph evaluation environment, for formulas that come from
	/// this particular job.
	/// </summary>
	[Serializable]
	public class JobCompanyVarOverrideCollection :
		ALTENOR.IGraphCloneable, ALTENOR.IRevisionable
	{
		public static bool AreValuesEqual(JobCompanyVarOverrideCollection a, JobCompanyVarOverrideCollection b)
		{
			// null fix
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;

			// Equal only when the counts match and every key of a is in b with an identical
			// string; with equal counts this also means b has no extra keys, and two empty
			// collections are equal.
			bool eq = true;
			if (a.Count == b.Count)
			{
				foreach (JobVariableId key in a.Keys)
				{
					string bValue;
					if (b.TryGetValue(key, out bValue))
					{
						string aValue = a[key];
						// String == is an ordinal, case-sensitive comparison, so "ABC" and "abc"
						// differ.
						eq = aValue == bValue;
						if (!eq) break;
					}
					else
					{
						eq = false;
						break;
					}
				}
			}
			else
			{
				eq = false;
			}
			return eq;
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobCompanyVarOverrideCollection result = (JobCompanyVarOverrideCollection)context.GetClone(this);

			if (result == null)
			{
				result = new JobCompanyVarOverrideCollection();
				// Registered before copying so later lookups in the same context return this
				// clone.
				context.RegisterClone(this, result);

				result.CopyFrom(context, this);
			}

			return result;
		}

		private void CopyFrom(GraphCloneContext context, JobCompanyVarOverrideCollection from)
		{
			// The clone is new and writable, so Clear and Add pass AssertWritable; Add cannot hit
			// a duplicate because the source keys are already distinct.
			this.Clear();

			foreach (JobVariableId key in from.Keys)
			{
				string value = from[key];
				this.Add(key, value);
			}
		}

		#endregion
		#region IIsReadOnly Members

		public bool IsReadOnly
		{
			get { return this.isReadOnly; }
		}

		/// <summary>
		/// Only this collection's flag changes; applyToChildren has no effect because the values
		/// are plain strings. Returns the previous flag.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool result = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return result;
		}
		#endregion
		#region IRevisionable Members

		public IRevisionable CreateNewRevision()
		{
			JobCompanyVarOverrideCollection result = (JobCompanyVarOverrideCollection)this.GraphClone(new GraphCloneContext());
			// Makes the revision writable whatever the state of the source.
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion
		#region IIdentifiable Members

		/// <summary>
		/// A collection has no identity of its own; not implemented.
		/// </summary>
		public Guid Id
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

		#region IDictionary Members

		public void Add(JobVariableId key, string value)
		{
			AssertWritable();
			// Keys are stored as the enum's ToString name, so a member named Foo is stored as
			// "Foo"; a value with no named member is stored as its number.
			collection.Add(key.ToString(), value);
		}

		public bool ContainsKey(JobVariableId key)
		{
			return collection.ContainsKey(key.ToString());
		}

		public ICollection<JobVariableId> Keys
		{
			get
			{
				// Builds a fresh array on every call, parsing each stored name case-insensitively
				// back to JobVariableId, so later changes are not reflected in an array already
				// returned.
				return (from x in collection.Keys select (JobVariableId)Enum.Parse(typeof(JobVariableId), x, true)).ToArray();
			}
		}

		public bool Remove(JobVariableId key)
		{
			AssertWritable();
			return collection.Remove(key.ToString());
		}

		public bool TryGetValue(JobVariableId key, out string value)
		{
			return collection.TryGetValue(key.ToString(), out value);
		}

		public ICollection<string> Values
		{
			get { return collection.Values; }
		}

		public string this[JobVariableId key]
		{
			get
			{
				// Throws KeyNotFoundException when the key has no entry; TryGetValue probes
				// without throwing.
				return collection[key.ToString()];
			}
			set
			{
				AssertWritable();
				collection[key.ToString()] = value;
			}
		}

		#endregion
		#region ICollection Members

		public void Add(KeyValuePair<JobVariableId, string> item)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Clear()
		{
			AssertWritable();
			collection.Clear();
		}

		public bool Contains(KeyValuePair<JobVariableId, string> item)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void CopyTo(KeyValuePair<JobVariableId, string>[] array, int arrayIndex)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int Count
		{
			get { return this.collection.Count; }
		}

		public bool Remove(KeyValuePair<JobVariableId, string> item)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		protected void AssertWritable()
		{
			if (this.isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion

		/// <summary>
		/// Backing store keyed by enum name, using the default case-sensitive string comparer.
		/// </summary>
		private Dictionary<string, string> collection = new Dictionary<string, string>();
		private bool isReadOnly;
	}
}
