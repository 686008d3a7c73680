using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ALTENOR.ComponentModel;
using WW.Collections.Generic;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Data
{
    /// <summary>
    /// A bay of a wall: the part of the wall between two frame lines (side walls) or two end wall
    /// columns (end walls). It holds the framed openings, the canopy, the elevation and the parapet
    /// height of that part. Changes raise Modified; while read-only, every setter throws.
    /// </summary>
    [Serializable]
    public abstract class Bay : IDescriptionProvider, IGraphCloneable, IRevisionable, INotifyPropertyChanged, IDeserializationCallback
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected Bay()
        {
            SubscribeToEvents();
        }

        /// <summary>
        /// Initializes a new instance using a template.
        /// </summary>
        /// <param name="template">Bay from which elevation, parapet height, open and cross bracing
        /// settings are copied. It can be <see langword="null"/>.</param>
        /// <remarks>
        /// Openings and canopy belong to one bay and are not taken from the template.
        /// </remarks>
        protected Bay(Bay template)
            : this()
        {
            if (template != null)
            {
                elevation = template.elevation;
                parapetHeight = template.parapetHeight;
                isOpen = template.isOpen;
                crossBracingEnabled = template.crossBracingEnabled;
            }
        }

        #endregion

        #region Public events

        /// <summary>
        /// Occurs when this bay, one of its framed openings or its canopy has been modified.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Modified;

        /// <summary>
        /// Occurs when the canopy has been set or changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler CanopyChanged;

        /// <summary>
        /// Occurs when the width has been changed.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler WidthChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Abstract members

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        public abstract double Width { get; set; }

        /// <summary>
        /// Gets the width actually taken by this bay in its wall.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        [Browsable(false)]
        public abstract double EffectiveWidth { get; }

        /// <summary>
        /// Determines whether an opening of the given size, at the given bay-relative left, is too
        /// high for the roof.
        /// </summary>
        public abstract bool IsFramedOpeningTooHigh(double left, double width, double height);

        /// <summary>
        /// Gets the maximum height of a framed opening in this bay.
        /// </summary>
        public abstract double GetFramedOpeningMaxHeight(FramedOpening opening);

        /// <summary>
        /// Gets the maximum height of an opening between two bay-relative positions, less the head
        /// room.
        /// </summary>
        public abstract double GetOpeningMaxHeight(double openingLeft, double openingRight, double headRoom);

        /// <summary>
        /// Gets the lowest roof height over this bay.
        /// </summary>
        public abstract double GetLowestHeight();

        /// <summary>
        /// Gets the highest roof height over this bay.
        /// </summary>
        public abstract double GetHighestHeight();

        /// <summary>
        /// Gets the contour of this bay in bay coordinates.
        /// </summary>
        public abstract Polygon2D GetContour(bool includeElevation, bool isInsetBay, double overrideElevation);

        /// <summary>
        /// Gets the contour of the back panel of a parapet bay, or an empty polygon.
        /// </summary>
        public abstract Polygon2D GetParapetBackPanelContour();

        /// <summary>
        /// Gets the minimum width of this bay.
        /// </summary>
        public abstract double GetMinWidth();

        /// <summary>
        /// Gets the maximum width of this bay.
        /// </summary>
        public abstract double GetMaxWidth();

        /// <summary>
        /// Determines whether this bay is the left corner bay of its wall.
        /// </summary>
        public abstract bool IsLeftCornerBay();

        /// <summary>
        /// Determines whether this bay is the right corner bay of its wall.
        /// </summary>
        public abstract bool IsRightCornerBay();

        /// <summary>
        /// Clones the object taking reference relationships into account.
        /// </summary>
        public abstract IGraphCloneable GraphClone(GraphCloneContext context);

        /// <summary>
        /// Creates a writable copy of this bay.
        /// </summary>
        public abstract IRevisionable CreateNewRevision();

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [Category("Db")]
        public Guid Id
        {
            get { return id; }
            set
            {
                AssertWritable();
                id = value;
            }
        }

        /// <summary>
        /// Gets or sets the wall this bay belongs to. It is set by the owning wall.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Wall Wall
        {
            get { return wall; }
            set { wall = value; }
        }

        /// <summary>
        /// Gets the framed openings of this bay, ordered from left to right.
        /// </summary>
        public ActiveList<FramedOpening> FramedOpenings
        {
            get { return framedOpenings; }
        }

        /// <summary>
        /// Gets or sets the height of the bottom of the wall sheeting; the bay is open below it.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        public double Elevation
        {
            get { return elevation; }
            set
            {
                AssertWritable();
                if (elevation == value)
                {
                    return;
                }
                elevation = value;
                OnModified();
                OnPropertyChanged(new PropertyChangedEventArgs("Elevation"));
            }
        }

        /// <summary>
        /// Gets or sets the height of the top of the parapet in this bay. Only used while the bay
        /// is a parapet bay.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        public double ParapetHeight
        {
            get { return parapetHeight; }
            set
            {
                AssertWritable();
                if (parapetHeight == value)
                {
                    return;
                }
                parapetHeight = value;
                OnModified();
                OnPropertyChanged(new PropertyChangedEventArgs("ParapetHeight"));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this bay forms part of its wall's parapet, which runs from
        /// the wall's effective parapet start bay to its effective parapet end bay.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsParapet
        {
            get
            {
                if (wall == null || !wall.IsParapet)
                {
                    return false;
                }
                int index = wall.Bays.IndexOf(this);
                return index >= wall.EffectiveParapetStartBayIndex && index <= wall.EffectiveParapetEndBayIndex;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this bay is open (has no sheeting).
        /// </summary>
        /// <remarks>
        /// Making a bay open removes its openings. Setting it back to closed does not restore them.
        /// </remarks>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                AssertWritable();
                if (isOpen == value)
                {
                    return;
                }
                isOpen = value;
                if (isOpen)
                {
                    RemoveOpenings();
                }
                OnModified();
                OnPropertyChanged(new PropertyChangedEventArgs("IsOpen"));
            }
        }

        /// <summary>
        /// Gets or sets the canopy over this bay, or <see langword="null"/> for none.
        /// </summary>
        public Canopy Canopy
        {
            get { return canopy; }
            set
            {
                AssertWritable();
                if (ReferenceEquals(canopy, value))
                {
                    return;
                }
                if (canopy != null)
                {
                    canopy.Modified -= canopy_Modified;
                }
                canopy = value;
                if (canopy != null)
                {
                    canopy.Modified += canopy_Modified;
                }
                OnModified();
                OnCanopyChanged();
                OnPropertyChanged(new PropertyChangedEventArgs("Canopy"));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this bay has wall cross bracing.
        /// </summary>
        public bool CrossBracingEnabled
        {
            get { return crossBracingEnabled; }
            set
            {
                AssertWritable();
                if (crossBracingEnabled == value)
                {
                    return;
                }
                crossBracingEnabled = value;
                OnModified();
                OnPropertyChanged(new PropertyChangedEventArgs("CrossBracingEnabled"));
            }
        }

        /// <summary>
        /// Gets the height at which the cross bracing starts: the bottom of the sheeting.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        [Browsable(false)]
        public double CrossBracingBottom
        {
            get { return elevation; }
        }

        /// <summary>
        /// Gets the height at which the cross bracing ends: the lowest roof height over the bay.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        [Browsable(false)]
        public double CrossBracingTop
        {
            get { return GetLowestHeight(); }
        }

        /// <summary>
        /// Gets a value indicating whether this bay is read-only.
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the contour of this bay, starting at the elevation when <paramref
        /// name="includeElevation"/> is <see langword="true"/>.
        /// </summary>
        public Polygon2D GetContour(bool includeElevation)
        {
            return GetContour(includeElevation, false, elevation);
        }

        /// <summary>
        /// Gets the bay to the left of this bay in its wall, or <see langword="null"/> for the left
        /// most bay.
        /// </summary>
        public Bay GetLeftBay()
        {
            IList<Bay> bays = wall.Bays;
            int index = bays.IndexOf(this);
            return index > 0 ? bays[index - 1] : null;
        }

        /// <summary>
        /// Gets the bay to the right of this bay in its wall, or <see langword="null"/> for the
        /// right most bay.
        /// </summary>
        public Bay GetRightBay()
        {
            IList<Bay> bays = wall.Bays;
            int index = bays.IndexOf(this);
            return index >= 0 && index < bays.Count - 1 ? bays[index + 1] : null;
        }

        /// <summary>
        /// Gets the height of the top of the parapet column on the left edge of this bay, or <see
        /// langword="null"/> when neither this bay nor its left neighbour is a parapet bay.
        /// </summary>
        public double? GetParapetLeftColumnHeight()
        {
            return GetParapetColumnHeight(this, GetLeftBay());
        }

        /// <summary>
        /// Gets the height of the top of the parapet column on the right edge of this bay, or <see
        /// langword="null"/> when neither this bay nor its right neighbour is a parapet bay.
        /// </summary>
        public double? GetParapetRightColumnHeight()
        {
            return GetParapetColumnHeight(this, GetRightBay());
        }

        /// <summary>
        /// Gets the x coordinate of the left side of the left most opening relative to the left of
        /// the bay, or <see langword="null"/> if there are no openings.
        /// </summary>
        public virtual double? GetLeftMostOpeningLeft(bool ignoreWideOpenings)
        {
            double? left = null;
            foreach (FramedOpening framedOpening in framedOpenings)
            {
                if (left == null || framedOpening.Offset < left.Value)
                {
                    left = framedOpening.Offset;
                }
            }
            return left;
        }

        /// <summary>
        /// Gets the x coordinate of the right side of the right most opening relative to the left of
        /// the bay, or <see langword="null"/> if there are no openings.
        /// </summary>
        public virtual double? GetRightMostOpeningRight(bool ignoreWideOpenings)
        {
            double? right = null;
            foreach (FramedOpening framedOpening in framedOpenings)
            {
                if (right == null || framedOpening.Right > right.Value)
                {
                    right = framedOpening.Right;
                }
            }
            return right;
        }

        /// <summary>
        /// Gets the points, in bay coordinates, with which this bay constrains the heights of
        /// adjacent objects: the elevation, the tops of the framed openings and the canopies.
        /// </summary>
        public virtual List<ConstrainingPoint> GetConstrainingPoints()
        {
            List<ConstrainingPoint> result = new List<ConstrainingPoint>();

            if (elevation > 0)
            {
                result.Add(new ConstrainingPoint(new Point2D(0, elevation), this));
                result.Add(new ConstrainingPoint(new Point2D(EffectiveWidth, elevation), this));
            }

            foreach (FramedOpening framedOpening in framedOpenings)
            {
                IDescriptionProvider provider = new FramedOpeningDescriptionProvider(this, framedOpening);
                result.Add(new ConstrainingPoint(new Point2D(framedOpening.Offset, framedOpening.Top), provider));
                result.Add(new ConstrainingPoint(new Point2D(framedOpening.Right, framedOpening.Top), provider));

                Canopy openingCanopy = framedOpening.Canopy;
                if (openingCanopy != null)
                {
                    IDescriptionProvider canopyProvider = new FramedOpeningCanopyDescriptionProvider(this, framedOpening, openingCanopy);
                    result.Add(new ConstrainingPoint(new Point2D(framedOpening.Offset, openingCanopy.Height), canopyProvider));
                    result.Add(new ConstrainingPoint(new Point2D(framedOpening.Right, openingCanopy.Height), canopyProvider));
                }
            }

            if (canopy != null)
            {
                IDescriptionProvider canopyProvider = new BayCanopyDescriptionProvider(this, canopy);
                result.Add(new ConstrainingPoint(new Point2D(0, canopy.Height), canopyProvider));
                result.Add(new ConstrainingPoint(new Point2D(EffectiveWidth, canopy.Height), canopyProvider));
            }

            return result;
        }

        /// <summary>
        /// Determines whether this bay has (non-mandatory) openings.
        /// </summary>
        public virtual bool HasOpenings()
        {
            return framedOpenings.Count > 0;
        }

        /// <summary>
        /// Removes all non-mandatory openings.
        /// </summary>
        public virtual void RemoveOpenings()
        {
            // Removed one by one, so each removal raises Modified through the list events.
            for (int i = framedOpenings.Count - 1; i >= 0; i--)
            {
                framedOpenings.RemoveAt(i);
            }
        }

        /// <summary>
        /// Gets the minimum distance between the left edge of the bay and a framed opening.
        /// </summary>
        public virtual double GetFramedOpeningLeftMargin()
        {
            return wall.GetFramedOpeningMinDistanceToBayEdge();
        }

        /// <summary>
        /// Gets the minimum distance between a framed opening and the right edge of the bay.
        /// </summary>
        public virtual double GetFramedOpeningRightMargin()
        {
            return wall.GetFramedOpeningMinDistanceToBayEdge();
        }

        /// <summary>
        /// Sets the read only flag for this bay and, if asked, for its openings and canopy.
        /// </summary>
        /// <returns>The value of the flag before this method was called.</returns>
        public virtual bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
        {
            bool result = this.isReadOnly;
            this.isReadOnly = isReadOnly;
            if (applyToChildren)
            {
                foreach (FramedOpening framedOpening in framedOpenings)
                {
                    framedOpening.SetIsReadOnly(isReadOnly, applyToChildren);
                }
                if (canopy != null)
                {
                    canopy.SetIsReadOnly(isReadOnly, applyToChildren);
                }
            }
            return result;
        }

        /// <summary>
        /// Called when this instance has been deserialized; attaches the handlers again.
        /// </summary>
        public virtual void OnDeserialization(object sender)
        {
            SubscribeToEvents();
        }

        /// <summary>
        /// Compares the values held by the base class of two bays (not their widths). Both must be
        /// non-null.
        /// </summary>
        public static bool AreValuesEqual(Bay a, Bay b)
        {
            if (!(Comparer.AreApproxEqual(a.elevation, b.elevation) &&
                  Comparer.AreApproxEqual(a.parapetHeight, b.parapetHeight) &&
                  a.isOpen == b.isOpen &&
                  a.crossBracingEnabled == b.crossBracingEnabled &&
                  Canopy.AreValuesEqual(a.canopy, b.canopy) &&
                  a.framedOpenings.Count == b.framedOpenings.Count))
            {
                return false;
            }
            for (int i = 0; i < a.framedOpenings.Count; i++)
            {
                if (!FramedOpening.AreValuesEqual(a.framedOpenings[i], b.framedOpenings[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the parapet heights of two adjacent bays, a bay that is no parapet bay counting
        /// as lowest.
        /// </summary>
        /// <returns>1 if <paramref name="a"/> is higher, -1 if <paramref name="b"/> is higher, 0 if
        /// they are equal.</returns>
        public static double CompareParapetHeight(Bay a, Bay b)
        {
            double heightA = a.IsParapet ? a.parapetHeight : 0;
            double heightB = b.IsParapet ? b.parapetHeight : 0;
            if (Comparer.AreApproxEqual(heightA, heightB))
            {
                return 0;
            }
            return heightA > heightB ? 1 : -1;
        }

        #endregion

        #region IDescriptionProvider Members

        public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
        {
            return "bay";
        }

        /// <summary>
        /// Gets the location of this bay, for example "bay 2 of front wall".
        /// </summary>
        public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
        {
            return "bay " + (wall.Bays.IndexOf(this) + 1).ToString(cultureInfo) + " of " +
                   wall.GetPathDescription(cultureInfo, unitConverterProvider);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Copies the values held by the base class. Openings and canopy are graph cloned; the wall is
        /// not copied.
        /// </summary>
        protected void CopyFrom(Bay from, GraphCloneContext context)
        {
            id = from.id;
            elevation = from.elevation;
            parapetHeight = from.parapetHeight;
            isOpen = from.isOpen;
            crossBracingEnabled = from.crossBracingEnabled;
            Canopy = (Canopy)context.GraphClone(from.canopy);
            foreach (FramedOpening framedOpening in from.framedOpenings)
            {
                framedOpenings.Add((FramedOpening)framedOpening.GraphClone(context));
            }
            isReadOnly = from.isReadOnly;
        }

        protected void AssertWritable()
        {
            if (isReadOnly)
            {
                throw new NotSupportedException("The object is readonly");
            }
        }

        protected virtual void OnModified()
        {
            if (Modified != null)
            {
                Modified(this, null);
            }
        }

        protected virtual void OnCanopyChanged()
        {
            if (CanopyChanged != null)
            {
                CanopyChanged(this, null);
            }
        }

        protected virtual void OnWidthChanged()
        {
            if (WidthChanged != null)
            {
                WidthChanged(this, null);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        protected bool IsLeftMostBay()
        {
            return wall.Bays.IndexOf(this) == 0;
        }

        protected bool IsRightMostBay()
        {
            IList<Bay> bays = wall.Bays;
            return bays.IndexOf(this) == bays.Count - 1;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The column between two bays reaches the higher of their parapets.
        /// </summary>
        private static double? GetParapetColumnHeight(Bay bay, Bay neighbour)
        {
            double? height = null;
            if (bay.IsParapet)
            {
                height = bay.parapetHeight;
            }
            if (neighbour != null && neighbour.IsParapet && (height == null || neighbour.parapetHeight > height.Value))
            {
                height = neighbour.parapetHeight;
            }
            return height;
        }

        /// <summary>
        /// Subscribes to the opening list, the openings and the canopy. Handlers are not serialized,
        /// so this runs from the constructor and from OnDeserialization.
        /// </summary>
        private void SubscribeToEvents()
        {
            foreach (FramedOpening framedOpening in framedOpenings)
            {
                framedOpening.Modified += framedOpening_Modified;
            }
            framedOpenings.Added += framedOpenings_Added;
            framedOpenings.Removed += framedOpenings_Removed;
            framedOpenings.Set += framedOpenings_Set;
            if (canopy != null)
            {
                canopy.Modified += canopy_Modified;
            }
        }

        private void framedOpenings_Added(object sender, int index, FramedOpening item)
        {
            item.Modified += framedOpening_Modified;
            OnModified();
        }

        private void framedOpenings_Removed(object sender, int index, FramedOpening item)
        {
            item.Modified -= framedOpening_Modified;
            OnModified();
        }

        private void framedOpenings_Set(object sender, int index, FramedOpening oldItem, FramedOpening newItem)
        {
            oldItem.Modified -= framedOpening_Modified;
            newItem.Modified += framedOpening_Modified;
            OnModified();
        }

        private void framedOpening_Modified(object sender, EventArgs e)
        {
            OnModified();
        }

        private void canopy_Modified(object sender, EventArgs e)
        {
            OnModified();
            OnCanopyChanged();
        }

        #endregion

        #region Private fields

        private Guid id;

        private Wall wall;

        private ActiveList<FramedOpening> framedOpenings = new ActiveList<FramedOpening>();

        private double elevation;

        private double parapetHeight;

        private bool isOpen;

        private Canopy canopy;

        private bool crossBracingEnabled;

        private bool isReadOnly;

        #endregion
    }
}
