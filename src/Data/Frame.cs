using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using WW.Collections.Generic;
using WW.Math;

namespace ALTENOR.Data
{
    /// <summary>
    /// Base implementation of a frame.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Frame : IDeserializationCallback, ICloneable, IIdentifiable, INotifyPropertyChanged, IRevisionable
    {
        #region Constructors and destructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Frame()
            : this((Frame)null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="template">The template used as the base for this instance.</param>
        public Frame(Frame template)
        {
            // The template copies only columnsEnabled and the spacings. Interior column count,
            // wind columns, Id and read-only state start at their defaults.
            InitFrom(template);

            SubscribeToEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame"/> class.
        /// </summary>
        /// <param name="template">The template used as the base for this instance.</param>
        public Frame(WindColumn template)
        {
            if (template != null)
            {
            }

            SubscribeToEvents();
        }
        #endregion

        #region Public events

        /// <summary>
        /// Called by derived classes when the object is modified.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Modified;

        #endregion

        #region member properties

        #region Id property

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>
        /// The Id.
        /// </value>
        public Guid Id
        {
            get { return id; }
            set
            {
                AssertWritable();
                id = value;
                OnModified();
            }
        }
        #endregion

        #region NrOfInteriorColumns property

        /// <summary>
        /// Gets or sets the number of interior columns.
        /// </summary>
        /// <value>The number of interior columns.</value>
        public int NrOfInteriorColumns
        {
            get { return nrOfInteriorColumns; }
            set
            {
                AssertWritable();

                if (nrOfInteriorColumns == value)
                {
                    return;
                }

                nrOfInteriorColumns = value;
                OnModified();
                OnPropertyChanged(new PropertyChangedEventArgs("NrOfInteriorColumns"));
            }
        }
        #endregion

        #region ColumnSpacings property

        /// <summary>
        /// Gets or sets the column spacings.
        /// </summary>
        /// <value>The column spacings.</value>
        public ActiveList<double> ColumnSpacings
        {
            get
            {
                return columnSpacings;
            }
        }
        #endregion

        #region ColumnsEnabled property

        /// <summary>
        /// Gets a value indicating whether the columns enabled.
        /// </summary>
        /// <value><c>true</c> if [columns enabled]; otherwise, <c>false</c>.</value>
        public bool ColumnsEnabled
        {
            get { return columnsEnabled; }
            set
            {
                AssertWritable();

                if (columnsEnabled == value)
                {
                    return;
                }

                columnsEnabled = value;
                OnModified();
            }
        }
        #endregion

        #region FrontLeftWindColumn property

        ///<summary>
        /// Gets the front left wind column.
        ///</summary>
        public WindColumn FrontLeftWindColumn
        {
            get
            {
                return frontLeftWindColumn;
            }
        }
        #endregion

        #region FrontRightWindColumn property
        ///<summary>
        /// Gets the front right wind column.
        ///</summary>
        public WindColumn FrontRightWindColumn
        {
            get
            {
                return frontRightWindColumn;
            }
        }
        #endregion

        #region BackLeftWindColumn property
        ///<summary>
        /// Gets the back left wind column.
        ///</summary>
        public WindColumn BackLeftWindColumn
        {
            get
            {
                return backLeftWindColumn;
            }
        }
        #endregion

        #region BackRightWindColumn property
        ///<summary>
        /// Gets the back right wind column.
        ///</summary>
        public WindColumn BackRightWindColumn
        {
            get
            {
                return backRightWindColumn;
            }
        }
        #endregion
        #endregion

        #region Public methods

        #region InitFrom method

        /// <summary>
        ///Initializes from.
        /// </summary>
        /// <param name="from">From.</param>
        public void InitFrom(Frame from)
        {
            if (from != null)
            {
                columnsEnabled = from.columnsEnabled;
                columnSpacings.AddRange(from.columnSpacings);
            }
        }
        #endregion

        #region HasInteriorColumns method

        /// <summary>
        /// Determines whether this instance has interior columns.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance has interior columns; otherwise, <c>false</c>.
        /// </returns>
        public bool HasInteriorColumns()
        {
            // Either a count or explicit spacings makes a frame have interior columns.
            return nrOfInteriorColumns > 0 || columnSpacings.Count > 0;
        }
        #endregion

        #region GetEffectiveInteriorColumnCount method

        /// <summary>
        /// Gets the effective interior column count.
        /// </summary>
        /// <returns></returns>
        public int GetEffectiveInteriorColumnCount()
        {
            int result = nrOfInteriorColumns;

            // When explicit spacings exist they take priority, and their number is the column
            // count. nrOfInteriorColumns is then ignored.
            if (columnSpacings.Count > 0)
            {
                result = columnSpacings.Count;
            }

            return result;
        }
        #endregion

        #region GetEffectiveColumnSpacings method

        /// <summary>
        /// Gets the column spacing for an uniformly spaced frame.
        /// </summary>
        /// <param name="building">The building.</param>
        /// <returns>
        /// The list of column spacings.
        /// </returns>
        public List<double> GetEffectiveColumnSpacings(Building building)
        {
            if (columnSpacings.Count > 0)
            {
                return new List<double>(columnSpacings);
            }
            else
            {
                List<double> result = new List<double>(nrOfInteriorColumns);
                // Uniform case: n columns split the width into n + 1 equal gaps. For example, a
                // width of 30 with 2 columns gives the list [10, 10]. With 0 columns the list is
                // empty.
                double columnSpacing = building.Width / (nrOfInteriorColumns + 1);

                for (var i = 0; i < nrOfInteriorColumns; ++i)
                {
                    result.Add(columnSpacing);
                }

                return result;
            }
        }
        #endregion

        #region AreValuesEqual method

        /// <summary>
        /// Determines whether the specified instances have the same values.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B.</param>
        /// <returns>True if the instances have the same values, false otherwise.</returns>
        public static bool AreValuesEqual(Frame a, Frame b)
        {
            if ((a == null) && (b == null))
            {
                return true;
            }

            if ((a == null) || (b == null))
            {
                return false;
            }

            // Only the interior column count and the spacings are compared. Wind columns,
            // columnsEnabled, Id and read-only state are not.
            bool areEqual = a.NrOfInteriorColumns == b.NrOfInteriorColumns;
            if (areEqual)
            {
                if (a.columnSpacings.Count == b.columnSpacings.Count)
                {
                    for (int i = 0; i < a.columnSpacings.Count; ++i)
                    {
                        // Spacings are compared one by one with a tolerance, so the order of the
                        // values matters.
                        if (!Comparer.AreApproxEqual(a.columnSpacings[i], b.columnSpacings[i]))
                        {
                            areEqual = false;
                            break;
                        }
                    }
                }
                else
                {
                    areEqual = false;
                }
            }

            return areEqual;
        }
        #endregion

        #endregion

        #region Protected methods

        #region AssertWritable method

        /// <summary>
        /// Asserts that this object can be modified.
        /// </summary>
        /// <exception cref="NotSupportedException">If this object is readonly.</exception>
        protected void AssertWritable()
        {
            if (isReadOnly)
            {
                throw new NotSupportedException("The object is readonly");
            }
        }
        #endregion

        #region OnModified method

        /// <summary>
        /// Called when the frame has been modified.
        /// </summary>
        protected virtual void OnModified()
        {
            if (Modified != null)
            {
                // Modified is raised with null event arguments. Handlers must not dereference e.
                Modified(this, null);
            }
        }
        #endregion


        private void columnDistances_Set(object sender, int index, double oldItem, double newItem)
        {
            OnModified();
        }

        private void columnDistances_Removed(object sender, int index, double item)
        {
            OnModified();
        }

        private void columnDistances_Added(object sender, int index, double item)
        {
            OnModified();
        }

        private void OnWindColumnModified(object sender, EventArgs e)
        {
            OnModified();
        }
        #endregion

        #region Private methods

        #region SubscribeToEvents method

        /// <summary>
        /// Subscribes to events of owned objects.
        /// </summary>
        private void SubscribeToEvents()
        {
            columnSpacings.Added += columnDistances_Added;
            columnSpacings.Removed += columnDistances_Removed;
            columnSpacings.Set += columnDistances_Set;

            SubscribeToWindColumns();
        }

        /// <summary>
        /// Each wind column is hooked separately. If the field is replaced with a new instance,
        /// the new one must be subscribed again.
        /// </summary>
        private void SubscribeToWindColumns()
        {
            frontLeftWindColumn.Modified += OnWindColumnModified;
            frontRightWindColumn.Modified += OnWindColumnModified;
            backLeftWindColumn.Modified += OnWindColumnModified;
            backRightWindColumn.Modified += OnWindColumnModified;
        }
        #endregion
        #endregion

        #region Private fields

        private Guid id;

        private int nrOfInteriorColumns;

        private bool isReadOnly;

        private bool columnsEnabled = true;

        private WindColumn frontLeftWindColumn = new WindColumn();

        private WindColumn frontRightWindColumn = new WindColumn();

        private WindColumn backLeftWindColumn = new WindColumn();

        private WindColumn backRightWindColumn = new WindColumn();

        private ActiveList<double> columnSpacings = new ActiveList<double>();

        #endregion

        #region IDeserializationCallback Members

        #region OnDeserialization method

        /// <summary>
        /// Handles the deserialization method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void OnDeserialization(object sender)
        {
            // Event fields are not serialized, so handlers on the spacings and wind columns are
            // attached again after loading.
            SubscribeToEvents();
        }
        #endregion

        #endregion

        #region ICloneable Members

        #region Clone method

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public object Clone()
        {
            Frame clone = new Frame();
            // CopyFrom replaces the wind columns the constructor subscribed to with clones and
            // subscribes those.
            clone.CopyFrom(this);

            return clone;
        }
        #endregion

        #region CopyFrom method

        private void CopyFrom(Frame from)
        {

            columnsEnabled = from.columnsEnabled;
            // Wind columns are cloned so that the copy never shares them with the source.
            frontLeftWindColumn = (WindColumn)from.frontLeftWindColumn.Clone();
            frontRightWindColumn = (WindColumn)from.frontRightWindColumn.Clone();
            backLeftWindColumn = (WindColumn)from.backLeftWindColumn.Clone();
            backRightWindColumn = (WindColumn)from.backRightWindColumn.Clone();
            SubscribeToWindColumns();
            
            nrOfInteriorColumns = from.nrOfInteriorColumns;
            columnSpacings.AddRange(from.columnSpacings);
            // The clone keeps the read-only flag of the source. CreateNewRevision clears it
            // afterwards.
            isReadOnly = from.isReadOnly;
        }
        #endregion

        #endregion

        #region IGraphCloneable Members
        #region IsReadOnly property
        /// <summary>
        /// Gets a value, indicating whether this instance is readonly.
        /// </summary>
        /// <value><see langword="true" /> if this instance is readonly; otherwise, <see langword="false" />.</value>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }
        #endregion
        #region SetIsReadOnly method
        /// <summary>
        /// Sets the read only flag for this item.
        /// </summary>
        /// <param name="isReadOnly"><see langword="true"/> if reaonly, <see langword="false"/> otherwise.</param>
        /// <param name="applyToChildren">When <see langword="true"/>, <see cref="IGraphCloneable.SetIsReadOnly"/> is called on contained items.</param>
        /// <returns>
        /// The value of the flag before this method was called.
        /// </returns>
        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
        {
            bool result = this.isReadOnly;
            // applyToChildren has no effect here: the wind columns and spacings are not changed.
            // Clearing the flag always works.
            this.isReadOnly = isReadOnly;
            return result;
        }
        #endregion
        #endregion

        #region IPropertyChangedEventSource Members
        #region event PropertyChangedEventHandler
        /// <summary>
        /// Called when an associated property is changed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #region OnPropertyChanged method
        /// <summary>
        /// OnPropertyChanged.
        /// </summary>
        /// <param name="e">e.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
        #endregion
        #endregion

        #region IRevisionable Members
        #region CreateNewRevision method
        /// <summary>
        /// Creates the new revision.
        /// </summary>
        /// <returns>A changeable copy of this object.</returns>
        public IRevisionable CreateNewRevision()
        {
            Frame result = new Frame();
            result.CopyFrom(this);
            // A revision is always writable, even when it is copied from a read-only frame.
            result.SetIsReadOnly(false, true);
            return result;
        }
        #endregion
        #endregion
    }
}
