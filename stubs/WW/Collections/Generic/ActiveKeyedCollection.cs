// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.ObjectModel;

namespace WW.Collections.Generic
{
    /// <summary>
    /// A keyed collection that reports its changes: Inserted, Removed and Set are raised after an
    /// item is inserted, removed or replaced. Clear removes the items one by one, last first.
    /// Events are not serialized, so subscribers attach again after deserialization.
    /// </summary>
    [Serializable]
    public abstract class ActiveKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
    {
        [field: NonSerialized]
        public event ItemEventHandler<TItem> Inserted;

        [field: NonSerialized]
        public event ItemEventHandler<TItem> Removed;

        [field: NonSerialized]
        public event ItemSetEventHandler<TItem> Set;

        protected ActiveKeyedCollection()
        {
        }

        /// <summary>Finds the item with the key; false, with item left default, when there is none.</summary>
        public bool TryGetValue(TKey key, out TItem item)
        {
            if (Dictionary != null)
                return Dictionary.TryGetValue(key, out item);
            foreach (TItem candidate in Items)
            {
                if (Comparer.Equals(GetKeyForItem(candidate), key))
                {
                    item = candidate;
                    return true;
                }
            }
            item = default(TItem);
            return false;
        }

        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
            ItemEventHandler<TItem> handler = Inserted;
            if (handler != null)
                handler(this, index, item);
        }

        protected override void RemoveItem(int index)
        {
            TItem item = this[index];
            base.RemoveItem(index);
            ItemEventHandler<TItem> handler = Removed;
            if (handler != null)
                handler(this, index, item);
        }

        protected override void SetItem(int index, TItem item)
        {
            TItem oldItem = this[index];
            base.SetItem(index, item);
            ItemSetEventHandler<TItem> handler = Set;
            if (handler != null)
                handler(this, index, oldItem, item);
        }

        protected override void ClearItems()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                RemoveItem(i);
            }
        }
    }
}
