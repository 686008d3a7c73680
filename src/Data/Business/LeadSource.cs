/*
 * Describes where a lead came from: a value string, a type defaulting to UserDefined, and a
 * creation time from DateTime.UtcNow at construction. Identity is the Id alone, and the static
 * Empty instance carries the value "None".
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class LeadSource: IIdentifiable
	{
		public LeadSource()
		{ }

		public LeadSource(string value)
		{
			this.leadSourceValue = value;
		}

		public static readonly LeadSource Empty = new LeadSource("None");

		private Guid id = Guid.Empty;
		private string leadSourceValue;
		private LeadSourceType leadSourceType = LeadSourceType.UserDefined;
		private DateTime createDate = DateTime.UtcNow;

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		public string LeadSourceValue
		{
			get { return leadSourceValue; }
			set { leadSourceValue = value; }
		}

		public LeadSourceType LeadSourceType
		{
			get { return leadSourceType; }
			set { leadSourceType = value; }
		}

		public DateTime CreateDate
		{
			get { return createDate; }
			set { createDate = value; }
		}

		public override string ToString()
		{
			return string.Format("{0} id = {1}, leadSourceValue = {2}, leadSourceType = {3}", GetType().Name, id, leadSourceValue, leadSourceType);
		}

		/// <summary>
		/// Matches GetHashCode below, so equal sources hash alike as dictionary keys; changing Id
		/// after insertion makes the entry unreachable.
		/// </summary>
		public override bool Equals(object obj)
		{
			LeadSource source = obj as LeadSource;
			if (source == null) return false;

			return this.id == source.id;
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}

		/// <summary>
		/// Takes two Leads, not sources: equal when their statuses match and their sources share an
		/// Id.
		/// </summary>
		public static bool AreValuesEqual(Lead a, Lead b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return
				a.LeadStatus == b.LeadStatus && AreReferencesEqual(a.LeadSource, b.LeadSource);
		}

		public static bool AreReferencesEqual(LeadSource a, LeadSource b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}
	}
}
