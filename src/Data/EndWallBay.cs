using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using ALTENOR.ComponentModel;
using WW.Collections.Generic;
using WW.Drawing.Printing;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Data
{
    /// <summary>
    /// Default implementation of an end wall bay.
    /// </summary>
    [Serializable]
    public class EndWallBay : Bay, IDeserializationCallback
    {
        #region Constructors and destructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EndWallBay()
            : base()
        {
            // Owned collections lose their handlers when serialized, so every constructor and
            // OnDeserialization must hook the column distance list again, or edits to it would no
            // longer raise Modified.
            SubscribeToEvents();
        }

        /// <summary>
        /// Initializes a new instance with a specified width.
        /// </summary>
        /// <param name="width">Length of the bay.</param>
        public EndWallBay(double width)
            : this(null, width)
        {
        }

        /// <summary>
        /// Initializes a new instance with specified width using a specified template.
        /// </summary>
        /// <param name="template">Template from which to copy information.</param>
        /// <param name="width">Width of the bay.</param>
        /// <remarks>
        /// If <paramref name="template"/> is <see langword="null"/>, the method behaves like <see cref="EndWallBay(double)"/>.
        /// </remarks>
        public EndWallBay(EndWallBay template, double width)
            : base(template)
        {
            // The width field is set directly here, so the Width setter's read-only check, wide
            // opening update and change events do not run during construction.
            this.width = width;

            // A null template is allowed, and the bay then starts with an empty column distance
            // list.
            if (template != null)
            {
                // The template's column distances are copied value by value into this bay's own
                // list, so later edits to either list do not affect the other.
                columnDistances.AddRange(template.columnDistances);
            }
            SubscribeToEvents();
        }

        #endregion

        #region Public events

        /// <summary>
        /// Occurs when the wide opening has been set.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler WideOpeningSet;

        #endregion

        #region IEndWallBay implementation

        #region Width property

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        public override double Width
        {
            get { return width; }
            set
            {
                AssertWritable();
                // Setting the same width again returns early, so no Modified, WidthChanged or
                // PropertyChanged event is raised.
                if (width == value)
                {
                    return;
                }

                width = value;

                // The wide opening is only updated while the building is active. Weight and wedge
                // size therefore do not follow width changes made while the building is inactive.
                if ((WideOpening != null) && (Wall.Building.Active))
                {
                    WideOpening.UpdateWeightAndWedgeSize();
                }

                // Modified is raised before the width and property change notifications, so
                // listeners to those later events see a bay already marked as modified.
                OnModified();
                OnWidthChanged();
                OnPropertyChanged(new PropertyChangedEventArgs("Width"));
            }
        }
        #endregion

        #region EffectiveWidth property

        /// <summary>
        /// Gets the effective width of this <see cref="EndWallBay"/>.
        /// </summary>
        [PropertyQuantity(Quantity.Length)]
        [Browsable(false)]
        public override double EffectiveWidth
        {
            get
            {
                // The effective width comes from the end wall and can differ from Width. The cast
                // assumes that the owning wall is always an EndWall.
                return ((EndWall)Wall).GetBayWidth(this);
            }
        }
        #endregion

        
        #region WideOpening property

        /// <summary>
        /// Gets or sets the wide opening associated with this bay.
        /// </summary>
        public WideOpening WideOpening
        {
            get { return wideOpening; }
            set
            {
                AssertWritable();
                // Setting the same instance again does nothing, which avoids detaching the opening
                // and attaching it again.
                if (ReferenceEquals(wideOpening, value))
                {
                    return;
                }

                if (wideOpening != null)
                {
                    // The old opening is unhooked and released before the new one is stored, so it
                    // no longer points back to this bay or raises Modified here.
                    wideOpening.Changed -= wideOpening_Modified;
                    wideOpening.SetBay(null);
                }

                wideOpening = value;

                if (wideOpening != null)
                {
                    wideOpening.Changed += wideOpening_Modified;
                    // The bay is linked to the opening both ways. The handler is subscribed before
                    // SetBay, so changes the opening makes while being attached still reach
                    // OnModified.
                    wideOpening.SetBay(this);
                }

                OnModified();

                // This event fires for any real change, including clearing the opening to null.
                OnWideOpeningSet(null);
            }
        }
        #endregion
        #region ColumnDistances property

        /// <summary>
        /// Gets or sets the distance between the wall (on the leeward side) and the columns in the bay.
        /// </summary>
        public ActiveList<double> ColumnDistances
        {
            get
            {
                return columnDistances;
            }
            set
            {
                AssertWritable();
                // The previous list is unhooked from the change handlers and the new list is
                // hooked, so later edits made through the new list raise Modified.
                if (columnDistances != null)
                {
                    columnDistances.Added -= columnDistances_Added;
                    columnDistances.Removed -= columnDistances_Removed;
                    columnDistances.Set -= columnDistances_Set;
                }
                columnDistances = value;
                if (columnDistances != null)
                {
                    SubscribeToEvents();
                }
                OnModified();
            }
        }
        #endregion

        #region IsFramedOpeningTooHigh method

        /// <summary>
        /// Determines whether the height of a framed opening puts it to high for the roof, in this <see
        /// cref="Bay"/>.
        /// </summary>
        /// <param name="left">
        /// The x coordinate of the left hand side of the opening, expressed relatively to the left hand
        /// corner of the bay.
        /// </param>
        /// <param name="width">The width of the opening.</param>
        /// <param name="height">The height of the opening.</param>
        /// <returns>
        /// <see langword="true"/> if the opening is too high for the roof; <see langword="false"/> otherwise.
        /// </returns>
        public override bool IsFramedOpeningTooHigh(double left, double width, double height)
        {
            Building building = Wall.Building;
            // Opening edges are turned from bay-relative positions into wall positions by adding
            // the bay's offset along the wall.
            double bayLeft = Wall.GetBayLeft(this) + left;
            double bayRight = bayLeft + width;

            double halfBuildingWidth = 0.5 * building.Width;
            // Building x is centred on the building's middle. On the left wall, wall position p
            // becomes p - W/2. On the other wall the axis is mirrored to W/2 - p. For example,
            // with W = 30 and p = 5, the left wall gives -10 and the other wall gives 10.
            if (Wall.Side == Side.Left)
            {
                bayLeft -= halfBuildingWidth;
                bayRight -= halfBuildingWidth;
            }
            else
            {
                bayLeft = halfBuildingWidth - bayLeft;
                bayRight = halfBuildingWidth - bayRight;
            }

            double roofIntersectionHeightLeft = building.GetRoofIntersectionHeight(bayLeft);
            double roofIntersectionHeightRight = building.GetRoofIntersectionHeight(bayRight);

            // The opening must fit under the lower of the two roof heights at its edges. A roof
            // peak between the edges is not taken into account here.
            double lowestIntersectionHeight = System.Math.Min(roofIntersectionHeightLeft, roofIntersectionHeightRight);
            // A tolerance of 1e-05 stops rounding noise from flagging an opening that is exactly
            // at the limit.
            return height > lowestIntersectionHeight + 1e-05;
        }
        #endregion

        #region GetFramedOpeningMaxHeight method

        /// <summary>
        /// Gets the maximum height of the framed opening.
        /// </summary>
        /// <param name="opening">The framed opening.</param>
        /// <returns>
        /// The maximum height of the opening
        /// </returns>
        /// <remarks>
        /// The height of the eave strut (above the bay) is subtracted.
        /// </remarks>
        public override double GetFramedOpeningMaxHeight(FramedOpening opening)
        {
            // The head room is 2 × 0.3048 = 0.6096, which is two feet expressed in metres.
            const double headRoom = 2 * 0.3048;

            double left = opening.Offset;
            double right = left + opening.Width;

            // Offset is taken as the left edge of the opening relative to the bay.
            return GetOpeningMaxHeight(left, right, headRoom);
        }
        #endregion

        #region GetOpeningMaxHeight method

        /// <summary>
        /// Gets the maximum height of the opening that can be placed in this <see cref="EndWallBay"/>.
        /// </summary>
        /// <param name="openingLeft">The left most point of the opening.</param>
        /// <param name="openingRight">The right most point of the opening.</param>
        /// <param name="headRoom">The head room.</param>
        /// <returns>
        /// The maximum height of the opening.
        /// </returns>
        /// <remarks>
        /// The head room is subtracted from the height.
        /// </remarks>
        public override double GetOpeningMaxHeight(double openingLeft, double openingRight, double headRoom)
        {
            Polyline2D roofContour = Wall.Building.GetRoofContour();

            double xLeft, xRight;
            double halfBuildingWidth = 0.5 * Wall.Building.Width;
            double thisBayLeft = Wall.GetBayLeft(this);
            // On a mirrored wall the opening's right edge becomes the smaller building x, so the
            // edges are swapped to keep xLeft ≤ xRight. For example, with W = 30, bay left 4, and
            // opening from 1 to 3, the result is xLeft = 8 and xRight = 10.
            if (Wall.Side == Side.Left)
            {
                xLeft = thisBayLeft + openingLeft - halfBuildingWidth;
                xRight = thisBayLeft + openingRight - halfBuildingWidth;
            }
            else
            {
                xLeft = halfBuildingWidth - (thisBayLeft + openingRight);
                xRight = halfBuildingWidth - (thisBayLeft + openingLeft);
            }

            // Because the whole roof span above the opening is examined, a valley between the
            // edges is also taken into account.
            Polyline2D points = Building.GetRoofPoints(xLeft, xRight, roofContour);
            double minHeight = Building.GetRoofLowestHeight(points);
            // The result can be negative when the roof above the opening is lower than the head
            // room.
            return minHeight - headRoom;
        }
        #endregion

        #region GetLowestHeight method

        /// <summary>
        /// Gets the lowest height for the bay.
        /// </summary>
        /// <returns>
        /// The lowest height of the bay.
        /// </returns>
        public override double GetLowestHeight()
        {
            // This uses the roof over the whole effective width of the bay, measured in building
            // coordinates.
            Polyline2D roofContour = GetBayRoofContourInBuildingCs();
            double minHeight = Building.GetRoofLowestHeight(roofContour);
            return minHeight;
        }
        #endregion

        #region GetHighestHeight method

        /// <summary>
        /// Gets the highest height for the bay.
        /// </summary>
        /// <returns>
        /// The highest top point for the bay.
        /// </returns>
        public override double GetHighestHeight()
        {
            Polyline2D roofContour = GetBayRoofContourInBuildingCs();
            double maxHeight = Building.GetRoofPeakHeight(roofContour);

            return maxHeight;
        }
        #endregion

        #region GetContour method

        /// <summary>
        /// Gets the contour of this bay.
        /// </summary>
        /// <param name="includeElevation"><see langword="true" /> to include elevation; otherwise <see
        /// langword="false" />.</param>
        /// <param name="isInsetBay">Indicates whether this bay is used an inset bay.]</param>
        /// <param name="overrideElevation">Indicates the elevation for this bay. Only used if isInsetBay is <see
        /// langword="true" />.</param>
        /// <returns>
        /// The contour.
        /// </returns>
        public override Polygon2D GetContour(bool includeElevation, bool isInsetBay, double overrideElevation)
        {
            Polygon2D bayProfile = new Polygon2D();

            double h = 0;

            // Without elevation the contour starts at 0. With elevation it starts at the wainscot
            // height, or at a higher requested elevation. An inset bay uses the override as given,
            // even if that is lower than the wainscot height.
            if (includeElevation)
            {
                if (isInsetBay)
                    h = overrideElevation;
                else
                    h = System.Math.Max(Wall.Building.WainscotHeight, overrideElevation);
            }

            // A parapet bay's outline is the union of the area under the roof and a rectangle up
            // to the parapet height. Only the rectangle reaches out past the corner by the side
            // walls' eave extension.
            if (IsParapet && !isInsetBay)
            {
                Polyline2D roofContourWdCs = GetBayRoofContour();
                Polygon2D leftToBottom = new Polygon2D();
                leftToBottom.AddRange(roofContourWdCs);
                leftToBottom.Add(new Point2D(0, h));
                leftToBottom.Add(new Point2D(EffectiveWidth, h));

                var left = 0.0;
                EndWall wall = (EndWall)Wall;
                // Only the first and last bays of the end wall are corner bays, so only they are
                // widened by the eave extension of the neighbouring side wall.
                if (wall.EndWallBays[0] == this)
                {
                    // The cast assumes that the walls to the left and right of an end wall are
                    // always SideWalls.
                    left -= ((SideWall)Wall.RelativeLeftWall).GetMaxEaveExtension();
                }
                var right = EffectiveWidth;
                if (wall.EndWallBays[wall.EndWallBays.Count - 1] == this)
                {
                    right += ((SideWall)Wall.RelativeRightWall).GetMaxEaveExtension();
                }

                Polygon2D rightToTop = new Polygon2D(new[]
                    {
                        new Point2D(left, ParapetHeight),
                        new Point2D(left,h),
                        new Point2D(right,h),
                        new Point2D(right, ParapetHeight)
                    });


                var panel = Polygon2D.GetUnion(new[] { leftToBottom }, new[] { rightToTop });
                // The union is expected to give one polygon. Only the first one is used, and the
                // union must not be empty, or indexing it throws.
                bayProfile = panel[0];
            }
            else
            {
                Polyline2D roofContourWdCs = GetBayRoofContour();
                bayProfile.AddRange(roofContourWdCs);
                // The roof contour goes from right to left in bay coordinates. Adding bottom-left
                // and then bottom-right closes the outline in order.
                bayProfile.Add(new Point2D(0, h));
                bayProfile.Add(new Point2D(EffectiveWidth, h));
            }

            return bayProfile;
        }
        #endregion

        #region GetParapetBackPanelContour
        /// <summary>
        /// Gets the parapet back panel contour.
        /// </summary>
        /// <returns>Polygon2D</returns>
        public override Polygon2D GetParapetBackPanelContour()
        {
            Polygon2D backPanelContour;
            if (IsParapet)
            {
                var parapetRectangle = new Polygon2D();
                // The rectangle is built from Width, not EffectiveWidth, so the back panel ignores
                // any difference between the two.
                parapetRectangle.Add(new Point2D(Width, 0));
                parapetRectangle.Add(new Point2D(Width, ParapetHeight));
                parapetRectangle.Add(new Point2D(0, ParapetHeight));
                parapetRectangle.Add(new Point2D(0, 0));

                var belowRoof = new Polygon2D();
                Polyline2D roofContour = GetBayRoofContour();
                for (int i = 0; i < roofContour.Count; i++)
                {
                    belowRoof.Add(roofContour[i]);
                }

                belowRoof.Add(new Point2D(0, 0));
                belowRoof.Add(new Point2D(Width, 0));



                // The back panel is the part of the parapet rectangle above the roof line. If the
                // roof reaches the parapet height everywhere, nothing is left and an empty polygon
                // is returned.
                var partsAboveRoof = Polygon2D.GetDifference(new[] { parapetRectangle }, new[] { belowRoof });
                if (partsAboveRoof.Count == 0)
                {
                    backPanelContour = new Polygon2D();
                }
                else
                {
                    backPanelContour = partsAboveRoof[0];
                }
            }
            else
            {
                backPanelContour = new Polygon2D();
            }
            return backPanelContour;
        }
        #endregion

        #endregion

        #region Public methods

        #region GetMinWidth method

        /// <summary>
        /// Gets the minimum width of the end wall bay.
        /// </summary>
        /// <returns>
        /// The minimum width.
        /// </returns>
        public override double GetMinWidth()
        {
            // Widths are in metres: 0.3048 is one foot, 6.096 is 20 feet and 24.384 below is 80
            // feet. A wide opening makes both limits tighter.
            const double minWidth = 0.3048;
            const double wideOpeningMinWidth = 6.096;

            if (wideOpening != null)
            {
                return wideOpeningMinWidth;
            }
            return minWidth;
        }
        #endregion

        #region GetMaxWidth method

        /// <summary>
        /// Gets the maximum width of the end wall bay.
        /// </summary>
        /// <returns>
        /// The maximum width.
        /// </returns>
        public override double GetMaxWidth()
        {
            const double wideOpeningMaxWidth = 24.384;

            double maxWidth;

            if (wideOpening == null)
            {
                // Without a wide opening there is in practice no upper limit.
                maxWidth = double.MaxValue;
            }
            else
            {
                maxWidth = wideOpeningMaxWidth;
            }

            return maxWidth;
        }
        #endregion

        #region IsLeftCornerBay property

        /// <summary>
        /// Determines whether the end wall bay is a corner bay.
        /// </summary>
        /// <returns><see langword="true" />, if the end wall bay is a corner bay. Otherwise <see langword="false" />.</returns>
        public override bool IsLeftCornerBay()
        {
            return IsLeftMostBay();
        }
        #endregion

        #region IsRightCornerBay property

        /// <summary>
        /// Determines whether the end wall bay is a corner bay.
        /// </summary>
        /// <returns><see langword="true" />, if the end wall bay is a corner bay. Otherwise <see langword="false" />.</returns>
        public override bool IsRightCornerBay()
        {
            return IsRightMostBay();
        }
        #endregion

        #region GetLeftMostOpeningLeft method

        /// <summary>
        /// Gets the x coordinate of the left side of the left most opening relative to the left of the bay.
        /// </summary>
        /// <param name="ignoreWideOpenings"><c>true</c> to ignore wide openings.</param>
        /// <returns>
        /// The x coordinate of the left most opening.
        /// </returns>
        public override double? GetLeftMostOpeningLeft(bool ignoreWideOpenings)
        {
            double? left;

            if (wideOpening != null)
            {
                // A wide opening fills the whole bay, so its left edge is 0 and its right edge is
                // the effective width. When wide openings are ignored, such a bay reports no
                // openings, even if the base class holds some.
                if (ignoreWideOpenings)
                {
                    left = null;
                }
                else
                {
                    left = 0;
                }
            }
            else
            {
                left = base.GetLeftMostOpeningLeft(ignoreWideOpenings);
            }

            return left;
        }
        #endregion

        #region GetRightMostOpeningRight method

        /// <summary>
        /// Gets the x coordinate of the right side of the right most opening relative to the left of the bay.
        /// </summary>
        /// <param name="ignoreWideOpenings"><c>true</c> to ignore wide openings.</param>
        /// <returns>
        /// The x coordinate of the right most opening.If there are no openings <see langword="null" /> is returned.
        /// If the bay has a wide opening, the effective width of the bay is returned.
        /// </returns>
        public override double? GetRightMostOpeningRight(bool ignoreWideOpenings)
        {
            double? right;

            if (wideOpening != null)
            {
                if (ignoreWideOpenings)
                {
                    right = null;
                }
                else
                {
                    right = EffectiveWidth;
                }
            }
            else
            {
                right = base.GetRightMostOpeningRight(ignoreWideOpenings);
            }

            return right;
        }
        #endregion

        #region GetConstrainingPoints method

        /// <summary>
        /// Gets a collection of points with which this bay can add constraints to the relative heights of adjacent objects.
        /// </summary>
        /// <returns></returns>
        public override List<ConstrainingPoint> GetConstrainingPoints()
        {
            var result = base.GetConstrainingPoints();

            if (wideOpening != null)
            {
                double height = wideOpening.TotalHeight;
                // The top corners of the wide opening are given to neighbouring objects as limits
                // on their relative heights.
                result.Add(new ConstrainingPoint(new Point2D(0, height), wideOpening));
                result.Add(new ConstrainingPoint(new Point2D(EffectiveWidth, height), wideOpening));
            }

            return result;
        }
        #endregion

        #region HasOpenings method

        /// <summary>
        /// Determines whether this end wall bay has (non-mandatory) openings.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if this end wall bay has openings; otherwise <see langword="false" />.
        /// </returns>
        public override bool HasOpenings()
        {
            bool result = base.HasOpenings() || wideOpening != null;

            return result;
        }
        #endregion

        #region  AreValuesEqual method

        /// <summary>
        /// Compares two <see cref="EndWallBay"/> objects on their values (not reference equality).
        /// </summary>
        /// <param name="a">The first object to compares.</param>
        /// <param name="b">The second object to compares.</param>
        /// <returns>
        /// <see langword="true" /> if both objects have equal values; otherwise <see langword="false" />.
        /// </returns>
        public static bool AreValuesEqual(EndWallBay a, EndWallBay b)
        {
            bool result = (Bay.AreValuesEqual(a, b) &&
                           Comparer.AreApproxEqual(a.Width, b.Width) &&
                           ALTENOR.Data.WideOpening.AreValuesEqual(a.WideOpening, b.WideOpening) &&
                           a.columnDistances.Count == b.columnDistances.Count);
            for (int i = 0; result && i < a.columnDistances.Count; i++)
            {
                result = Comparer.AreApproxEqual(a.columnDistances[i], b.columnDistances[i]);
            }

            return result;
        }
        #endregion

        #region RemoveOpenings method

        /// <summary>
        /// Removes all non-mandtory openings.
        /// </summary>
        public override void RemoveOpenings()
        {
            base.RemoveOpenings();
            if (wideOpening != null)
            {
                // The opening is cleared through the property, so it is detached, Modified and
                // WideOpeningSet are raised, and the read-only check applies.
                WideOpening = null;
            }
        }
        #endregion

        #endregion

        #region Protected methods

        #region OnWideOpeningSet method

        /// <summary>
        /// Called when the wide opening has been set.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnWideOpeningSet(EventArgs e)
        {
            if (WideOpeningSet != null)
            {
                // The event is raised with null arguments, not with e. Handlers must accept null.
                WideOpeningSet(this, null);
            }
        }
        #endregion

        #region GetRoofContour method

        /// <summary>
        /// Gets the roof contour.
        /// </summary>
        /// <returns></returns>
        private Polyline2D GetRoofContour()
        {
            Polyline2D result = Wall.Building.GetRoofContour();

            Matrix3D t;

            double bayLeft = Wall.GetBayLeft(this);
            double halfBuildingWidth = 0.5 * Wall.Building.Width;

            if (Wall.Side == Side.Left)
            {
                // This is the same building-to-bay shift as GetBuildingToBayTransform, mirrored on
                // the non-left wall so that bay x grows along the wall.
                t = Transformation3D.Translation(halfBuildingWidth - bayLeft, 0);
            }
            else
            {
                t = Transformation3D.Translation(halfBuildingWidth - bayLeft, 0) * Transformation3D.Scaling(-1, 1);
            }

            // Each point is overwritten in the list returned by the building. This is only correct
            // if that list is not shared with the building.
            for (var i = result.Count - 1; i >= 0; --i)
            {
                result[i] = t.Transform(result[i]);
            }

            return result;
        }
        #endregion

        #endregion

        #region Private methods

        #region GetBayRoofContourInBuildingCs method

        /// <summary>
        /// Gets the part of the roof contour above this bay, in the building coordinate system.
        /// </summary>
        /// <returns>The roof contour above this bay.</returns>
        private Polyline2D GetBayRoofContourInBuildingCs()
        {
            Polyline2D roofContour = Wall.Building.GetRoofContour();
            double bayLeft = Wall.GetBayLeft(this);
            double bayRight = bayLeft + EffectiveWidth;

            double xLeft, xRight;
            double halfBuildingWidth = 0.5 * Wall.Building.Width;
            if (Wall.Side == Side.Left)
            {
                // The roof is cut at the full effective width of the bay. The mirrored wall swaps
                // the edges so that xLeft ≤ xRight.
                xLeft = bayLeft - halfBuildingWidth;
                xRight = bayRight - halfBuildingWidth;
            }
            else
            {
                xLeft = halfBuildingWidth - bayRight;
                xRight = halfBuildingWidth - bayLeft;
            }

            Polyline2D points = Building.GetRoofPoints(xLeft, xRight, roofContour);
            return points;
        }
        #endregion

        #region GetBayRoofContour method

        /// <summary>
        /// Gets the part of the roof contour above this bay, in the bay coordinate system.
        /// </summary>
        /// <returns>The roof contour above this bay.</returns>
        private Polyline2D GetBayRoofContour()
        {
            Polyline2D roofContour = GetBayRoofContourInBuildingCs();
            Matrix3D transform = GetBuildingToBayTransform();

            for (int i = 0; i < roofContour.Count; i++)
            {
                roofContour[i] = transform.Transform(roofContour[i]);
            }

            // After the shift, the left wall's roof points run in the opposite order to the
            // mirrored wall's. Reversing them makes both give the same point order to GetContour.
            if (Wall.Side == Side.Left)
            {
                roofContour = roofContour.GetReverse();
            }

            return roofContour;
        }
        #endregion

        #region GetBuildingToBayTransform method

        /// <summary>
        /// Gets the transformation from the building coordinate system to the bay coordinate system.
        /// </summary>
        /// <returns>The transformation.</returns>
        private Matrix3D GetBuildingToBayTransform()
        {
            Matrix3D transform;

            if (Wall.Side == Side.Left)
            {
                // The translation is done after the mirror, so bay x equals W/2 - bayLeft - x. For
                // example, W = 30, bay left 4 and x = -5 gives 16.
                transform = Transformation3D.Translation(0.5 * Wall.Building.Width - Wall.GetBayLeft(this), 0);
            }
            else
            {
                transform = Transformation3D.Translation(0.5 * Wall.Building.Width - Wall.GetBayLeft(this), 0) * Transformation3D.Scaling(-1, 1);
            }

            return transform;
        }
        #endregion

        #region SubscribeToEvents method

        /// <summary>
        /// Subscribes to events of owned objects.
        /// </summary>
        private void SubscribeToEvents()
        {
            columnDistances.Added += columnDistances_Added;
            columnDistances.Removed += columnDistances_Removed;
            columnDistances.Set += columnDistances_Set;
        }

        #endregion
        #region wideOpening_Modified method

        /// <summary>
        /// Wide opening changed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void wideOpening_Modified(object sender, EventArgs e)
        {
            OnModified();
        }
        #endregion
        #region columnDistances_Added method

        /// <summary>
        /// Column distances the added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        private void columnDistances_Added(object sender, int index, double item)
        {
            OnModified();
        }
        #endregion

        #region columnDistances_Removed method

        /// <summary>
        /// Column distances removed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        private void columnDistances_Removed(object sender, int index, double item)
        {
            OnModified();
        }
        #endregion

        #region columnDistances_Set method

        /// <summary>
        /// Column distances set.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="index">The index.</param>
        /// <param name="oldItem">The old item.</param>
        /// <param name="newItem">The new item.</param>
        private void columnDistances_Set(object sender, int index, double oldItem, double newItem)
        {
            OnModified();
        }
        #endregion

        #endregion

        #region Private fields

        private double width;

        private WideOpening wideOpening;

        private ActiveList<double> columnDistances = new ActiveList<double>();

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// Called when this instance has been deserialized.
        /// </summary>
        /// <param name="sender">The source of the deserialization event.</param>
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            SubscribeToEvents();
        }
        #endregion

        #region ICloneable Members

        #region GraphClone method

        /// <summary>
        /// Clones the object taking reference relationships into account.
        /// </summary>
        /// <param name="context">The graph clone context keeping track of clones.</param>
        /// <returns>The clone of this object.</returns>
        /// <remarks>
        /// Instead of just calling Clone, to keep object references intact, call GraphClone and pass in a
        /// GraphCloneContext instance. Please note that each GraphClone call should use a new
        /// GraphCloneContext instance; cloning multiple objects and taking reference relationships between
        /// them into account needs multiple calls to GraphClone but with the same GraphCloneContext instance.
        /// </remarks>
        public override IGraphCloneable GraphClone(GraphCloneContext context)
        {
            // The context is checked first, so an object reached twice through references is
            // cloned once. The clone is registered before CopyFrom, so cycles back to this bay
            // resolve to the clone that is still being built.
            EndWallBay result = (EndWallBay)context.GetClone(this);

            if (result == null)
            {
                result = new EndWallBay();
                context.RegisterClone(this, result);
                result.CopyFrom(this, context);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Copies from another instance.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="context">The context.</param>
        public virtual void CopyFrom(EndWallBay from, GraphCloneContext context)
        {
            // Width is set before the base copy. The wide opening is set through the property,
            // which requires the new bay to be writable.
            width = from.Width;

            if (from.wideOpening != null)
            {
                // The opening is copied with Clone, not GraphClone, so references it holds are not
                // tracked in the context.
                WideOpening = (WideOpening)from.wideOpening.Clone();
            }

            // The distances are appended to the existing list. Calling CopyFrom on a bay that
            // already has distances keeps the old ones and adds the new ones after them.
            columnDistances.AddRange(from.columnDistances);
            base.CopyFrom(from, context);
        }

        /// <summary>
        /// Sets the read only flag for this item.
        /// </summary>
        /// <param name="isReadOnly">if set to <see langword="true" />, this item should become readonly, if <see langword="false" /> it should become writable.</param>
        /// <param name="applyToChildren"><see langword="true" /> if items owned by this item should also be readonly.</param>
        /// <returns>The value of isReadOnly before this method was called.</returns>
        /// <remarks>If this item is readonly, SetIsReadOnly(false, ...) has no effect.</remarks>
        public override bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
        {
            bool result = base.SetIsReadOnly(isReadOnly, applyToChildren);
            if (applyToChildren)
            {
                if (wideOpening != null)
                {
                    // Only the wide opening is passed on to. The column distance list is not made
                    // read-only.
                    wideOpening.SetIsReadOnly(isReadOnly, applyToChildren);
                }
            }
            return result;
        }
        #endregion

        #region IRevisionable Members

        /// <summary>
        /// Creates a new revision.
        /// </summary>
        /// <returns>A clone of the current item.</returns>
        public override IRevisionable CreateNewRevision()
        {
            EndWallBay result = new EndWallBay();
            // A new context is used, so the revision shares no clone mapping with other copies. It
            // is then made writable, together with its children.
            result.CopyFrom(this, new GraphCloneContext());
            result.SetIsReadOnly(false, true);
            return result;
        }
        #endregion

    }
}
