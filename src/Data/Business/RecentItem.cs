/*
 * A recent-item entry recording the item's logical id, a date, a text and a type. Two entries are
 * equal by those four values, not by Id.
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class RecentItem : IIdentifiable
	{
		#region Properties
		
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}
		
		public Guid ItemLogicalId
		{
			get { return itemLogicalId; }
			set { itemLogicalId = value; }
		}
		
		public DateTime ItemDate
		{
			get { return itemDate; }
			set { itemDate = value; }
		}

		public string ItemText
		{
			get
			{
				// Reading the text cuts the stored value to its first 50 characters and keeps the
				// cut. A 60-character text reads back as 50 characters, and the field itself then
				// holds those 50.
				if (itemText != null && itemText.Length > 50)
				{
					itemText = itemText.Substring(0, 50);
				}
				return itemText;
			}
			set { itemText = value; }
		}

		public NoteParentType ItemType
		{
			get { return itemType; }
			set { itemType = value; }
		}
		
		#endregion
		
		#region Equality
		
		public static bool AreValuesEqual(RecentItem a, RecentItem b)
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
				bool result =
					a.ItemLogicalId == b.ItemLogicalId
					&& a.ItemDate == b.ItemDate
					&& a.ItemText == b.ItemText
					&& a.ItemType == b.ItemType;
				return result;
			}
		}

		#endregion
		
		public override string ToString()
		{
			// Reads the field directly, so it can show the longer text if ItemText has not been
			// read yet.
			return String.Format("{0} id = {1}, itemText = {2}", GetType().Name, id, itemText);
		}

		private Guid id = Guid.Empty;
		private Guid itemLogicalId = Guid.Empty;
		/// <summary>
		/// Defaults to the UTC time at construction.
		/// </summary>
		private DateTime itemDate = DateTime.UtcNow;
		private string itemText;
		private NoteParentType itemType;
	}
}
