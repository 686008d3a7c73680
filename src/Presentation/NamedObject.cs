/*
 * Pairs a value with a display name, so users pick a label while code works with the value.
 * Equality and hash codes depend only on the value and ignore the name. Ordering uses an index
 * first and the name second. GetNamedObject finds the entry for a value by a linear scan of a
 * supplied table, and the derived name classes use it for their lookups.
 */
using System;

namespace ALTENOR.Presentation
{
    public class NamedObject<T> : IEquatable<NamedObject<T>>, IComparable<NamedObject<T>>
    {
        private T value;
        private string name;
        /// <summary>
        /// Only the three-argument constructor sets the index. Otherwise it stays 0, so objects
        /// built without one sort by name alone.
        /// </summary>
        private int index;

        public NamedObject(T value, string name)
        {
            this.value = value;
            this.name = name;
        }

        public NamedObject(T value, string name, int index)
        {
            this.value = value;
            this.name = name;
            this.index = index;
        }

        public T Value
        {
            get { return this.value; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public override string ToString()
        {
            return this.name;
        }

        /// <summary>
        /// Returns the first entry whose value matches by object.Equals on the raw values, so
        /// derived Equals overrides play no part here. Throws ApplicationException naming the type
        /// and value when nothing matches.
        /// </summary>
        public static NamedObject<T> GetNamedObject(T value, NamedObject<T>[] namedObjects)
        {
            foreach (NamedObject<T> no in namedObjects)
            {
                if (object.Equals(no.Value, value))
                {
                    return no;
                }
            }
            throw new ApplicationException("No string translation for " + typeof(T).Name + " value " + value.ToString() + ".");
        }

        public override bool Equals(object obj)
        {
            // A bare T is compared with the wrapped value. Anything that is neither a T nor a
            // NamedObject<T> becomes null through the cast and yields false.
            if (obj is T)
            {
                return object.Equals(obj, this.value);
            }
            else
            {
                return Equals(obj as NamedObject<T>);
            }
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public virtual bool Equals(NamedObject<T> other)
        {
            if (other == null)
            {
                return false;
            }
            return object.Equals(this.value, other.value);
        }

        /// <summary>
        /// The lower index sorts first. Equal indexes fall back to a case-insensitive name
        /// comparison, so "modular" sorts before "Open".
        /// </summary>
        public int CompareTo(NamedObject<T> other)
        {
            if (this.index < other.index)
            {
                return -1;
            }
            else if (this.index > other.index)
            {
                return 1;
            }
            else
            {
                return string.Compare(this.name, other.name, true);
            }
        }
    }
}
