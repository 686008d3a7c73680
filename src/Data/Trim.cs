/*
 * Trim settings: whether the trim is present, its width, its color and its elevation. A read-only
 * flag guards every setter through AssertWritable. Each set raises Modified, and a color set also
 * raises ColorChanged. CreateNewRevision copies every field into a new writable Trim.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// Use TypeConverter attribute to prevent exceptions = see comments to ExpandableObject.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Trim
    {
        #region Member Variables

        /// <summary>
        /// Changed only by SetIsReadOnly and CopyFrom; every setter checks it before writing.
        /// </summary>
        private bool isReadOnly;

        /// <summary>
        /// Event fields are not serialized, so a deserialized Trim starts with no subscribers.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler Modified;

        [field: NonSerialized()]
        public event EventHandler ColorChanged;

        /// <summary>
        /// Defaults: present, 0.2032 (eight inches) wide, color NeedColor and elevation 0.01; each
        /// constructor changes only the values it takes.
        /// </summary>
        private bool present = true;
        private double width = 0.2032;
        private BuildingColor color = BuildingColor.NeedColor;
        private double elevation = 0.01;

        #endregion //Member Variables

        #region Constructors

        public Trim()
        {
        }

        public Trim(bool present)
        {
            this.present = present;
        }

        public Trim(double width)
        {
            this.width = width;
        }

        public Trim(double width, BuildingColor color)
        {
            this.width = width;
            this.color = color;
        }

        public Trim(BuildingColor color)
        {
            this.color = color;
        }

        #endregion //Constructors

        #region Public Methods and Properties
        public bool Present
        {
            get { return present; }
            set
            {
                AssertWritable();
                present = value;
                OnModified();
            }
        }

        [PropertyQuantity(Quantity.Length)]
        public double Width
        {
            get { return width; }
            set
            {
                AssertWritable();
                width = value;
                OnModified();
            }
        }

        [Browsable(false), PropertyQuantity(Quantity.Length)]
        public double Elevation
        {
            get { return elevation; }
            set
            {
                AssertWritable();
                elevation = value;
                OnModified();
            }
        }

        /// <summary>
        /// Modified is raised before ColorChanged, so Modified handlers see the new color first.
        /// </summary>
        public BuildingColor Color
        {
            get { return color; }
            set
            {
                AssertWritable();
                color = value;
                OnModified();
                OnColorChanged();
            }
        }

        /// <summary>
        /// Writes the fields directly, including the read-only flag, so it works on a read-only
        /// target and raises no events.
        /// </summary>
        public void CopyFrom(Trim from)
        {
            this.present = from.present;
            this.width = from.width;
            this.color = from.color;
            this.elevation = from.elevation;
            this.isReadOnly = from.isReadOnly;
        }

        protected virtual void OnModified()
        {
            if (Modified != null)
                Modified(this, null);
        }

        protected virtual void OnColorChanged()
        {
            if (ColorChanged != null)
                ColorChanged(this, null);
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        //No need to implement IGraphCloneable and GraphClone method because no references to objects that needs to be cloned
        public Trim CreateNewRevision()
        {
            Trim trim = new Trim();
            trim.CopyFrom(this);
            trim.SetIsReadOnly(false);
            return trim;
        }

        /// <summary>
        /// A read-only trim throws NotSupportedException before any field changes.
        /// </summary>
        protected void AssertWritable()
        {
            if (isReadOnly)
                throw new System.NotSupportedException("The object is readonly");
        }

        internal void SetIsReadOnly(bool isReadOnly)
        {
            this.isReadOnly = isReadOnly;
        }
        #endregion //Public Methods
    }
}
