/*
 * Holds a start width, an end width and an optional length, and raises Modified on every property
 * set, including sets to an unchanged value. Clone copies the three fields into a new instance
 * that has no Modified subscribers. The event field is not serialized.
 */
using System;
using System.Linq;

namespace ALTENOR.Data
{
    [Serializable]
    public class SubSegmentWidths : ICloneable
    {
        private double startWidth;
        private double endWidth;
        /// <summary>
        /// Null means no length is given.
        /// </summary>
        private double? length = null;

        public SubSegmentWidths()
        {
        }

        public SubSegmentWidths(double startWidth, double endWidth, double? length)
        {
            this.startWidth = startWidth;
            this.endWidth = endWidth;
            this.length = length;
        }

        public double StartWidth
        {
            get
            {
                return startWidth;
            }
            set
            {
                startWidth = value;
                OnModified();
            }
        }

        public double EndWidth
        {
            get
            {
                return endWidth;
            }
            set
            {
                endWidth = value;
                OnModified();
            }
        }

        public double? Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
                OnModified();
            }
        }

        [field: NonSerialized()]
        public event EventHandler Modified;

        /// <summary>
        /// Handlers receive this instance and null event args, so they must not read the args.
        /// </summary>
        protected void OnModified()
        {
            if (Modified != null)
                Modified(this, null);
        }

        /// <summary>
        /// CopyFrom writes the fields directly, so the clone raises no Modified event while it is
        /// filled.
        /// </summary>
        public object Clone()
        {
            SubSegmentWidths clone = new SubSegmentWidths();
            clone.CopyFrom(this);
            return clone;
        }

        private void CopyFrom(SubSegmentWidths from)
        {
            startWidth = from.startWidth;
            endWidth = from.endWidth;
            length = from.length;
        }
    }
}
