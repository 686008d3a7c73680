using System;
using WW.Math;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using WW.Math.Geometry;
using WW.Cad.Model;
using System.ComponentModel;
using ALTENOR.ComponentModel;
using WW.Collections.Generic;
using ALTENOR.Validation;
using System.Globalization;

namespace ALTENOR.Data
{
	/// <summary>
	/// A wall of a building. It fits in between three faces of a building and its
	/// corresponding <see cref="WallBay"/>s together form the outline of the wall.<br/>
	/// On the plan area of the building it fits in between the three corresponding lines
	/// at the sides of the building.<br/>
	/// In an elevation view it is defined in between the contour of the side's wall bays
	/// and the contour of the side's eave lines.
	/// </summary>
	[Serializable]
	public abstract class Wall : IDescriptionProvider, IDeserializationCallback, IIdentifiable, IGraphCloneable, IRevisionable
	{
		/// <summary>
		/// The roof height at the left corner of the wall.
		/// </summary>
		[Browsable(false)]
		public abstract double RoofLeft { get; }

		/// <summary>
		/// The roof height at the right corner of the wall.
		/// </summary>
		[Browsable(false)]
		public abstract double RoofRight { get; }

		/// <summary>
		/// The length of the wall. This corresponds to the width of the
		/// building if the wall is a front or back wall.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public abstract double Width { get; }

		/// <summary>
		/// Collection of the wall bays for the bays along this wall.
		/// </summary>
		[XmlIgnore]
		public abstract IList<Bay> Bays { get; }

		/// <summary>
		/// The left offset in the X-direction of the wall when viewed from the
		/// <see cref="Building.FrontWall"/> towards the <see cref="Building.BackWall"/>, the
		/// left is to the left and the right is to the right.
		/// (The left of the <see cref="Building.BackWall"/> is towards the
		/// <see cref="Building.LeftWall"/>.)
		/// The output is between the heights of the front eave
		/// line and the maximum height of the roof at the wall. (For example, consider
		/// both pitched, the gable corner in between.)
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		[Browsable(false)]
		public abstract double Left { get; }

		/// <summary>
		/// The right offset in the X-direction of the wall.
		/// </summary>
		/// <see cref="Left"/>
		[PropertyQuantity(Quantity.Length)]
		[Browsable(false)]
		public abstract double Right { get; }

		/// <summary>
		/// This wall's first <see cref="WallBay"/> that is not an inset.
		/// </summary>
		public abstract Bay FirstNonInsetBay { get; }

		/// <summary>
		/// This wall's last <see cref="WallBay"/> that is not an inset.
		/// </summary>
		public abstract Bay LastNonInsetBay { get; }

		/// <summary>
		/// Index of this wall's first <see cref="WallBay"/> that is not an inset.
		/// </summary>
		public abstract int FirstNonInsetBayIndex { get; }

		/// <summary>
		/// Index of this wall's last <see cref="WallBay"/> that is not an inset.
		/// </summary>
		public abstract int LastNonInsetBayIndex { get; }

		/// <summary>
		/// The number of wall bays in this wall (including insets).
		/// </summary>
		public abstract int BayCount { get; }

		/// <summary>
		/// Get the wall bay corresponding to a given wall offset.
		/// </summary>
		/// <param name="offset">The offset for which to get the wall bay.</param>
		/// <param name="bayOffset">The wall bay's offset corresponding with the
		/// <paramref name="offset"/>.</param>
		/// <returns>The <see cref="WallBay"/>, or <see langword="null"/> when none is found
		/// (<paramref name="offset"/> beyond the wall's width).</returns>
		public abstract Bay GetBayAtOffset(double offset, out double bayOffset);

		/// <summary>
		/// Calculates the area of the wall.
		/// </summary>
		public abstract double GetArea();

		/// <summary>
		/// Gets a collection of the contours of the unsheeted holes inside this wall.
		/// </summary>
		public abstract List<Polygon2D> GetUnsheetedWallContours();

		/// <summary>
		/// Get minimum width of the bays in this wall.
		/// </summary>
		public abstract double GetBayMinWidth();

		/// <summary>
		/// Determines whether this <see cref="Wall"/> has elevated <see cref="WallBay"/>s.
		/// </summary>
		public abstract bool HasElevatedBays();

		/// <summary>
		/// Gets the roof intersection, which is the cross section of the roof with this
		/// wall. The roof extensions material are included.
		/// </summary>
		public abstract Polyline2D GetRoofIntersection();

		/// <summary>
		/// Gets the roof intersection, which is the cross section of the roof with this
		/// wall.
		/// </summary>
		/// <param name="applyExtensions">Whether to apply any roof extensions material.</param>
		public abstract Polyline2D GetRoofIntersection(bool applyExtensions);

		/// <summary>
		/// Gets the roof intersection, which is the cross section of the roof with this
		/// wall.
		/// </summary>
		/// <param name="applyExtensions">Whether to apply any roof extensions material.</param>
		public abstract void GetRoofIntersection(IList<Point2D> roofIntersection,
			bool applyExtensions);

		/// <summary>
		/// Gets the contour of the wall.
		/// </summary>
		/// <remarks>
		/// This method does not process parapets. If that is needed then
		/// call <see cref="Wall.GetWallContourUpToRoof"/>.
		/// </remarks>
		public abstract Polygon2D GetWallContour();

		/// <summary>
		/// Gets the contour of the wall up to the roof intersection.
		/// </summary>
		public abstract Polygon2D GetWallContourUpToRoof();

		/// <summary>
		/// Gets the left side of the bay at a specific bay index in this wall.
		/// </summary>
		/// <param name="bayIndex">Index of the bay for which to get the left
		/// offset. The indexes start with the left most bay (index 0).</param>
		public abstract double GetBayLeft(int bayIndex);

		/// <summary>
		/// Gets the right side of the bay at a specific bay index in this wall.
		/// </summary>
		public abstract double GetBayRight(int bayIndex);

		/// <summary>
		/// Gets the length of panels along this wall if they're to be placed
		/// with a specified width and roundup. There can be an extra length
		/// (typically because of storage limitations).
		/// </summary>
		/// <param name="panelWidth">Width of the panels.</param>
		/// <param name="panelExtraLength">Extra length of all (cut) panels included
		/// in the returned length.</param>
		public abstract double GetPanelLength(double panelWidth, double panelExtraLength);

