// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WW.Cad.Model
{
    /// <summary>
    /// A table of a model (layers, line types, blocks, layouts...): kept in order, looked up by
    /// name without regard to case. Items without a name (anonymous blocks) are allowed.
    /// </summary>
    public class DxfNamedCollection<T> : Collection<T> where T : class
    {
        private readonly Func<T, string> getName;

        internal DxfNamedCollection(Func<T, string> getName)
        {
            this.getName = getName;
        }

        /// <summary>The item with this name; throws KeyNotFoundException when there is none.</summary>
        public T this[string name]
        {
            get
            {
                T item;
                if (!TryGetValue(name, out item))
                {
                    throw new KeyNotFoundException("No item named '" + name + "'.");
                }
                return item;
            }
        }

        public bool TryGetValue(string name, out T item)
        {
            foreach (T candidate in this)
            {
                if (string.Equals(getName(candidate), name, StringComparison.OrdinalIgnoreCase))
                {
                    item = candidate;
                    return true;
                }
            }
            item = null;
            return false;
        }

        public bool Contains(string name)
        {
            T item;
            return TryGetValue(name, out item);
        }
    }
}
