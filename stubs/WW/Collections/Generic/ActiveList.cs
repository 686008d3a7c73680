// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;

namespace WW.Collections.Generic
{
    /// <summary>
    /// A list that reports its changes. OnAdding, OnRemoving and OnSetting run before a change and
    /// may throw to refuse it, which leaves the list unchanged; the Added, Removed and Set events
    /// are raised after it. Events are not serialized, so subscribers attach again after
    /// deserialization. Clear removes the items one by one, last first.
    /// </summary>
    [Serializable]
    public class ActiveList<T> : IList<T>, IList
    {
        private readonly List<T> items = new List<T>();

        [field: NonSerialized]
        public event ItemEventHandler<T> Added;

        [field: NonSerialized]
        public event ItemEventHandler<T> Removed;

        [field: NonSerialized]
        public event ItemSetEventHandler<T> Set;

        public ActiveList()
        {
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                T oldItem = items[index];
                OnSetting(index, oldItem, value);
                items[index] = value;
                OnSet(index, oldItem, value);
            }
        }

        public void Add(T item)
        {
            Insert(items.Count, item);
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in new List<T>(collection))
            {
                Add(item);
            }
        }

        public void Insert(int index, T item)
        {
            if (index < 0 || index > items.Count)
                throw new ArgumentOutOfRangeException("index");
            OnAdding(index, item);
            items.Insert(index, item);
            OnAdded(index, item);
        }

        public bool Remove(T item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = items[index];
            OnRemoving(index, item);
            items.RemoveAt(index);
            OnRemoved(index, item);
        }

        public void Clear()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                RemoveAt(i);
            }
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public T[] ToArray()
        {
            return items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>Runs before item is inserted at index; throw to refuse.</summary>
        protected virtual void OnAdding(int index, T item)
        {
        }

        /// <summary>Raises Added.</summary>
        protected virtual void OnAdded(int index, T item)
        {
            ItemEventHandler<T> handler = Added;
            if (handler != null)
                handler(this, index, item);
        }

        /// <summary>Runs before the item at index is removed; throw to refuse.</summary>
        protected virtual void OnRemoving(int index, T item)
        {
        }

        /// <summary>Raises Removed.</summary>
        protected virtual void OnRemoved(int index, T item)
        {
            ItemEventHandler<T> handler = Removed;
            if (handler != null)
                handler(this, index, item);
        }

        /// <summary>Runs before the item at index is replaced; throw to refuse.</summary>
        protected virtual void OnSetting(int index, T oldItem, T newItem)
        {
        }

        /// <summary>Raises Set.</summary>
        protected virtual void OnSet(int index, T oldItem, T newItem)
        {
            ItemSetEventHandler<T> handler = Set;
            if (handler != null)
                handler(this, index, oldItem, newItem);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)items).SyncRoot; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            return items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            if (value is T)
                Remove((T)value);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }
    }
}