		/// <summary>
		/// Determines whether this <see cref="Wall"/> has any <see cref="WallBay"/> that has no
		/// conflicting openings (wall elevation supporting openings).
		/// </summary>
		public abstract bool HasBayWithNoOpenings();

		/// <summary>
		/// Determines whether the specified <see cref="WallBay"/> is a sheeted corner bay.
		/// </summary>
		public abstract bool IsSheetedCornerBay(Bay bay);

		/// <summary>
		/// maximum allowable height of parapet.
		/// </summary>
		public abstract double GetParapetMaxAllowableHeight();
		
		/// <summary>
		/// Gets the valid girt location types, normal, recessed or protuding.
		/// </summary>
		public abstract GirtLocationType[] GetValidGirtLocationTypes();

		/// <summary>
		/// Duplicates the object graph.
		/// </summary>
		public abstract IGraphCloneable GraphClone(GraphCloneContext context);

		/// <summary>
		/// Create a new revision.
		/// </summary>
		public abstract IRevisionable CreateNewRevision();

		/// <summary>
		/// Gets a value indicating whether this wall uses the default girt.
		/// </summary>
		public abstract bool UsesDefaultGirt { get; }

		#region Fields

		private const double Tolerance = 1e-05;

		private const double MinOpeningGutterWidth = 0.45720000000000005; // 18 in

		private const double MaxFramedOpeningWidth = 7.62; // 25 ft

		private const double MinStackedOpeningGap = 0.3048; // 1 ft

		private const double MinStackColumnDistance = 0.3048; // 1 ft

		private const double MinFramedOpeningWidth = 0.3048; // 1 ft

		private Guid id;

		private Building building;

		private Side side;

		private bool isParapet;

		private double parapetColumnBottomDrop = 2*12*0.0254; // 2 ft

		private bool roofTrimEnabled = true;

		private GirtLocationType girtLocationType;

		private bool isOpen = false;

		private bool removeSheeting = false;

		private bool removeTrim = false;

		private int? parapetStartBayIndex = null;

		private int? parapetEndBayIndex = null;

		private ActiveList<double> girtLocations = new ActiveList<double>();

		/// <summary>
		/// A wrapper around readonly to make GetSideWalls and AreSimilar methods
		/// easier.  Disable the control by setting the locking variable instead
		/// having to test the readonly.  
		/// </summary>
		private bool isReadOnly;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor to be called by graph clone operation.
		/// </summary>
		/// <param name="building">The building this wall is for.</param>
		/// <param name="side">The side of the building this wall is for.</param>
		public Wall(Building building, Side side)
		{
			Register(building, side);
			SubscribeToEvents();
		}

		/// <summary>
		/// Constructor used by serialization
		/// </summary>
		protected Wall()
		{
			SubscribeToEvents();
		}
				
		#endregion

		#region Public Properties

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
		/// The building this wall belongs to.
		/// </summary>
		public Building Building { get { return building; } }

		/// <summary>
		/// The side of the building this wall belongs to.
		/// </summary>
		/// <seealso cref="Building.FrontWall"/>
		/// <seealso cref="Building.BackWall"/>
		/// <seealso cref="Building.LeftWall"/>
		/// <seealso cref="Building.RightWall"/>
		public Side Side
		{
			get { return side; }
			set { side = value; }
		}

		/// <summary>
		/// The wall that is to the left of this wall, when the building is seen from the
		/// front without rotation.
		/// </summary>
		[Browsable(false)]
		public Wall RelativeLeftWall
		{
			get
			{
				switch (side)
				{
					case Side.Left:
						return building.BackWall;
					case Side.Right:
						return building.FrontWall;
					case Side.Front:
						return building.LeftWall;
					case Side.Back:
						return building.RightWall;
					default:
						return null;
				}
			}
		}

