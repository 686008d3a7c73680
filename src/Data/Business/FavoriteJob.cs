/*
 * Models favorite items and a list of them. Each item holds a logical id, a date, text cut to at
 * most 50 characters and a parent type. The list can be searched by logical id and compared with
 * another list item by item. Both AreValuesEqual methods ignore the Id of the list and of each
 * item, so they compare only item values and their order.
 */
namespace ALTENOR.Data.Business 
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class FavoriteJobList : List<FavoriteJob>, IIdentifiable
    {
        private Guid id;

        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public FavoriteJob GetItemByItemLogicalId(Guid itemLogicalId)
        {
            // A linear scan that returns the first match; if logical ids repeat, later duplicates
            // are never returned, and no match yields null.
            foreach (FavoriteJob favoritejob in this)
            {
                if (favoritejob.ItemLogicalId == itemLogicalId)
                {
                    return favoritejob;
                }
            }
            return null;
        }

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise counts must match and items must be
        /// equal at the same index, so lists [A, B] and [B, A] are not equal.
        /// </summary>
        public static Boolean AreValuesEqual(FavoriteJobList a, FavoriteJobList b)
            {
                if (a == null && b == null) {
                    return true;
                }
                else
                    if (a == null || b == null) {
                        return false;
                    }

                bool areEqual = true;
                if (a.Count == b.Count)
                {
                    for (int i = 0;i < a.Count;i++)
                        if (!FavoriteJob.AreValuesEqual(a[i], b[i]))
                            {
                                areEqual = false;
                                break;
                            }
                }
                else
                    {
                        areEqual = false;
                    }
                return areEqual;
            }

        public override string ToString()
        {
            return string.Format("{0} id = {1}", GetType().Name, id);
        }
    }

    [Serializable]
    public class FavoriteJob : IIdentifiable
    {
        private Guid id = Guid.Empty;
        private Guid itemLogicalId;
        /// <summary>
        /// New items are stamped with the current UTC time when constructed.
        /// </summary>
        private DateTime itemDate = DateTime.UtcNow;
        private String itemText;
        private NoteParentType itemType;

        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public Guid ItemLogicalId
        {
            get { return this.itemLogicalId; }
            set { this.itemLogicalId = value; }
        }

        public DateTime ItemDate
        {
            get { return this.itemDate; }
            set { this.itemDate = value; }
        }

        public string ItemText
        {
            get
            {
                // Reading the property truncates the stored field itself, so a 60-character text
                // set earlier is permanently cut to 50 on the first get; ToString reads the field
                // and shows the full text only until that first read.
                if (this.itemText != null && this.itemText.Length > 50)
                {
                    this.itemText = this.itemText.Substring(0, 50);
                }
                return itemText;
            }
            set { itemText = value; }
        }

        public NoteParentType ItemType
        {
            get { return this.itemType; }
            set { this.itemType = value; }
        }

        public static Boolean AreValuesEqual(FavoriteJob a, FavoriteJob b)
        {
            if (a == null && b == null) {
                return true;
            }
            else
                if (a == null || b == null) {
                    return false;
                }

            // ItemText is read through its getter, so both sides are truncated to 50 characters
            // first; two texts that differ only after character 50 compare equal, and string ==
            // compares ordinally.
            bool areEqual = a.ItemLogicalId == b.ItemLogicalId &&
            a.ItemDate == b.ItemDate &&
            a.ItemText == b.ItemText &&
            a.ItemType == b.ItemType;

            return areEqual;
        }

        public override string ToString()
        {
            return string.Format("{0} id = {1}, itemText = {2}", GetType().Name, id, this.itemText);
        }
    }
}
