/*
 * A wall bay on a building's front or back side wall that takes its width from a linked RoofBay
 * and gets its height limits from the owning SideWall's effective eave height. Register links the
 * bay to its roof bay and wall and moves the WidthChanged subscription, so roof width changes are
 * raised again here as Width changes; deserialization rebuilds that subscription. Setters call
 * AssertWritable before changing state and OnModified after it, so a read-only revision rejects
 * edits. GraphClone, CopyFrom and CreateNewRevision copy the portal-frame and eave-extension
 * fields on top of the base bay state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ALTENOR.ComponentModel;
using System.Drawing.Design;
using WW.Math;
using WW.Cad.Model;
using WW.Math.Collections;
using WW.Math.Geometry;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ALTENOR.Data
{
    /// <summary>
    /// Use TypeConverter attribute to prevent exceptions - see comments to ExpandableObject.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SideWallBay : Bay, IDeserializationCallback
    {
        #region Private fields

        /// <summary>
        /// Set only by Register; while it is null, Width and EffectiveWidth read as 0 and setting
        /// Width does nothing.
        /// </summary>
        private RoofBay roofBay;
        private bool isPortalFrame;
        private double portalFrameHeaderHeight;
        private double eaveExtension;

        #endregion //Private fields

        #region Constructor

        public SideWallBay()
        {
        }

        /// <summary>
        /// Copies the portal-frame flag and header height from a non-null template; the roof bay
        /// link is private to this class and not copied, so the new bay has no width source until
        /// Register is called.
        /// </summary>
        public SideWallBay(SideWallBay bayTemplate)
          : base(bayTemplate)
        {
            if (bayTemplate != null)
            {
                isPortalFrame = bayTemplate.isPortalFrame;
                portalFrameHeaderHeight = bayTemplate.portalFrameHeaderHeight;
            }
        }

        #endregion //Constructor

        #region Public properties

        /// <summary>
        /// Read-only here; Register is the only place that replaces the link.
        /// </summary>
        public RoofBay RoofBay
        {
            get { return roofBay; }
        }

        public bool IsPortalFrame
        {
            get { return isPortalFrame; }
            set
            {
                AssertWritable();
                isPortalFrame = value;
                OnModified();
            }
        }

        [PropertyQuantity(Quantity.Length)]
        public double PortalFrameHeaderHeight
        {
            get { return portalFrameHeaderHeight; }
            set
            {
                AssertWritable();
                portalFrameHeaderHeight = value;
                OnModified();
            }
        }

        /// <summary>
        /// Forwarded from the roof bay; IsParapet depends on this value.
        /// </summary>
        public bool IsInset
        {
            get { return roofBay.IsInset; }
        }

        /// <summary>
        /// The width is stored on the roof bay, so setting it through this bay changes the width
        /// seen by the opposite bay on the same roof bay. The setter raises no event itself; the
        /// change notice comes back through roofBay_WidthChanged. AssertWritable runs before the
        /// null check, so a read-only bay throws even before registration.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        [XmlIgnore]
        public override double Width
        {
            get
            {
                if (roofBay == null)
                    return 0;

                return roofBay.Width;
            }
            set
            {
                AssertWritable();

                if (roofBay == null)
                    return;

                roofBay.Width = value;
            }
        }

        [PropertyQuantity(Quantity.Length)]
        [Browsable (false)]
        public override double EffectiveWidth
        {
            get
            {
                if (roofBay == null)
                    return 0;

                return roofBay.EffectiveWidth;
            }
        }

        [PropertyQuantity(Quantity.Length)]
        public double EaveExtension
        {
            get
            {
                return eaveExtension;
            }
            set
            {
                AssertWritable();

                // An unchanged value returns early, so no Modified event is raised.
                if (eaveExtension == value)
                    return;

                eaveExtension = value;
                OnModified();
            }
        }

        /// <summary>
        /// A parapet wall drops the eave extension, e.g. an extension of 0.3 on a parapet wall
        /// gives 0.
        /// </summary>
        [Browsable(false)]
        public double EffectiveEaveExtension
        {
            get
            {
                return Wall.IsParapet ? 0 : eaveExtension;
            }
        }

        /// <summary>
        /// A bay on the front wall gets the roof bay's back bay; a bay on any other side gets the
        /// front bay.
        /// </summary>
        public SideWallBay OppositeBay
        {
            get
            {
                if (Wall.Side == Side.Front)
                    return roofBay.BackBay;
                else
                    return roofBay.FrontBay;
            }
        }

        /// <summary>
        /// An inset bay is never treated as a parapet, even when the base class reports one.
        /// </summary>
        public override bool IsParapet
        {
            get
            {
                return base.IsParapet && !IsInset;
            }
        }

        #endregion //Public properties

        #region Public methods

        /// <summary>
        /// Only the height is checked, against the wall's effective eave height; left and width are
        /// ignored. The 1e-05 tolerance lets a height equal to the eave height, up to rounding,
        /// pass.
        /// </summary>
        public override bool IsFramedOpeningTooHigh(double left, double width, double height)
        {
            SideWall wall = (SideWall)Wall;

            return height > wall.EffectiveEaveHeight + 1e-05;
        }

        /// <summary>
        /// Keeps 0.6096 (two feet) below the eave, e.g. an eave height of 4.2672 allows openings up
        /// to 3.6576.
        /// </summary>
        public override double GetFramedOpeningMaxHeight(FramedOpening opening)
        {
            SideWall sideWall = (SideWall)Wall;

            return sideWall.EffectiveEaveHeight - 0.6096;
        }

        /// <summary>
        /// The opening position is ignored; only the headroom is taken off the eave height.
        /// </summary>
        public override double GetOpeningMaxHeight(double openingLeft, double openingRight, double headRoom)
        {
            SideWall sideWall = (SideWall)Wall;

            return sideWall.EffectiveEaveHeight - headRoom;
        }

        /// <summary>
        /// Lowest and highest heights both return the eave height, so the bay is treated as having
        /// a level top.
        /// </summary>
        public override double GetLowestHeight()
        {
            SideWall sideWall = (SideWall)Wall;

            return sideWall.EffectiveEaveHeight;
        }

        public override double GetHighestHeight()
        {
            SideWall sideWall = (SideWall)Wall;

            return sideWall.EffectiveEaveHeight;
        }

        /// <summary>
        /// Ten times UnitConstants.Feet.
        /// </summary>
        public override double GetMinWidth()
        {
            return 10 * UnitConstants.Feet;
        }

        /// <summary>
        /// 9.1440 (30 ft) is the limit in general, lowered to 7.6200 (25 ft) when the wall has only
        /// one bay.
        /// </summary>
        public override double GetMaxWidth()
        {
            double maxWidth = 9.1440;

            if (Wall.BayCount == 1)
                maxWidth = 7.6200;

            return maxWidth;
        }

        /// <summary>
        /// Applies the same rule to the bay count after one removal: 2 bays become 1 and give
        /// 7.6200; 3 bays become 2 and give 9.1440.
        /// </summary>
        public double GetMaxWidthAfterRemovingBay()
        {
            double maxWidth = 9.1440;

            if (Wall.BayCount - 1 <= 1)
                maxWidth = 7.6200;

            return maxWidth;
        }

        /// <summary>
        /// The left corner bay is the first bay after the inset bays at the start of the wall. The
        /// front wall counts left inset bays there and the back wall counts right inset bays, so
        /// left and right are swapped between the two walls. With 2 left inset bays, front-wall bay
        /// index 2 is the left corner.
        /// </summary>
        public override bool IsLeftCornerBay()
        {
            IList<Bay> bays = Wall.Bays;
            int bayIndex = bays.IndexOf(this);
            if (Wall.Side == Side.Front)
                return bayIndex == Wall.Building.NrOfLeftInsetBays;
            else
                return bayIndex == Wall.Building.NrOfRightInsetBays;
        }

        /// <summary>
        /// The right corner bay is the last bay before the inset bays at the end, e.g. 8 bays with
        /// 1 right inset bay on the front wall gives index 6. A bay not found in the list has index
        /// -1 and matches neither corner check unless the arithmetic gives -1.
        /// </summary>
        public override bool IsRightCornerBay()
        {
            IList<Bay> bays = Wall.Bays;
            int bayIndex = bays.IndexOf(this);
            if (Wall.Side == Side.Front)
                return bayIndex == (bays.Count - Wall.Building.NrOfRightInsetBays - 1);
            else
                return bayIndex == (bays.Count - Wall.Building.NrOfLeftInsetBays - 1);
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift openings that have not yet been checked.
        /// </summary>
        public void RemoveIllegalFramedOpenings()
        {
            for (int index = FramedOpenings.Count - 1; index >= 0; index--)
            {
                FramedOpening framedOpening = FramedOpenings[index];
                double minOffset, maxOffset;
                Wall.GetFramedOpeningOffsetConstraints(framedOpening, out minOffset, out maxOffset);
                // An offset outside the wall's allowed range, beyond a 1e-05 tolerance, removes
                // the opening without checking its width.
                if (framedOpening.Offset > maxOffset + 1e-05
                  || framedOpening.Offset < minOffset - 1e-05)
                {
                    FramedOpenings.RemoveAt(index);
                }
                else
                {
                    // An opening within the offset range is still removed when it is wider than
                    // the wall allows.
                    double maxWidth;
                    Wall.GetFramedOpeningWidthConstraints(framedOpening, out maxWidth);
                    if (framedOpening.Width > maxWidth + 1e-05)
                        FramedOpenings.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Both margins are raised to at least 0.3048 (one foot); a larger base margin is kept.
        /// </summary>
        public override double GetFramedOpeningLeftMargin()
        {
            double leftMargin = base.GetFramedOpeningLeftMargin();
            if (0.3048 > leftMargin)
                leftMargin = 0.3048;
            return leftMargin;
        }

        public override double GetFramedOpeningRightMargin()
        {
            double rightMargin = base.GetFramedOpeningRightMargin();
            if (0.3048 > rightMargin)
                rightMargin = 0.3048;
            return rightMargin;
        }

        /// <summary>
        /// Takes the largest of 2.4384 (eight feet), the bay elevation plus two feet, and each
        /// framed opening's top plus two feet. With elevation 1.0 and one opening whose top is 2.5,
        /// the values are 2.4384, 1.6096 and 3.1096, so the result is 3.1096.
        /// </summary>
        public double GetMinEaveHeight()
        {
            double minEaveHeight = 2.4384;
            minEaveHeight = Math.Max(minEaveHeight, Elevation + 0.6096);

            foreach (FramedOpening framedOpening in FramedOpenings)
                minEaveHeight = Math.Max(minEaveHeight, framedOpening.Top + 0.6096);

            return minEaveHeight;
        }

        /// <summary>
        /// Builds a rectangle Width wide, listed top-left, bottom-left, bottom-right, top-right.
        /// The bottom is 0 when the elevation is excluded; otherwise an inset bay uses
        /// overrideElevation as given and any other bay uses the larger of the building's wainscot
        /// height and overrideElevation.
        /// </summary>
        public override Polygon2D GetContour(bool includeElevation, bool isInsetBay, double overrideElevation)
        {
            Polygon2D contour;
            double elevation = 0;

            if (includeElevation)
            {
                if (isInsetBay)
                    elevation = overrideElevation;
                else
                    elevation = Math.Max(Wall.Building.WainscotHeight, overrideElevation);
            }


            // A parapet bay reaches up to the parapet height; an inset bay always uses the wall's
            // effective height, even when IsParapet is true.
            if (IsParapet && !isInsetBay)
            {
                contour = new Polygon2D(new Point2D[]
                { 
                    new Point2D(0, ParapetHeight), new Point2D(0, elevation),
                    new Point2D(Width, elevation), new Point2D(Width, ParapetHeight)
                }
                );
            }
            else
            {
                SideWall sideWall = (SideWall)Wall;
                double height = sideWall.EffectiveHeight;

                contour = new Polygon2D(new Point2D[]
                { 
                    new Point2D(0, height), new Point2D(0, elevation),
                    new Point2D(Width, elevation), new Point2D(Width, height)
                }
                );
            }

            return contour;
        }

        /// <summary>
        /// For a parapet, the back panel spans from the eave height up to the parapet height across
        /// the full width; any other bay gets an empty polygon.
        /// </summary>
        public override Polygon2D GetParapetBackPanelContour()
        {
            Polygon2D parapetBackPanelContour;

            if (IsParapet)
            {
                double eaveHeight = ((SideWall)Wall).EffectiveEaveHeight;
                parapetBackPanelContour = new Polygon2D(new Point2D[]
                { 
                    new Point2D(Width, eaveHeight), new Point2D(Width, ParapetHeight),
                    new Point2D(0, ParapetHeight), new Point2D(0, eaveHeight)
                }
                );
            }
            else
            {
                parapetBackPanelContour = new Polygon2D();
            }

            return parapetBackPanelContour;
        }

        /// <summary>
        /// Bool fields must match exactly and lengths only approximately, through
        /// Comparer.AreApproxEqual, on top of the base bay comparison.
        /// </summary>
        public static bool AreValuesEqual(SideWallBay a, SideWallBay b)
        {
            bool areEqual = Bay.AreValuesEqual(a, b)
              && a.IsPortalFrame == b.IsPortalFrame
              && Comparer.AreApproxEqual(a.PortalFrameHeaderHeight,
                                         b.PortalFrameHeaderHeight)
              && Comparer.AreApproxEqual(a.EaveExtension,
                                         b.EaveExtension);
            return areEqual;
        }

        #endregion //Public methods

        #region Internal methods

        /// <summary>
        /// Unsubscribing before the roof bay is replaced keeps the old roof bay from raising width
        /// changes into this bay. A side other than front or back throws, but by then the roof bay
        /// link and its subscription have already been replaced.
        /// </summary>
        internal void Register(Building building, RoofBay roofBay, Side side)
        {
            UnsubscribeToEvents();

            this.roofBay = roofBay;

            SubscribeToEvents();

            switch (side)
            {
                case Side.Front:
                    Wall = building.FrontWall;
                    break;
                case Side.Back:
                    Wall = building.BackWall;
                    break;
                default:
                    throw new ArgumentException("Side must be front or back.");
            }
        }

        #endregion //Internal methods

        #region Private methods

        private void SubscribeToEvents()
        {
            if (roofBay != null)
            {
                roofBay.WidthChanged += (roofBay_WidthChanged);
            }
        }

        private void UnsubscribeToEvents()
        {
            if (roofBay != null)
            {
                roofBay.WidthChanged -= (roofBay_WidthChanged);
            }
        }


        /// <summary>
        /// The width lives on the roof bay, so its change is raised again here both as WidthChanged
        /// and as a PropertyChanged for Width.
        /// </summary>
        private void roofBay_WidthChanged(object sender, EventArgs e)
        {
            OnWidthChanged();
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Width"));
        }


        internal void Unregister(RoofBay roofBay, Building building, Side side)
        {
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Event subscriptions are not serialized, so they are rebuilt after deserialization,
            // including the base class's subscriptions to the framed openings and canopy.
            base.OnDeserialization(sender);
            // Uses the deserialized roofBay field, which is serialized because it is not marked
            // NonSerialized.
            SubscribeToEvents();
        }

        /// <summary>
        /// Looking up the context first makes shared references and cycles map to a single clone.
        /// The clone is registered before CopyFrom so that a path leading back to this bay finds it
        /// and does not recurse.
        /// </summary>
        public override IGraphCloneable GraphClone(GraphCloneContext context)
        {
            SideWallBay graphClone = (SideWallBay)context.GetClone(this);
            if (graphClone == null)
            {
                graphClone = new SideWallBay();
                context.RegisterClone(this, graphClone);
                graphClone.CopyFrom(this, context);
            }
            return graphClone;
        }

        /// <summary>
        /// Writes fields directly, so it bypasses AssertWritable and raises no events. The roof bay
        /// link is not set here, and the base class cannot reach that private field.
        /// </summary>
        public virtual void CopyFrom(SideWallBay from, GraphCloneContext context)
        {
            isPortalFrame = from.isPortalFrame;
            portalFrameHeaderHeight = from.portalFrameHeaderHeight;
            eaveExtension = from.eaveExtension;
            base.CopyFrom(from, context);
        }


        /// <summary>
        /// A fresh GraphCloneContext means the revision shares no clones with any other cloning
        /// pass, and SetIsReadOnly makes it writable.
        /// </summary>
        public override IRevisionable CreateNewRevision()
        {
            var newRevision = new SideWallBay();
            newRevision.CopyFrom(this, new GraphCloneContext());
            newRevision.SetIsReadOnly(false, true);

            return newRevision;

        }

        #endregion //Private methods
    }
}