		/// <summary>
		/// The wall that is to the right of this wall, when the building is seen from the
		/// front without rotation.
		/// </summary>
		[Browsable(false)]
		public Wall RelativeRightWall
		{
			get
			{
				switch (side)
				{
					case Side.Left:
						return building.FrontWall;
					case Side.Right:
						return building.BackWall;
					case Side.Front:
						return building.RightWall;
					case Side.Back:
						return building.LeftWall;
					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Determines whether this wall forms a parapet.
		/// </summary>
		/// <seealso cref="WallBay.ParapetHeight"/>
		public bool IsParapet
		{
			get { return isParapet; }
			set
			{
				AssertWritable();
				isParapet = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double ParapetColumnBottomDrop
		{
			get { return parapetColumnBottomDrop; }
			set
			{
				AssertWritable();
				parapetColumnBottomDrop = value;
				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="RoofTrim"/> for
		/// this wall is enabled, so that it's used in the takeoff and drawings.
		/// </summary>
		public bool RoofTrimEnabled
		{
			get { return roofTrimEnabled; }
			set
			{
				AssertWritable();
				roofTrimEnabled = value;
				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Wall"/> is an
		/// open wall (contains no closed material at all, at the position of the wall).
		/// </summary>
		public virtual bool IsOpen
		{
			get { return isOpen; }
			set
			{
				AssertWritable();
				isOpen = value;
				// Making the wall open removes the openings from every bay. Setting it back to
				// closed does not restore them.
				if (isOpen)
				{
					// Remove openings from wall bays.
					foreach (Bay wallBay in Bays)
						wallBay.RemoveOpenings();
				}
				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether the sheeting of the wall should
		/// be removed.
		/// </summary>
		public virtual bool RemoveSheeting
		{
			get { return removeSheeting; }
			set
			{
				AssertWritable();
				removeSheeting = value;
				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether the trim of the wall should be removed.
		/// </summary>
		public virtual bool RemoveTrim
		{
			get { return removeTrim; }
			set
			{
				AssertWritable();
				removeTrim = value;
				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets the wall bay index at which to start the parapet.
		/// </summary>
		public int? ParapetStartBayIndex
		{
			get { return parapetStartBayIndex; }
			set
			{
				AssertWritable();
				parapetStartBayIndex = value;
				OnModified();
			}
		}

		/// <summary>
		/// Gets the effective parapet start bay index, taking into account the value that
		/// the actual index evaluates to.
		/// </summary>
		public virtual int EffectiveParapetStartBayIndex
		{
			get { return parapetStartBayIndex.HasValue ? parapetStartBayIndex.Value : 0; }
		}

		/// <summary>
		/// Gets or sets the wall bay index at which to end the parapet.
		/// </summary>
		public int? ParapetEndBayIndex
		{
			get { return parapetEndBayIndex; }
			set
			{
				AssertWritable();
				parapetEndBayIndex = value;
				OnModified();
			}
		}

		/// <summary>
		/// Gets the effective parapet end bay index, taking into account the value that
		/// the actual index evaluates to.
		/// </summary>
		public virtual int EffectiveParapetEndBayIndex
		{
			// When no end index is set, the parapet runs to the last bay. With no bays this gives
			// -1.
			get { return parapetEndBayIndex.HasValue ? parapetEndBayIndex.Value : Bays.Count - 1; }
		}
		
		/// <summary>
		/// Gets the girt locations.
		/// </summary>
		public ActiveList<double> GirtLocations
		{
			get { return girtLocations; }
		}

		/// <summary>
		/// Gets or sets the type of the girt location.
		/// </summary>
		public GirtLocationType GirtLocationType
		{
			get { return girtLocationType; }
			set
			{
				AssertWritable();
				girtLocationType = value;
				OnModified();
			}
		}

        /// <summary>
        /// Get a value indicating whether all framed openings in this wall fit between the wall and the ceiling of the bay.
        /// </summary>
        /// <returns>True if all framed openings fit.</returns>
        public bool DoOpeningsFit()
        {
            Polyline2D roofIntersection = GetRoofIntersection();
            return DoOpeningsFit(roofIntersection);
        }

        public virtual bool DoOpeningsFit(Polyline2D roofIntersection)
        {
            double bayOffset = 0;
            bool doOpeningsFit = true;
            foreach (Bay wallBay in Bays)
            {
                SideWallBay sideWallBay = wallBay as SideWallBay;
                // Inset side-wall bays are skipped, but their effective width is still added so
                // the offsets of the following bays stay correct.
                if (sideWallBay == null || !sideWallBay.IsInset)
                {
                    foreach (FramedOpening framedOpening in wallBay.FramedOpenings)
                    {
                        double openingLeft = bayOffset + framedOpening.Offset;
                        double openingRight = openingLeft + framedOpening.Width;
                        // The 2 ft allowance is added to the opening top before comparing with the
                        // roof line, so an opening must stay at least that far below the roof.
                        const double height = 2 * 12 * 0.0254; // NUDGE to get 2 ft top default
                        bool doesFit = DoesOpeningFit(roofIntersection, openingLeft, openingRight, framedOpening.Top + height);
                        if (!doesFit)
                        {
                            doOpeningsFit = false;
                            // The break only leaves this bay's opening loop, but doOpeningsFit
                            // stays false, so the overall result is still a failure.
                            break;
                        }
                    }
                    // An elevated bay must also leave the same 2 ft clearance between its
                    // elevation and the roof along the bay's full effective width.
                    if (wallBay.Elevation > 0)
                    {
                        bool doesFit = DoesOpeningFit(roofIntersection, bayOffset, bayOffset + wallBay.EffectiveWidth, wallBay.Elevation + 2 * 12 * 0.0254);
                        if (!doesFit)
                        {
                            doOpeningsFit = false;
                            break;
                        }
                    }
                }
                bayOffset += wallBay.EffectiveWidth;
            }
            return doOpeningsFit;
        }

		/// <summary>
		/// Gets the constraining points used for positioning this walls openings.
		/// </summary>
		public virtual List<ConstrainingPoint> GetConstrainingPoints()
		{
			List<ConstrainingPoint> constrainingPoints = new List<ConstrainingPoint>();
			double bayOffset = 0;
			foreach (Bay wallBay in Bays)
			{
				List<ConstrainingPoint> bayConstrainingPoints = wallBay.GetConstrainingPoints();
				foreach (ConstrainingPoint constrainingPoint in bayConstrainingPoints)
				{
					Point2D point = constrainingPoint.Point;
					constrainingPoints.Add(new ConstrainingPoint(
						new Point2D(point.X + bayOffset, point.Y), constrainingPoint.AssociatedObject));
				}
				bayOffset += wallBay.EffectiveWidth;
			}
			return constrainingPoints;
		}

		#endregion

		#region Method ValidateRoof

		public void ValidateRoof(ValidationTarget target, List<ValidationError> errors)
		{
			if (!DoOpeningsFit())
			{
				ValidationError error = new ValidationError(ValidationErrorCode.OpeningTooCloseToRoof, ValidationErrorLevel.Error, target);
				errors.Add(error);
			}
		}

		#endregion

		#region Method ValidateFramedOpenings

		public void ValidateFramedOpenings(ValidationTarget target, List<ValidationError> errors)
		{
			int bayIndex = 0;
			foreach (Bay bay in Bays)
			{
				ValidationTarget baysValidationTarget = new ValidationTarget(target, "Bays", ValidationTargetType.Bay, bayIndex);
				int framedOpeningIndex = 0;
				foreach (FramedOpening framedOpening in bay.FramedOpenings)
				{
					ValidationTarget framedOpeningsValidationTarget = new ValidationTarget(
						baysValidationTarget, "FramedOpenings", ValidationTargetType.FramedOpening, framedOpeningIndex);
					double minOffset, maxOffset;
					GetFramedOpeningOffsetConstraints(framedOpening, out minOffset, out maxOffset);
					// Offsets within the tolerance of the limits are accepted, so values snapped
					// exactly onto a limit do not fail because of rounding.
					if ((framedOpening.Offset < minOffset - Tolerance) ||
					    (framedOpening.Offset > maxOffset + Tolerance))
					{
						ValidationError error = new ValidationError(ValidationErrorCode.InvalidFramedOpeningOffset,
						                                            ValidationErrorLevel.Error, framedOpeningsValidationTarget);
						errors.Add(error);
					}
					double maxWidth;
					GetFramedOpeningWidthConstraints(framedOpening, out maxWidth);
					if (framedOpening.Width > maxWidth + Tolerance)
					{
						ValidationError error = new ValidationError(ValidationErrorCode.InvalidFramedOpeningWidth,
						                                            ValidationErrorLevel.Error, framedOpeningsValidationTarget);
						errors.Add(error);
					}
					framedOpeningIndex++;
				}

				for (int framedOpeningIndex1 = 0; framedOpeningIndex1 < bay.FramedOpenings.Count; framedOpeningIndex1++)
				{
					FramedOpening framedOpening1 = bay.FramedOpenings[framedOpeningIndex1];
					for (int framedOpeningIndex2 = framedOpeningIndex1 + 1; framedOpeningIndex2 < bay.FramedOpenings.Count; framedOpeningIndex2++)
					{
						FramedOpening framedOpening2 = bay.FramedOpenings[framedOpeningIndex2];
						// The tolerance on both sides lets openings that only touch, or overlap by
						// less than the tolerance, pass. The error is reported against the later
						// opening of the pair.
						bool horizontalOverlap = framedOpening1.Offset + Tolerance < framedOpening2.Offset + framedOpening2.Width &&
											 framedOpening2.Offset + Tolerance < framedOpening1.Offset + framedOpening1.Width;
						if (horizontalOverlap && !AreOpeningsVerticallyDisjoint(framedOpening1, framedOpening2))
						{
							ValidationTarget overlapTarget = new ValidationTarget(baysValidationTarget, "FramedOpenings",
								ValidationTargetType.FramedOpening, framedOpeningIndex2);
							errors.Add(new ValidationError(ValidationErrorCode.FramedOpeningsOverlap, ValidationErrorLevel.Error, overlapTarget));
						}
					}
				}

				for (int i = 0; i < bay.FramedOpenings.Count; i++)
				{
					FramedOpening framedOpening1 = bay.FramedOpenings[i];
					for (int j = i + 1; j < bay.FramedOpenings.Count; j++)
					{
						FramedOpening framedOpening2 = bay.FramedOpenings[j];
						// Side-by-side openings were handled by the overlap check above. Only
						// pairs stacked one above the other get the column-distance rule.
						if (!AreOpeningsVerticallyDisjoint(framedOpening1, framedOpening2))
							continue; // Only vertically stacked openings can conflict.
						if (!AreStackedColumnsValid(framedOpening1, framedOpening2))
						{
							ValidationTarget columnTarget = new ValidationTarget(
								baysValidationTarget, "FramedOpenings", ValidationTargetType.FramedOpening, j);
							errors.Add(new ValidationError(ValidationErrorCode.StackedOpeningColumnsTooClose,
								ValidationErrorLevel.Error, columnTarget));
						}
					}
				}

				bayIndex++;
			}
		}

		#endregion

        /// <summary>
        /// Determine whether an opening fits between the wall and the ceiling/roof.
        /// </summary>
        /// <param name="roofWallIntersection">Roof/wall intersection.</param>
        /// <param name="openingLeft">Left edge of opening.</param>
        /// <param name="openingRight">Right edge of opening.</param>
        /// <param name="openingHeight">Height of opening.</param>
        public bool DoesOpeningFit(Polyline2D roofWallIntersection, double openingLeft, double openingRight, double openingHeight)
        {
            double intersectionHeightLeft = Building.GetIntersectionHeight(openingLeft, roofWallIntersection);
            double intersectionHeightRight = Building.GetIntersectionHeight(openingRight, roofWallIntersection);
            // The lower of the two roof heights at the opening's edges is used, so the opening
            // must clear the roof at both ends.
            double intersectionHeight = Math.Min(intersectionHeightLeft, intersectionHeightRight);
            bool doesFit = openingHeight < intersectionHeight + Tolerance;
            return doesFit;
        }

		/// <summary>
		/// Get left starting position of wall bay within the wall.
		/// </summary>
		/// <param name="bay">Wall bay of which to get left.</param>
		/// <returns>Left.</returns>
		public double GetBayLeft(Bay bay)
		{
			double left = 0;
			foreach (Bay otherWallBay in Bays)
			{
				// Bays are compared by reference. A bay not in this wall yields the sum of all
				// effective widths.
				if (otherWallBay == bay)
					break;
				left += otherWallBay.EffectiveWidth;
			}
			return left;
		}

		/// <summary>
		/// Get right starting position of wall bay within the wall.
		/// </summary>
		/// <param name="bay">Wall bay of which to get right.</param>
		/// <returns>Right.</returns>
		public double GetBayRight(Bay bay)
		{
			// The left edge is the sum of effective widths, and the right edge adds this bay's
			// effective width, so it matches the next bay's left edge.
			return GetBayLeft(bay) + bay.EffectiveWidth;
		}

		/// <summary>
		/// Gets the bay with the given framed opening.
		/// </summary>
		/// <param name="framedOpening">The framed opening.</param>
		/// <returns>Bay with framed opening.</returns>
		public Bay GetBayWithFramedOpening(FramedOpening framedOpening)
		{
			foreach (Bay bay in Bays)
			{
				if (bay.FramedOpenings.Contains(framedOpening))
					return bay;
			}
			return null;
		}

		/// <summary>
		/// Get nr of framed openings in this wall.
		/// </summary>
		/// <returns>Nr of framed openings.</returns>
		/// <remarks>
		/// Open bays count as one framed opening, regardless of presence of
		/// framed openings.
		/// </remarks>
		public int GetNrOfFramedOpenings()
		{
			int nrOfFramedOpenings = 0;
			foreach (Bay bay in Bays)
			{
				EndWallBay endWallBay = bay as EndWallBay;
				SideWallBay sideWallBay = bay as SideWallBay;
				if (sideWallBay != null && sideWallBay.IsInset)
					continue;
				// A wide opening counts as one opening and replaces the count of that bay's framed
				// openings.
				if (endWallBay != null && endWallBay.WideOpening != null)
					nrOfFramedOpenings++;
				else
					nrOfFramedOpenings += bay.FramedOpenings.Count;
			}
			return nrOfFramedOpenings;
		}

		/// <summary>
		/// Get the maximum elevation of all wall bays in this wall.
		/// </summary>
		public double GetMaxBayElevation()
		{
			double maxElevation = 0;
			foreach (Bay wallBay in Bays)
			{
				if (wallBay.Elevation > maxElevation)
					maxElevation = wallBay.Elevation;
			}
			return maxElevation;
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="Wall"/>  has an open bay.
		/// </summary>
		public bool HasOpenBays()
		{
			bool foundOpen = false;
			foreach (Bay bay in Bays)
			{
				SideWallBay sideWallBay=bay as SideWallBay;
				if (( sideWallBay==null || !sideWallBay.IsInset )&& bay.IsOpen)
				{
					foundOpen = true;
					break;
				}
			}
			return foundOpen;
		}

		/// <summary>
		/// Get the valid offset interval for a framed opening in this wall.
		/// </summary>
		/// <param name="framedOpening">Framed opening to get valid offset interval for.</param>
		/// <param name="minOffset">Minimum offset for framed opening.</param>
		/// <param name="maxOffset">Maximum offset for framed opening.</param>
		public void GetFramedOpeningOffsetConstraints(FramedOpening framedOpening, out double minOffset, out double maxOffset)
		{
			Bay bay = GetBayWithFramedOpening(framedOpening);
			minOffset = bay.GetFramedOpeningLeftMargin();
			maxOffset = bay.Width - framedOpening.Width - bay.GetFramedOpeningRightMargin();
			// The previous and next openings are looked up with wide openings included, so their
			// gutter also limits this opening. When the neighbour is in the adjacent bay, its edge
			// comes back already converted to this bay's coordinates.
			double? previousRight = GetPreviousFramedOpeningRight(framedOpening, bay, false);
			if (previousRight != null)
				minOffset = Math.Max(minOffset, previousRight.Value + MinOpeningGutterWidth);
			double? nextLeft = GetNextFramedOpeningLeft(framedOpening, bay, false);
			if (nextLeft != null)
				maxOffset = Math.Min(maxOffset, nextLeft.Value - framedOpening.Width - MinOpeningGutterWidth);
		}

		/// <summary>
		/// Get the maximum width for a framed opening in this wall.
		/// </summary>
		/// <param name="framedOpening">Framed opening to get maximum width for.</param>
		/// <param name="maxWidth">Maximum width for framed opening.</param>
		public void GetFramedOpeningWidthConstraints(FramedOpening framedOpening, out double maxWidth)
		{
			Bay bay = GetBayWithFramedOpening(framedOpening);
			// The right edge is limited by the bay's right margin, by the maximum framed opening
			// width measured from the current offset, and by the gutter before the next opening.
			// For example, with an offset of 1 m in a 10 m bay with no margin, the cap is 8.62 m.
			double rightMax = Math.Min(bay.Width - bay.GetFramedOpeningRightMargin(), framedOpening.Offset + MaxFramedOpeningWidth);
			double? nextLeft = GetNextFramedOpeningLeft(framedOpening, bay, false);
			if (nextLeft != null)
				rightMax = Math.Min(rightMax, nextLeft.Value - MinOpeningGutterWidth);
			maxWidth = rightMax - framedOpening.Offset;
		}

		/// <summary>
		/// Get the right most framed opening right from the previous wall bay.
		/// </summary>
		/// <param name="framedOpening">Framed opening to get previous for.</param>
		/// <param name="bay">Wall bay where to get previous framed opening right for.</param>
		/// <param name="ignoreWideOpenings">Whether to ignore wide openings in previous wall bays.</param>
		/// <returns>Right of previous framed opening, or null when there is none.</returns>
		public static double? GetPreviousFramedOpeningRight(FramedOpening framedOpening, Bay bay, bool ignoreWideOpenings)
		{
			double? previousFramedOpeningRight = null;
			int framedOpeningIndex = 0;
			if (framedOpening != null)
				framedOpeningIndex = bay.FramedOpenings.IndexOf(framedOpening);
			int previousIndex = framedOpeningIndex - 1;
			// Openings stacked above or below are passed over, so the neighbour found is the
			// closest one whose height range overlaps. This assumes the bay's openings are kept in
			// left-to-right order.
			while (previousIndex >= 0 && framedOpening != null &&
				   AreOpeningsVerticallyDisjoint(framedOpening, bay.FramedOpenings[previousIndex]))
			{
				previousIndex--;
			}
			// The previous index is -1 both when the opening is first in the bay and when all
			// earlier openings are stacked; in either case the left bay is searched.
			if (previousIndex >= 0 && previousIndex < bay.FramedOpenings.Count)
			{
				FramedOpening previousOpening = bay.FramedOpenings[previousIndex];
				previousFramedOpeningRight = previousOpening.Offset + previousOpening.Width;
			}
			else
			{
				Bay leftBay = bay.GetLeftBay();
				if (leftBay != null)
				{
					previousFramedOpeningRight = leftBay.GetRightMostOpeningRight(ignoreWideOpenings);
					if (previousFramedOpeningRight != null)
						previousFramedOpeningRight = previousFramedOpeningRight.Value - leftBay.EffectiveWidth;
				}
			}
			return previousFramedOpeningRight;
		}

		/// <summary>
		/// Get the left most framed opening left from the next wall bay.
		/// </summary>
		/// <param name="framedOpening">The framed opening to get next left for.</param>
		/// <param name="bay">Wall bay where to get next framed opening left for.</param>
		/// <param name="ignoreWideOpenings">Whether to ignore wide openings in next wall bays.</param>
		/// <returns>The left of the next framed opening, or null when there is none.</returns>
		public static double? GetNextFramedOpeningLeft(FramedOpening framedOpening, Bay bay, bool ignoreWideOpenings)
		{
			double? leftMost = null;
			// With no opening given, the search starts past the end, so only the right bay is
			// looked at and its left-most opening is returned.
			int framedOpeningIndex = bay.FramedOpenings.Count;
			if (framedOpening != null)
				framedOpeningIndex = bay.FramedOpenings.IndexOf(framedOpening);

			int nextIndex = framedOpeningIndex + 1;
			while (nextIndex < bay.FramedOpenings.Count && framedOpening != null &&
				   AreOpeningsVerticallyDisjoint(framedOpening, bay.FramedOpenings[nextIndex]))
			{
				nextIndex++;
			}
			if (nextIndex < bay.FramedOpenings.Count)
			{
				FramedOpening nextOpening = bay.FramedOpenings[nextIndex];
				leftMost = nextOpening.Offset;
			}
			else
			{
				Bay rightBay = bay.GetRightBay();
				if (rightBay != null)
				{
					leftMost = rightBay.GetLeftMostOpeningLeft(ignoreWideOpenings);
					if (leftMost != null)
						leftMost = leftMost.Value + bay.EffectiveWidth;
				}
			}
			return leftMost;
		}

		/// <summary>
		/// Determines whether two openings are stacked vertically, one above the other
		/// with at least the minimum gap in between.
		/// </summary>
		private static bool AreOpeningsVerticallyDisjoint(FramedOpening framedOpeningA, FramedOpening framedOpeningB)
		{
			// Two openings are disjoint when either sill sits at least the minimum gap above the
			// other's top. Openings whose heights overlap, or that are closer than the gap, count
			// as side by side.
			return framedOpeningA.SillHeight >= framedOpeningB.Top + MinStackedOpeningGap - Tolerance ||
				   framedOpeningB.SillHeight >= framedOpeningA.Top + MinStackedOpeningGap - Tolerance;
		}

		/// <summary>
		/// Determines whether two vertically disjoint openings have stacked columns
		/// that are either identical (allowed) or at least the minimum distance apart.
		/// </summary>
		private static bool AreStackedColumnsValid(FramedOpening framedOpeningA, FramedOpening framedOpeningB)
		{
			double leftA = framedOpeningA.Offset;
			double rightA = framedOpeningA.Offset + framedOpeningA.Width;
			double leftB = framedOpeningB.Offset;
			double rightB = framedOpeningB.Offset + framedOpeningB.Width;
			return IsColumnPairValid(leftA, leftB, true) &&
				   IsColumnPairValid(rightA, rightB, true) &&
				   IsColumnPairValid(leftA, rightB, false) &&
				   IsColumnPairValid(rightA, leftB, false);
		}

		/// <summary>
		/// Columns on the same side of two stacked openings may coincide exactly and share one
		/// column. Any other pair, including a left edge against a right edge, must be at least one
		/// column distance apart. For example, left edges at 2.0 and 2.0 are valid, at 2.0 and 2.1
		/// are not, and at 2.0 and 2.3048 are valid again.
		/// </summary>
		private static bool IsColumnPairValid(double col1, double col2, bool sameSide)
		{
			double diff = Math.Abs(col1 - col2);
			if (sameSide && diff < Tolerance)
				return true;
			return diff >= (MinStackColumnDistance - Tolerance);
		}

		/// <summary>
		/// Snaps the proposed offset of a framed opening so that its new stacked-column
		/// distance does not violate the minimum allowed distance to paired openings.
		/// Returns the proposed offset unchanged when no conflict exists.
		/// </summary>
		public double SnapOffsetForStackedColumns(FramedOpening framedOpening, double proposedOffset, double previousOffset)
		{
			Bay bay = GetBayWithFramedOpening(framedOpening);
			if (bay == null)
				return proposedOffset;
			GetFramedOpeningOffsetConstraints(framedOpening, out double minOffset, out double maxOffset);
			// When the margins and gutters leave no room for the opening's current width,
			// minOffset exceeds maxOffset; the opening stays where it was instead of being placed
			// outside the valid interval.
			if (minOffset > maxOffset + Tolerance)
				return previousOffset; // Opening cannot fit at this width; refuse the move.
			proposedOffset = Math.Max(minOffset, Math.Min(maxOffset, proposedOffset));
			if (!HasStackedColumnConflict(framedOpening, bay, proposedOffset))
				return proposedOffset;
			// Find a nearby offset that is valid while preserving the user's drag direction, falling back to previousOffset
			// when nothing in the direction of motion is valid.
			double columnDistance = MinStackColumnDistance;
			bool movingLeft = proposedOffset < previousOffset - Tolerance;
			bool movingRight = proposedOffset > previousOffset + Tolerance;
			double snapped = previousOffset;
			double minDistanceSoFar = double.MaxValue;
			foreach (FramedOpening otherOpening in bay.FramedOpenings)
			{
				if (otherOpening == framedOpening)
					continue;
				if (!AreOpeningsVerticallyDisjoint(framedOpening, otherOpening))
					continue;
				double otherLeft = otherOpening.Offset;
				double otherRight = otherOpening.Offset + otherOpening.Width;
				double[] candidates = new double[]
				{
					otherLeft, otherLeft + columnDistance, otherLeft - columnDistance,
					otherLeft - framedOpening.Width, otherLeft + columnDistance - framedOpening.Width,
					otherLeft - columnDistance - framedOpening.Width,
					otherRight, otherRight + columnDistance, otherRight - columnDistance,
					otherRight - framedOpening.Width, otherRight + columnDistance - framedOpening.Width,
					otherRight - columnDistance - framedOpening.Width
				};
				foreach (double candidate in candidates)
				{
					if (candidate < minOffset - Tolerance)
						continue;
					if (candidate > maxOffset + Tolerance)
						continue;
					// Candidates behind the drag direction are dropped so the opening never jumps
					// back past the pointer. When no candidate survives, snapped keeps
					// previousOffset.
					if (movingLeft && candidate > proposedOffset + Tolerance)
						continue;
					if (movingRight && candidate < proposedOffset - Tolerance)
						continue;
					// A candidate that clears this neighbour can still clash with another stacked
					// opening, so every candidate is checked against all openings in the bay.
					if (HasStackedColumnConflict(framedOpening, bay, candidate))
						continue;
					double dist = Math.Abs(candidate - proposedOffset);
					if (dist < minDistanceSoFar)
					{
						minDistanceSoFar = dist;
						snapped = candidate;
					}
				}
			}
			return snapped;
		}

		/// <summary>
		/// Determines whether placing a framed opening at a specified offset would
		/// create a conflict between the stacked column distance and the distance
		/// to any vertically disjoint framed opening in the same bay.
		/// </summary>
		private static bool HasStackedColumnConflict(FramedOpening framedOpening, Bay bay, double offset)
		{
			double left = offset;
			double right = offset + framedOpening.Width;
			foreach (FramedOpening otherOpening in bay.FramedOpenings)
			{
				if (otherOpening == framedOpening)
					continue;
				if (!AreOpeningsVerticallyDisjoint(framedOpening, otherOpening))
					continue;
				double otherLeft = otherOpening.Offset;
				double otherRight = otherOpening.Offset + otherOpening.Width;
				if (!IsColumnPairValid(left, otherLeft, true) ||
					!IsColumnPairValid(left, otherRight, false) ||
					!IsColumnPairValid(right, otherLeft, false) ||
					!IsColumnPairValid(right, otherRight, true))
				{
					return true;
				}
			}
			return false;
		}

		private static bool HasRightColumnConflict(FramedOpening framedOpening, Bay bay, double rightPosition)
		{
			foreach (FramedOpening otherOpening in bay.FramedOpenings)
			{
				if (otherOpening == framedOpening)
					continue;
				if (!AreOpeningsVerticallyDisjoint(framedOpening, otherOpening))
					continue;
				double otherRight = otherOpening.Offset + otherOpening.Width;
				double otherLeft = otherOpening.Offset;
				if (!IsColumnPairValid(rightPosition, otherRight, true) ||
					!IsColumnPairValid(rightPosition, otherLeft, false))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Snaps the proposed width of a framed opening so that its new right-side
		/// stacked-column distance does not violate the minimum allowed distance to
		/// paired openings. Returns the proposed width unchanged when no conflict exists.
		/// </summary>
		public double SnapWidthForStackedColumns(FramedOpening framedOpening, double proposedWidth, double previousWidth)
		{
			Bay bay = GetBayWithFramedOpening(framedOpening);
			if (bay == null)
				return proposedWidth;
			double left = framedOpening.Offset;
			double proposedRight = left + proposedWidth;
			// Only the right edge is tested because resizing leaves the offset, and so the left
			// column, unchanged.
			if (!HasRightColumnConflict(framedOpening, bay, proposedRight))
				return proposedWidth;
			// Only the right edge moves when the width changes, so candidates line that edge up
			// with, or one column distance away from, a neighbour's edges. The result is turned
			// back into a width by subtracting the fixed left edge.
			double columnDistance = MinStackColumnDistance;
			double previousRight = left + previousWidth;
			bool movingRight = proposedRight > previousRight + Tolerance;
			bool movingLeft = proposedRight < previousRight - Tolerance;
			GetFramedOpeningWidthConstraints(framedOpening, out double maxWidth);
			double maxRight = left + maxWidth;
			// The right edge is kept between the minimum framed opening width and the width limit
			// from GetFramedOpeningWidthConstraints. If no candidate passes, the previous width is
			// returned.
			double minRight = left + MinFramedOpeningWidth;
			double snapped = previousRight;
			double minDistanceSoFar = double.MaxValue;
			foreach (FramedOpening otherOpening in bay.FramedOpenings)
			{
				if (otherOpening == framedOpening)
					continue;
				if (!AreOpeningsVerticallyDisjoint(framedOpening, otherOpening))
					continue;
				double otherLeft = otherOpening.Offset;
				double otherRight = otherOpening.Offset + otherOpening.Width;
				double[] candidates = new double[]
				{
					otherLeft, otherLeft + columnDistance, otherLeft - columnDistance,
					otherRight, otherRight + columnDistance, otherRight - columnDistance
				};
				foreach (double candidate in candidates)
				{
					if (candidate < minRight - Tolerance)
						continue;
					if (candidate > maxRight + Tolerance)
						continue;
					if (movingLeft && candidate > proposedRight + Tolerance)
						continue;
					if (movingRight && candidate < proposedRight - Tolerance)
						continue;
					if (HasRightColumnConflict(framedOpening, bay, candidate))
						continue;
					double dist = Math.Abs(candidate - proposedRight);
					if (dist < minDistanceSoFar)
					{
						minDistanceSoFar = dist;
						snapped = candidate;
					}
				}
			}
			return snapped - left;
		}

		/// <summary>
		/// The minimum allowable distance in between the framed opening and a bay's edge.
		/// </summary>
		public virtual double GetFramedOpeningMinDistanceToBayEdge()
		{
			return 0;
		}
		/// <summary>
		/// Gets the maximum height of the parapet in this wall.
		/// </summary>
		public double GetParapetMaxHeight()
		{
			double maxHeight = 0;
			if (IsParapet)
			{
				IList<Bay> wallBays = Bays;
				for (int i = 0; i < wallBays.Count; i++)
				{
					Bay wallBay = wallBays[i];
					if (wallBay.IsParapet && wallBay.ParapetHeight > maxHeight)
						maxHeight = wallBay.ParapetHeight;
				}
			}
			return maxHeight;
		}
		/// <summary>
		/// Determines whether the parapet of this <see cref="Wall"/> is stepped.
		/// </summary>
		/// <remarks>
		/// If it's not then it's level.
		/// </remarks>
		public bool IsParapetStepped()
		{
			bool stepped = false;
			if (IsParapet)
			{
				bool level = true;
				IList<Bay> wallBays = Bays;
				// This indexes the start bay directly, so a parapet wall with no bays, or with a
				// start index beyond the bay list, throws.
				double parapetHeight = wallBays[EffectiveParapetStartBayIndex].ParapetHeight;
				for (int i = EffectiveParapetStartBayIndex + 1; i <= EffectiveParapetEndBayIndex; i++)
				{
					Bay wallBay = wallBays[i];
					if (!Comparer.AreApproxEqual(parapetHeight, wallBay.ParapetHeight))
					{
						level = false;
						break;
					}
				}
				stepped = !level;
			}
			return stepped;
		}

		#region Overrides / Implementations

		public override string ToString()
		{
			return string.Format("Wall: {0}", side.ToString());
		}

		public static bool AreValuesEqual(Wall a, Wall b)
		{
			bool valuesAreEqual;
			if (a.IsOpen == b.IsOpen &&
			    a.RemoveSheeting == b.RemoveSheeting &&
			    a.RemoveTrim == b.RemoveTrim &&
			    a.parapetStartBayIndex == b.parapetStartBayIndex &&
			    a.parapetEndBayIndex == b.parapetEndBayIndex &&
			    a.isParapet == b.isParapet &&
			    a.roofTrimEnabled == b.roofTrimEnabled &&
			    Comparer.AreApproxEqual(a.parapetColumnBottomDrop, b.parapetColumnBottomDrop) &&
			    a.GirtLocationType == b.GirtLocationType)
			{
				if (a.girtLocations.Count == b.girtLocations.Count)
				{
					valuesAreEqual = true;
					// Girt locations are matched by approximate value, ignoring their order.
					foreach (double girtLocation1 in a.girtLocations)
					{
						bool gotMatch = false;
						foreach (double girtLocation2 in b.girtLocations)
						{
							if (Comparer.AreApproxEqual(girtLocation1, girtLocation2))
							{
								gotMatch = true;
								break;
							}
						}
						if (!gotMatch)
						{
							valuesAreEqual = false;
							break;
						}
					}
				}
				else
					valuesAreEqual = false;
			}
			else
				valuesAreEqual = false;
			return valuesAreEqual;
		}

		/// <summary>
		/// Determines whether the <see cref="WallBay"/> is open, either because its wall is
		/// an open wall, e.g. a wall with no sheeting, or because the bay is set as open.
		/// <seealso cref="IsOpen"/>
		/// <seealso cref="WallBay.IsOpen"/>
		/// </summary>
		/// <param name="bay">The wall bay.</param>
		/// <returns>
		/// <see langword="true"/> if the bay is open; otherwise,
		/// <see langword="false"/>.
		/// </returns>
		public bool IsBayOpen(Bay bay)
		{
			return building.IsWallOpen(this) || bay.IsOpen;
		}

		protected virtual void OnModified()
		{
			if (Modified != null)
				Modified(this, null);
		}

		protected virtual void OnBayCanopyChanged()
		{
			if (BayCanopyChanged != null)
				BayCanopyChanged(this, null);
		}

		protected List<Polygon2D> GetBayElevationContours(List<Polygon2D> contours)
		{
			double bayLeft = 0;
			foreach (Bay wallBay in Bays)
			{
				double bayRight = bayLeft + wallBay.EffectiveWidth;
				SideWallBay sideWallBay = wallBay as SideWallBay;
				if (sideWallBay == null || !sideWallBay.IsInset)
				{
					if (wallBay.IsOpen)
					{
						Polygon2D contour = wallBay.GetContour(false);
						// Offset contour
						Vector2D offset = new Vector2D(bayLeft, 0);
						// The bay contour is relative to the bay, so it is shifted by the bay's
						// left offset into wall coordinates before the union.
						for (int i = 0; i < contour.Count; i++)
							contour[i] = contour[i] + offset;
						// Merge
						if (contours.Count > 0)
						{
							contours = Polygon2D.GetUnion(contours, new[] { contour });
							// Remove contours with only one point
							contours.RemoveAll(c => c.All(x => Comparer.AreApproxEqual(x, c[0])));
							// Remove doubles from each contour
							for (int i = 0; i < contours.Count; i++)
								contours[i] = new Polygon2D(contours[i].Distinct(new DistinctPoint2DComparer()));
						}
						else
							contours.Add(contour);
					}
					else if (wallBay.Elevation > 0)
					{
						Polygon2D contour = new Polygon2D();
						double contourTop = wallBay.Elevation;
						double contourBottom = 0;
						contour.Add(new Point2D(bayLeft, contourTop));
						contour.Add(new Point2D(bayLeft, contourBottom));
						contour.Add(new Point2D(bayRight, contourBottom));
						contour.Add(new Point2D(bayRight, contourTop));
						if (contours.Count > 0)
							contours = Polygon2D.GetUnion(contours, new[] { contour });
						else
							contours.Add(contour);
					}
				}
				bayLeft = bayRight;
			}
			return contours;
		}

		protected virtual void SubscribeToEvents()
		{
			// These handlers are re-attached after deserialization, so girt list changes raise
			// Modified again.
			girtLocations.Added += girtDistances_Added;
			girtLocations.Removed += girtDistances_Removed;
			girtLocations.Set += girtDistances_Set;
		}

		protected void AssertWritable()
		{
			// Every property setter that goes through this check refuses changes while the wall is
			// read-only. Side has no such check.
			if (isReadOnly)
				throw new NotSupportedException("The object is readonly");
		}
		#endregion

		#region Internal Methods

		internal void Register(Building building, Side side)
		{
			this.building = building;
			this.side = side;
		}

		internal void Register(Building building)
		{
			this.building = building;
		}

		#endregion

		#region EventHandlers

		void girtDistances_Added(object sender, int index, double item)
		{
			OnModified();
		}

		void girtDistances_Removed(object sender, int index, double item)
		{
			OnModified();
		}

		void girtDistances_Set(object sender, int index, double oldItem, double newItem)
		{
			OnModified();
		}

		#endregion

		#region IDeserializationCallback Members

		public virtual void OnDeserialization(object sender)
		{
			SubscribeToEvents();
		}

		public virtual void CopyFrom(Wall from, GraphCloneContext context)
		{
			id = from.id;
			side = from.side;
			isParapet = from.isParapet;
			parapetColumnBottomDrop = from.parapetColumnBottomDrop;
			roofTrimEnabled = from.roofTrimEnabled;
			isOpen = from.isOpen;
			removeSheeting = from.removeSheeting;
			removeTrim = from.removeTrim;
			parapetStartBayIndex = from.parapetStartBayIndex;
			parapetEndBayIndex = from.parapetEndBayIndex;
			// AddRange appends rather than replaces, so this expects an empty target list. It also
			// raises Added, which fires Modified.
			girtLocations.AddRange(from.girtLocations);
			girtLocationType = from.girtLocationType;
			isReadOnly = from.isReadOnly;
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public virtual bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			// Returns the previous state so a caller can restore it later. applyToChildren has no
			// effect here.
			this.isReadOnly = isReadOnly;
			return oldIsReadOnly;
		}
		#endregion

		#region IDescriptionProvider Members

		public string GetTypeDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			return "wall";
		}

		public string GetPathDescription(CultureInfo cultureInfo, UnitConverterProvider unitConverterProvider)
		{
			string pathDescription = string.Empty;
			switch (side)
			{
				case Side.Left:
					pathDescription += "left";
					break;
				case Side.Right:
					pathDescription += "right";
					break;
				case Side.Front:
					pathDescription += "front";
					break;
				case Side.Back:
					pathDescription += "back";
					break;
			}
			pathDescription += " wall";
			return pathDescription;
		}

		#endregion

        /// <summary>
        /// The event fields are not serialized, so subscribers must attach again after a wall is
        /// loaded.
        /// </summary>
        [field:NonSerialized]
        public event EventHandler Modified;
        [field: NonSerialized]
        public event EventHandler BayCanopyChanged;
	}
}
