using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

using ALTENOR.ComponentModel;
using WW.Cad.Model.Tessellation;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Data
{
	/// <summary>
	/// SideWall object, contains data for a side wall.
	/// </summary>
	[Serializable]
	public class SideWall : Wall
	{
		#region Public instance constructors

		/// <summary>
		/// Basic constructor.
		/// </summary>
		public SideWall()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="building"></param>
		/// <param name="side"></param>
		public SideWall( Building building, Side side ) : base( building, side )
		{
			// The base constructor has already run with the argument by the time this check is
			// reached.
			if ( building == null )
			{
				throw new ArgumentException( "Building argument must be present." );
			}
		}

		#endregion

		#region Public instance properties

		/// <summary>
		/// Get or set the wind framing type used when this side wall has columns.
		/// </summary>
		public WindFramingType WindFramingType
		{
			get
			{
				return windFramingType;
			}

			set
			{
				AssertWritable();
				windFramingType = value;
			}
		}

		/// <summary>
		/// Get or set the wall eave height.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		public double EaveHeight
		{
			get
			{
				return eaveHeight;
			}

			set
			{
				AssertWritable();

				// Guard against re-entrancy caused by the effect we have on our opposite wall.
				if ( !updating )
				{
					updating = true;

					// An unchanged value raises no events and leaves the opposite wall alone.
					if ( eaveHeight != value )
					{
						eaveHeight = value;

						OnModified();
						OnEaveHeightChanged();
						
						// Update the other wall
						if ( Building != null && Building.Active )
						{
							// The opposite wall is updated only while the building is active, so
							// loading or building up a model does not cascade.
							SideWall oppositeWall = ( ( Side == Side.Front ) ?
								Building.BackWall : Building.FrontWall );

							// Gable roofs keep both eaves equal. Other profiles that are not
							// single slope leave the opposite wall as it is.
							if ( this.Building.FrameProfile == FrameProfile.Gable )
							{
								oppositeWall.EaveHeight = value;
							}
							else if ( this.Building.IsSingleSlope() )
							{
								// The back eave sits lower by slope times width. For example,
								// front 6.0, slope 0.05 and width 20 give back 5.0. Setting the
								// back wall runs the same rule in reverse.
								if ( this.Side == Side.Front )
								{
									oppositeWall.EaveHeight = eaveHeight - Building.BackRoofSlope * Building.Width;
								}
								else
								{
									oppositeWall.EaveHeight = eaveHeight + Building.BackRoofSlope * Building.Width;
								}
							}
						}
					}

					// The flag is reset on the outer call only, after the opposite wall has
					// finished updating.
					updating = false;
				}
			}
		}

		/// <summary>
		/// The eave height, taking the roof rake/slope into account.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		public double EffectiveEaveHeight
		{
			get
			{
				if ( Building.IsSingleSlope() )
				{
					if ( Side == Side.Front )
					{
						// On single slope buildings with a front side wall the front wall eave height will not
						// be affected by the back eave height.
						return eaveHeight;
					}
					else
					{
						// On single slope buildings with a back side wall the back wall eave height will be
						// determined by the roof line intersecting the side wall, not by the explicit eave
						// height.
						return Building.GetRoofIntersectionHeight( -0.5 * Building.Width );
					}
				}
				else
				{
					return eaveHeight;
				}
			}
		}
		
		/// <summary>
		/// The wall height; for the back wall of a single slope building derived from the front wall eave height.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		public double EffectiveHeight
		{
			get
			{
				if ( Side == Side.Back && Building.FrameProfile == FrameProfile.SingleSlope )
				{
					// This is derived from the front eave, not from the back wall's own eaveHeight
					// field. It matches the rule the setter applies for single slope buildings.
					return Building.FrontWall.EaveHeight - Building.BackRoofSlope * Building.Width;
				}
				else
				{
					return eaveHeight;
				}
			}
		}
		
		/// <summary>
		/// Convenience property for accessing the width of a side wall.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		public override double Width
		{
			get
			{
				// A side wall runs the full building length, inset bays included.
				return Building.Length;
			}
		}

		/// <summary>
		/// Get or set whether the wall is 'open', e.g. deliberately not modeled.
		/// </summary>
		/// <remarks>
		/// Overridden here to return 'true' when the associated building apparently is a lean-to.
		/// But we only do that on the front side wall. On the back wall we should still be able
		/// to choose whether the wall should be modeled.
		/// </remarks>
		public override bool IsOpen
		{
			get
			{
				if ( Side == Side.Front && Building.IsLeanTo )
				{
					return true;
				}
				else
				{
					return base.IsOpen;
				}
			}
			set
			{
				AssertWritable();
				base.IsOpen = value;
			}
		}

		/// <summary>
		/// Convenience property for accessing the left side of a side wall.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		[Browsable( false )]
		public override double Left
		{
			get
			{
				if ( Side == Side.Front )
				{
					// The back wall is seen from the outside, so its left is the building's right.
					// The same mirroring applies to the inset, gable and bay-count members below.
					return Building.GetLeftInsetWidth();
				}
				else
				{
					return Building.GetRightInsetWidth();
				}
			}
		}

		/// <summary>
		/// Get the number of left inset bays.
		/// </summary>
		public int NrOfLeftInsetBays
		{
			get
			{
				if ( Side == Side.Front )
				{
					return Building.NrOfLeftInsetBays;
				}
				else
				{
					return Building.NrOfRightInsetBays;
				}
			}
		}

		/// <summary>
		/// Convenience property for accessing the right side of a side wall.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		[Browsable( false )]
		public override double Right
		{
			get
			{
				if ( Side == Side.Front )
				{
					return Width - Building.GetRightInsetWidth();
				}
				else
				{
					return Width - Building.GetLeftInsetWidth();
				}
			}
		}

		/// <summary>
		/// Get the roofline position on the left of this wall.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		[Browsable( false )]
		public override double RoofLeft
		{
			get
			{
				if ( Side == Side.Front )
				{
					return -Building.LeftWall.EffectiveGableExtension;
				}
				else
				{
					return -Building.RightWall.EffectiveGableExtension;
				}
			}
		}

		/// <summary>
		/// Get the roofline position on the right of this wall.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		[Browsable( false )]
		public override double RoofRight
		{
			get
			{
				if ( Side == Side.Front )
				{
					return Width + Building.RightWall.EffectiveGableExtension;
				}
				else
				{
					return Width + Building.LeftWall.EffectiveGableExtension;
				}
			}
		}

		/// <summary>
		/// This side wall's left gable extension.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		[Browsable( false )]
		public double EffectiveLeftGableExtension
		{
			get
			{
				if ( Side == Side.Front )
				{
					return Building.LeftWall.EffectiveGableExtension;
				}
				else
				{
					return Building.RightWall.EffectiveGableExtension;
				}
			}
		}

		/// <summary>
		/// This side wall's right gable extension.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		[Browsable( false )]
		public double EffectiveRightGableExtension
		{
			get
			{
				if ( Side == Side.Front )
				{
					return Building.RightWall.EffectiveGableExtension;
				}
				else
				{
					return Building.LeftWall.EffectiveGableExtension;
				}
			}
		}

		/// <summary>
		/// Get the number of right inset bays.
		/// </summary>
		public int NrOfRightInsetBays
		{
			get
			{
				if ( Side == Side.Front )
				{
					return Building.NrOfRightInsetBays;
				}
				else
				{
					return Building.NrOfLeftInsetBays;
				}
			}
		}

		/// <summary>
		/// This side wall's bays.
		/// </summary>
		[XmlIgnore]
		public override IList<Bay> Bays
		{
			get
			{
				return SideWallBays;
			}
		}

		/// <summary>
		/// The bays of this side wall.
		/// </summary>
		[XmlIgnore]
		public SideWallBay[] SideWallBays
		{
			get
			{
				// A new array is built on every call, so changing the array does not change the
				// building. The bay objects themselves are shared with the roof bays.
				List<SideWallBay> bayList = new List<SideWallBay>();
				switch ( Side )
				{
					case Side.Front:
						for ( int i = 0; i < Building.RoofBays.Count; i++ )
						{
							bayList.Add( Building.RoofBays[ i ].FrontBay );
						}
						break;
					case Side.Back:
						// Reverse iteration turns roof order into this wall's left-to-right order
						// for the back side.
						for ( int i = Building.RoofBays.Count - 1; i >= 0; i-- )
						{
							bayList.Add( Building.RoofBays[ i ].BackBay );
						}
						break;
				}
				return bayList.ToArray();
			}
		}

		/// <summary>
		/// Get the first bay that is not an inset bay.
		/// </summary>
		public override Bay FirstNonInsetBay
		{
			get
			{
				Bay bay;
				if ( Side == Side.Front )
				{
					// The index is valid only while the inset counts are less than RoofBays.Count.
					bay = Building.RoofBays[ Building.NrOfLeftInsetBays ].FrontBay;
				}
				else
				{
					bay = Building.RoofBays[ Building.RoofBays.Count - 1 - Building.NrOfRightInsetBays ].BackBay;
				}
				return bay;
			}
		}

		/// <summary>
		/// Get the last bay that is not an inset bay.
		/// </summary>
		public override Bay LastNonInsetBay
		{
			get
			{
				Bay bay;
				if ( Side == Side.Front )
				{
					bay = Building.RoofBays[ Building.RoofBays.Count - 1 - Building.NrOfRightInsetBays ].FrontBay;
				}
				else
				{
					bay = Building.RoofBays[ Building.NrOfLeftInsetBays ].BackBay;
				}
				return bay;
			}
		}

		/// <summary>
		/// Get the index of the first bay that is not an inset bay.
		/// </summary>
		public override int FirstNonInsetBayIndex
		{
			get
			{
				return ( Side == Side.Front ) ? Building.NrOfLeftInsetBays : Building.NrOfRightInsetBays;
			}
		}

		/// <summary>
		/// Get the index of the last bay that is not an inset bay.
		/// </summary>
		public override int LastNonInsetBayIndex
		{
			get
			{
				// For example, with 6 roof bays and 1 right inset bay, the front wall's last
				// non-inset index is 4.
				return Building.RoofBays.Count - 1 - ( ( Side == Side.Front ) ? Building.NrOfRightInsetBays :
					Building.NrOfLeftInsetBays );
			}
		}

		/// <summary>
		/// Effective index of the bay at the start of the parapet.
		/// </summary>
		public override int EffectiveParapetStartBayIndex
		{
			get
			{
				// The parapet range is clamped so it never starts or ends inside an inset bay.
				return Math.Max( base.EffectiveParapetStartBayIndex, NrOfLeftInsetBays );
			}
		}

		/// <summary>
		/// Effective index of the last bay of the parapet.
		/// </summary>
		public override int EffectiveParapetEndBayIndex
		{
			get
			{
				return Math.Min( base.EffectiveParapetEndBayIndex, BayCount - 1 - NrOfRightInsetBays );
			}
		}

		/// <summary>
		/// Number of bays in the side wall.
		/// </summary>
		public override int BayCount
		{
			get
			{
				return Building.RoofBays.Count;
			}
		}

		/// <summary>
		/// Get the position of the left edge of the bay with the provided index.
		/// </summary>
		public override double GetBayLeft( int bayIndex )
		{
			double position = 0;
			if ( Side == Side.Front )
			{
				// The bay is measured in wall order. For example, with roof bays of 5, 6 and 7,
				// front index 1 gives left 5.
				for ( int i = 0; i < bayIndex; i++ )
				{
					position += Building.RoofBays[ i ].Width;
				}
			}
			else
			{
				// The back wall sums from the last roof bay, so back index 1 gives left 7 for the
				// same bays. Index 0 gives 0.
				int roofBay = Building.RoofBays.Count - 1;
				for ( int i = roofBay; i > roofBay - bayIndex; i-- )
				{
					position += Building.RoofBays[ i ].Width;
				}
			}

			return position;
		}

		/// <summary>
		/// Get the position of the right edge of the bay with the provided index.
		/// </summary>
		public override double GetBayRight( int bayIndex )
		{
			double position = 0;
			if ( Side == Side.Front )
			{
				// This includes bayIndex itself. The front wall with index 1 gives 11. The back
				// wall with index 1 gives 13.
				for ( int i = 0; i <= bayIndex; i++ )
				{
					position += Building.RoofBays[ i ].Width;
				}
			}
			else
			{
				int roofBay = Building.RoofBays.Count - 1;
				for ( int i = roofBay; i >= roofBay - bayIndex; i-- )
				{
					position += Building.RoofBays[ i ].Width;
				}
			}

			return position;
		}

		/// <summary>
		/// Indicated whether this side wall has columns, which is the case with portal frame or wind
		/// post framing.
		/// </summary>
		public bool HasPortalFrameOrWindColumn
		{
			get
			{
				return WindFramingType == WindFramingType.PortalFrame || WindFramingType == WindFramingType.WindColumn;
			}
		}

		/// <summary>
		/// Get the x coordinate of the frame with the specified index.
		/// </summary>
		public double GetFrameX( int frameIndex )
		{
			if ( Side == Side.Front )
			{
				return Building.GetFrameY( frameIndex ) + 0.5 * Building.Length;
			}
			else
			{
				// The frame index is mirrored for the back wall, and the Building.GetFrameY result
				// is negated. Frame 0 of the back wall is therefore roof frame RoofBays.Count.
				return 0.5 * Building.Length - Building.GetFrameY( Building.RoofBays.Count - frameIndex );
			}
		}

		/// <summary>
		/// Is the specified bay an inset bay?
		/// </summary>
		public bool IsInset( SideWallBay bay )
		{
			// The index is taken in roof order, so the left/right inset counts of the building
			// apply whichever side the bay is on.
			int indexOfBay = Building.RoofBays.IndexOf( bay.RoofBay );
			return ( indexOfBay < Building.NrOfLeftInsetBays ||
				indexOfBay >= Building.RoofBays.Count - Building.NrOfRightInsetBays );
		}

		#endregion

		#region Public instance methods

		/// <summary>
		/// Get the bay at the given offset from the start of the wall.
		/// </summary>
		/// <param name="offset">Offset to get the bay for.</param>
		/// <returns>The bay.</returns>
		public override Bay GetBayAtOffset( double offset, out double bayOffset )
		{
			// bayOffset ends as the start position of the returned bay. An offset exactly on a bay
			// boundary returns the earlier bay. An offset past the wall end returns null, and
			// bayOffset then holds the total length.
			bayOffset = 0;
			double position = 0;
			foreach ( SideWallBay bay in SideWallBays )
			{
				position += bay.Width;
				if ( position >= offset )
				{
					return bay;
				}

				bayOffset = position;
			}

			return null;
		}

		/// <summary>
		/// Get the surface area of the side wall.
		/// </summary>
		public override double GetArea()
		{
			// Inset bays are excluded, and the height is the effective one, so a single slope back
			// wall uses the derived height.
			double width = Building.Length - Building.GetLeftInsetWidth() - Building.GetRightInsetWidth();
			double height = EffectiveHeight;
			return width * height;
		}

		/// <summary>
		/// Get the panel length required from bottom to top of the wall, including overlaps etc.
		/// </summary>
		/// <param name="panelWidth"></param>
		/// <param name="panelExtraLength"></param>
		/// <returns></returns>
		public override double GetPanelLength( double panelWidth, double panelExtraLength )
		{
			double length = Building.GetSideWallLength();
			// Panels are rounded up to cover the full length. For example, length 10 and width 0.9
			// give 12 panels, and the result is 12 * (height + panelExtraLength).
			double nrOfPanels = Math.Ceiling( length / panelWidth );
			double totalWidth = nrOfPanels * panelWidth;
			double height = EffectiveHeight;
			return nrOfPanels * ( height + panelExtraLength );
		}

		/// <summary>
		/// Calculate a special elevation contour representing the unsheeted portion of the wall.
		/// </summary>
		/// <returns>The points, quad length, etc.</returns>
		public override List<Polygon2D> GetUnsheetedWallContours()
		{
			List<Polygon2D> list = new List<Polygon2D>();

			if ( Building.ShowWallSheeting( this ) )
			{
				list = GetBayElevationContours( list );
			}
			else
			{
				// Without sheeting, the whole non-inset rectangle from the ground to the effective
				// height is returned.
				Polygon2D contour = new Polygon2D();

				double left = Left;
				double right = Right;
				double height = EffectiveHeight;
				double baseHeight = 0;

				contour.Add( new Point2D( left, baseHeight ) );
				contour.Add( new Point2D( right, baseHeight ) );
				contour.Add( new Point2D( right, height ) );
				contour.Add( new Point2D( left, height ) );

				list.Add( contour );
			}

			return list;
		}

		/// <summary>
		/// Get the minimum bay width.
		/// </summary>
		public override double GetBayMinWidth()
		{
			return 3.048;
		}

		/// <summary>
		/// Indicate whether or not this side wall has any elevated bays.
		/// </summary>
		/// <returns>True if the wall has any elevated bays, false otherwise.</returns>
		public override bool HasElevatedBays()
		{
			SideWallBay[] bays = SideWallBays;

			bool hasRaisedBays = false;
			// Indices are in wall order, so the left and right inset counts are the wall-relative
			// ones.
			for ( int i = NrOfLeftInsetBays; i < bays.Length - NrOfRightInsetBays; i++ )
			{
				SideWallBay bay = bays[ i ];
				if ( bay.Elevation > 0 )
				{
					hasRaisedBays = true;
					break;
				}
			}
			return hasRaisedBays;
		}

		/// <summary>
		/// Returns a polyline representing the line on which the side wall intersects the roof.
		/// </summary>
		public override Polyline2D GetRoofIntersection()
		{
			Polyline2D roofIntersection = new Polyline2D( 2 );

			double slopeHeight;
			if ( Side == Side.Front )
			{
				// Both branches resolve to this wall's own EffectiveEaveHeight.
				slopeHeight = Building.FrontWall.EffectiveEaveHeight;
			}
			else
			{
				slopeHeight = Building.BackWall.EffectiveEaveHeight;
			}

			roofIntersection.Add( new Point2D( Left, slopeHeight ) );
			roofIntersection.Add( new Point2D( Right, slopeHeight ) );
			return roofIntersection;
		}

		/// <summary>
		/// Return the roof intersection as a polyline with 2 points.
		/// </summary>
		/// <param name="applyExtensions">Whether to apply gable and/or canopy extensions to wall and eave extensions.</param>
		/// <returns>The intersection as a polyline with 2 points.</returns>
		public override Polyline2D GetRoofIntersection( bool applyExtensions )
		{
			Polyline2D roofIntersection = new Polyline2D();
			GetRoofIntersection( roofIntersection, applyExtensions );

			return roofIntersection;
		}

		/// <summary>
		/// Fill the current collection with the roof intersection with 2 points.
		/// </summary>
		/// <param name="roofIntersection">Polyline to fill with intersection.</param>
		/// <param name="applyExtensions">Whether to apply gable and/or canopy extensions to wall and eave extensions.</param>
		public override void GetRoofIntersection( IList<Point2D> roofIntersection, bool applyExtensions )
		{
			double slopeHeight = EffectiveEaveHeight;
			double right = Width;
			if ( applyExtensions )
			{
				right += EffectiveRightGableExtension;
			}
			double left = 0;
			if ( applyExtensions )
			{
				left -= EffectiveLeftGableExtension;
			}

			// Points are added right to left, matching the order used by GetWallContour.
			roofIntersection.Add( new Point2D( right, slopeHeight ) );
			roofIntersection.Add( new Point2D( left, slopeHeight ) );
		}

		/// <summary>
		/// Return the contour of the side wall as a polygon.
		/// </summary>
		/// <returns>Polygon with the wall contour.</returns>
		/// <remarks>
		/// Right / left for a front wall, looking at it from the outside. So the first point is on the right,
		/// at height 0. Next the second point, also on the right, at the eave height (or the parapet heights
		/// when the wall has a parapet). Then the third point, fully left, at the eave height. And last the
		/// fourth point, fully left, again at height 0.
		/// </remarks>
		public override Polygon2D GetWallContour()
		{
			Polygon2D wall = new Polygon2D();

			double left = Left;
			double right = Right;

			wall.Add( new Point2D( right, 0 ) );
			double baseHeight = EffectiveEaveHeight;

			if ( IsParapet )
			{
				double prevParapetHeight = 0;

				IList<Bay> bays = Bays;
				// The contour is traced from right to left. chamferStart and chamferEnd walk bay
				// by bay starting at Right, so each loop must subtract bay widths in exactly this
				// order.
				double chamferStart = right;
				double chamferEnd = right;
				// Bays right of the parapet range, down to the first right inset, are drawn at
				// eave height.
				if ( ParapetEndBayIndex.HasValue && ParapetEndBayIndex.Value < bays.Count - NrOfRightInsetBays - 1 )
				{
					for ( int i = bays.Count - NrOfRightInsetBays - 1; i > EffectiveParapetEndBayIndex; i-- )
					{
						Bay bay = bays[ i ];

						chamferEnd = chamferStart;
						chamferStart -= bay.Width;

						double xLeft = chamferStart;
						if ( !bay.IsLeftCornerBay() )
						{
							// CompareParapetHeight times half the parapet column thickness shifts
							// the step corner to where the column sits between the two bays.
							// Corner bays have no neighbour and are not shifted.
							xLeft += Bay.CompareParapetHeight( bay.GetLeftBay(), bay ) * 0.5 * Building.ParapetColumnThickess;
						}

						double xRight = chamferEnd;
						if ( !bay.IsRightCornerBay() )
						{
							xRight += Bay.CompareParapetHeight( bay, bay.GetRightBay() ) * 0.5 * Building.ParapetColumnThickess;
						}

						// When the height equals the previous one, the previous bay's left point
						// is removed and only this bay's left point is kept, so a level run has no
						// interior vertices. prevParapetHeight starts at 0, so the first bay
						// always adds its right point.
						if ( Comparer.AreApproxEqual( baseHeight, prevParapetHeight ) )
						{
							wall.RemoveAt( wall.Count - 1 );
						}
						else
						{
							wall.Add( new Point2D( xRight, baseHeight ) );
						}
						wall.Add( new Point2D( xLeft, baseHeight ) );

						prevParapetHeight = baseHeight;
					}
				}

				// This loop covers the parapet range itself, using each bay's own parapet height.
				for ( int i = EffectiveParapetEndBayIndex; i >= EffectiveParapetStartBayIndex; i-- )
				{
					Bay bay = bays[ i ];

					chamferEnd = chamferStart;
					chamferStart -= bay.Width;

					double xLeft = chamferStart;
					if ( !bay.IsLeftCornerBay() )
					{
						xLeft += Bay.CompareParapetHeight( bay.GetLeftBay(), bay ) * 0.5 * Building.ParapetColumnThickess;
					}

					double xRight = chamferEnd;
					if ( !bay.IsRightCornerBay() )
					{
						xRight += Bay.CompareParapetHeight( bay, bay.GetRightBay() ) * 0.5 * Building.ParapetColumnThickess;
					}

					if ( Comparer.AreApproxEqual( bay.ParapetHeight, prevParapetHeight ) )
					{
						wall.RemoveAt( wall.Count - 1 );
					}
					else
					{
						wall.Add( new Point2D( xRight, bay.ParapetHeight ) );
					}
					wall.Add( new Point2D( xLeft, bay.ParapetHeight ) );

					prevParapetHeight = bay.ParapetHeight;
				}

				// Bays left of the parapet range, down to the left inset, drop back to eave
				// height.
				if ( ParapetStartBayIndex.HasValue && ParapetStartBayIndex.Value > NrOfLeftInsetBays )
				{
					for ( int i = EffectiveParapetStartBayIndex - 1; i >= NrOfLeftInsetBays; i-- )
					{
						Bay bay = bays[ i ];

						chamferEnd = chamferStart;
						chamferStart -= bay.Width;

						double xLeft = chamferStart;
						if ( !bay.IsLeftCornerBay() )
						{
							xLeft += Bay.CompareParapetHeight( bay.GetLeftBay(), bay ) * 0.5 * Building.ParapetColumnThickess;
						}

						double xRight = chamferEnd;
						if ( !bay.IsRightCornerBay() )
						{
							xRight += Bay.CompareParapetHeight( bay, bay.GetRightBay() ) * 0.5 * Building.ParapetColumnThickess;
						}

						if ( Comparer.AreApproxEqual( baseHeight, prevParapetHeight ) )
						{
							wall.RemoveAt( wall.Count - 1 );
						}
						else
						{
							wall.Add( new Point2D( xRight, baseHeight ) );
						}
						wall.Add( new Point2D( xLeft, baseHeight ) );

						prevParapetHeight = baseHeight;
					}
				}
			}
			else
			{
				wall.Add( new Point2D( right, baseHeight ) );
				wall.Add( new Point2D( left, baseHeight ) );
			}

			// The contour is closed at ground level on the left. The first point is (Right, 0), so
			// callers can rely on the first point and the last point being on the ground.
			wall.Add( new Point2D( left, 0 ) );

			return wall;
		}

		/// <summary>
		/// Return the wall contour minus the slope up to the roof.
		/// </summary>
		public override Polygon2D GetWallContourUpToRoof()
		{
			Polygon2D wall = new Polygon2D();

			double left = Left;
			double right = Right;
			double baseHeight = EffectiveEaveHeight;

			wall.Add( new Point2D( right, 0 ) );
			wall.Add( new Point2D( right, baseHeight ) );
			wall.Add( new Point2D( left, baseHeight ) );
			wall.Add( new Point2D( left, 0 ) );

			return wall;
		}

		/// <summary>
		/// Return the top part of the wall contour, without the bottom points, as a polyline.
		/// </summary>
		public Polyline2D GetParapetContour()
		{
			Polyline2D polyline = new Polyline2D();
			Polygon2D polygon = GetWallContour();
			// This skips the first point and the last point of the wall contour.
			for ( int i = 1; i < polygon.Count - 1; i++ )
			{
				polyline.Add( polygon[ i ] );
			}

			return polyline;
		}

		/// <summary>
		/// Return the parapet contour minus the little parts of the bottom line to the left and right.
		/// </summary>
		public Polyline2D GetParapetContourWithoutSides()
		{
			Polyline2D polyline = new Polyline2D();
			double left = Left;
			double right = Right;
			double baseHeight = EffectiveEaveHeight;

			if ( IsParapet )
			{
				double prevParapetHeight = 0;

				IList<Bay> bays = Bays;
				double chamferStart = right;
				double chamferEnd = right;
				// Only the left end point of the eave-height run on the right is emitted, so the
				// line starts where the parapet steps up.
				if ( ParapetEndBayIndex.HasValue && ParapetEndBayIndex.Value < bays.Count - NrOfRightInsetBays - 1 )
				{
					Bay bay = null;
					for ( int i = bays.Count - NrOfRightInsetBays - 1; i > EffectiveParapetEndBayIndex; i-- )
					{
						bay = bays[ i ];

						chamferEnd = chamferStart;
						chamferStart -= bay.Width;
					}

					prevParapetHeight = baseHeight;

					double xLeft = chamferStart;
					// bay is the last one visited in the loop above. The loop runs at least once
					// because of the enclosing condition.
					if ( !bay.IsLeftCornerBay() )
					{
						xLeft += Bay.CompareParapetHeight( bay.GetLeftBay(), bay ) * 0.5 * Building.ParapetColumnThickess;
					}

					polyline.Add( new Point2D( xLeft, prevParapetHeight ) );
				}

				double xLeftPrev = chamferStart;
				double xRightPrev = chamferEnd;
				for ( int i = EffectiveParapetEndBayIndex; i >= EffectiveParapetStartBayIndex; i-- )
				{
					Bay bay = bays[ i ];

					chamferEnd = chamferStart;
					chamferStart -= bay.Width;

					xLeftPrev = chamferStart;
					if ( !bay.IsLeftCornerBay() )
					{
						xLeftPrev += Bay.CompareParapetHeight( bay.GetLeftBay(), bay ) * 0.5 * Building.ParapetColumnThickess;
					}

					xRightPrev = chamferEnd;
					if ( !bay.IsRightCornerBay() )
					{
						xRightPrev += Bay.CompareParapetHeight( bay, bay.GetRightBay() ) * 0.5 * Building.ParapetColumnThickess;
					}

					if ( Comparer.AreApproxEqual( bay.ParapetHeight, prevParapetHeight ) )
					{
						polyline.RemoveAt( polyline.Count - 1 );
					}
					else
					{
						polyline.Add( new Point2D( xRightPrev, bay.ParapetHeight ) );
					}
					polyline.Add( new Point2D( xLeftPrev, bay.ParapetHeight ) );

					prevParapetHeight = bay.ParapetHeight;
				}

				// The line ends with one point at eave height below the leftmost parapet bay, not
				// with the full left run.
				if ( ParapetStartBayIndex.HasValue && ParapetStartBayIndex.Value > NrOfLeftInsetBays )
				{
					prevParapetHeight = baseHeight;
					polyline.Add( new Point2D( xLeftPrev, prevParapetHeight ) );
				}
			}

			return polyline;
		}

		/// <summary>
		/// Get the maximum wall parapet height.
		/// </summary>
		public override double GetParapetMaxAllowableHeight()
		{
			double result;

			// When the parapet is not stepped and continues onto a neighbouring wall, the limit is
			// measured from the roof peak instead of the eave.
			if ( !IsParapetStepped() && ( RelativeLeftWall.LastNonInsetBay.IsParapet || RelativeRightWall.FirstNonInsetBay.IsParapet ) )
			{
				result = Building.GetRoofPeakPosition().Y + 1.8288000000000002;
			}
			else
			{
				result = EffectiveEaveHeight + 1.8288000000000002;
			}

			return result;
		}

		/// <summary>
		/// Get the minimum distance between a framed opening and a baye edge.
		/// </summary>
		public override double GetFramedOpeningMinDistanceToBayEdge()
		{
			return 0.3048;
		}

		/// <summary>
		/// Indicates whether or not the side wall has any bays with no openings.
		/// </summary>
		/// <returns></returns>
		public override bool HasBayWithNoOpenings()
		{
			bool hasBayWithNoOpenings = false;
			foreach ( SideWallBay bay in SideWallBays )
			{
				// Inset bays are ignored.
				if ( !bay.IsInset && !bay.HasOpenings() )
				{
					hasBayWithNoOpenings = true;
					break;
				}
			}

			return hasBayWithNoOpenings;
		}

		/// <summary>
		/// Returns the allowed girt location types for a side wall.
		/// </summary>
		/// <returns>The allowed girt location types.</returns>
		public override GirtLocationType[] GetValidGirtLocationTypes()
		{
			return new GirtLocationType[] { GirtLocationType.PartiallyDefined, GirtLocationType.IntervalSpacing };
		}

		/// <summary>
		/// Returns a list of possible constraining points, e.g. points around which the user might like to
		/// position things.
		/// </summary>
		/// <returns>The constraining points.</returns>
		public override List<ConstrainingPoint> GetConstrainingPoints()
		{
			List<ConstrainingPoint> points = base.GetConstrainingPoints();

			if ( Building.HasSkirt )
			{
				if ( NrOfLeftInsetBays > 0 )
				{
					points.Add( new ConstrainingPoint( new Point2D( 0, Building.SkirtElevation + 0.6096 ), this ) );
					points.Add( new ConstrainingPoint( new Point2D( Left, Building.SkirtElevation + 0.6096 ), this ) );
				}

				if ( NrOfRightInsetBays > 0 )
				{
					points.Add( new ConstrainingPoint( new Point2D( Right, Building.SkirtElevation + 0.6096 ), this ) );
					points.Add( new ConstrainingPoint( new Point2D( Building.Length, Building.SkirtElevation + 0.6096 ), this ) );
				}
			}

			return points;
		}

		/// <summary>
		/// Returns whether the values of the given SideWalls are the same.
		/// </summary>
		/// <param name="a">The first side wall.</param>
		/// <param name="b">The second side wall.</param>
		public static bool AreValuesEqual( SideWall a, SideWall b )
		{
			bool result = Wall.AreValuesEqual( a, b ) && a.WindFramingType == b.WindFramingType &&
				Comparer.AreApproxEqual( a.EaveHeight, b.EaveHeight );

			return result;
		}

		/// <summary>
		/// Set the given eave extension for all bays.
		/// </summary>
		/// <param name="value">Eave extension.</param>
		public void SetEaveExtensionForAllBays( double value )
		{
			AssertWritable();

			SideWallBay[] bays = SideWallBays;
			foreach ( SideWallBay bay in bays )
			{
				bay.EaveExtension = value;
			}
		}

		/// <summary>
		/// Return the maximum bay eave extension for this wall.
		/// </summary>
		public double GetMaxEaveExtension()
		{
			// The result is never below 0, even if every extension is negative. An empty wall
			// gives 0.
			double maxEaveExtension = 0;

			foreach ( SideWallBay bay in SideWallBays )
			{
				if ( bay.EffectiveEaveExtension > maxEaveExtension )
				{
					maxEaveExtension = bay.EffectiveEaveExtension;
				}
			}

			return maxEaveExtension;
		}

		/// <summary>
		/// Return the minimum allowable eave height for this wall or any of its bays.
		/// </summary>
		public double GetMinEaveHeight()
		{
			double minEaveHeight;
			if ( Side == Side.Front )
			{
				// The front wall uses a fixed lower limit. The back wall defers to the building's
				// low-eave minimum. Any bay can then raise the limit.
				minEaveHeight = 2.7432000000000003;
			}
			else
			{
				minEaveHeight = Building.GetMinLowEaveHeight();
			}

			foreach ( SideWallBay bay in SideWallBays )
			{
				double minBayEaveHeight = bay.GetMinEaveHeight();
				if ( minBayEaveHeight > minEaveHeight )
				{
					minEaveHeight = minBayEaveHeight;
				}
			}

			return minEaveHeight;
		}

		/// <summary>
		/// Are all bay eave extension values the same for all bays?
		/// </summary>
		/// <returns></returns>
		public bool AreAllBayEaveExtensionsEqual()
		{
			bool areAllEaveExtensionsEqual = true;

			SideWallBay[] bays = SideWallBays;

			// A wall without bays counts as all equal.
			if ( bays.Length > 0 )
			{
				double eaveExtension = bays[ 0 ].EaveExtension;

				for ( int i = 1; i < bays.Length; i++ )
				{
					if ( !Comparer.AreApproxEqual( eaveExtension, bays[ i ].EaveExtension ) )
					{
						areAllEaveExtensionsEqual = false;
						break;
					}
				}
			}

			return areAllEaveExtensionsEqual;
		}

		/// <summary>
		/// Returns whether the given bay is sheeted on both sides.
		/// </summary>
		/// <param name="bay">Bay to check.</param>
		public override bool IsSheetedCornerBay( Bay bay )
		{
			int index = -1;

			if ( Side == Side.Front )
			{
				for ( int i = 0; i < Building.RoofBays.Count; i++ )
				{
					RoofBay roofBay = Building.RoofBays[ i ];
					if ( roofBay.FrontBay == bay )
					{
						index = i;
						break;
					}
				}
			}
			else
			{
				for ( int i = 0; i < Building.RoofBays.Count; i++ )
				{
					RoofBay roofBay = Building.RoofBays[ i ];
					if ( roofBay.BackBay == bay )
					{
						index = i;
						break;
					}
				}
			}

			// The index is in roof order. A bay that is not found gives -1, and the result is then
			// true only when the compared count is -1.
			bool result = ( index == Building.NrOfLeftInsetBays || index == Building.RoofBays.Count - 1 - Building.NrOfRightInsetBays );
			return result;
		}

		/// <summary>
		/// Prevents the parapet start and end bay indices from pointing at inset bays on the side wall.
		/// </summary>
		public void UpdateParapetStartEndBayIndices()
		{
			int nrOfLeftInsetBays = NrOfLeftInsetBays;
			int nrOfRightInsetBays = NrOfRightInsetBays;

			// A start index inside the left insets is cleared, so EffectiveParapetStartBayIndex
			// falls back to its default.
			if ( ParapetStartBayIndex.HasValue && ParapetStartBayIndex.Value < nrOfLeftInsetBays )
			{
				ParapetStartBayIndex = null;
			}
			// An end index that lies inside the left insets leaves no parapet bay at all, so the
			// parapet is switched off.
			if ( ParapetEndBayIndex.HasValue && ParapetEndBayIndex.Value < nrOfLeftInsetBays )
			{
				IsParapet = false;
				ParapetEndBayIndex = null;
			}
			// A start index beyond the right insets also leaves no parapet bay.
			if ( ParapetStartBayIndex.HasValue && ParapetStartBayIndex.Value > BayCount - 1 - nrOfRightInsetBays )
			{
				IsParapet = false;
				ParapetStartBayIndex = null;
			}
			if ( ParapetEndBayIndex.HasValue && ParapetEndBayIndex.Value > BayCount - 1 - nrOfRightInsetBays )
			{
				ParapetEndBayIndex = null;
			}
		}

		/// <summary>
		/// Notify subscribers whenever the eave height of this wall is changed.
		/// </summary>
		protected virtual void OnEaveHeightChanged()
		{
			if ( EaveHeightChanged != null )
			{
				EaveHeightChanged( this, null );
			}
		}

		/// <summary>
		/// Subscribe to relevant events that happen in the building.
		/// </summary>
		protected override void SubscribeToEvents()
		{
			base.SubscribeToEvents();

			if ( Building != null )
			{
				// These handlers keep the CanopyChanged subscriptions in step with roof bays as
				// they are added, replaced or removed. Only this wall's side of each roof bay is
				// watched.
				Building.RoofBays.Added += RoofBays_Added;
				Building.RoofBays.Set += RoofBays_Set;
				Building.RoofBays.Removed += RoofBays_Removed;

				foreach ( RoofBay roofBay in Building.RoofBays )
				{
					if ( Side == Side.Front )
					{
						roofBay.FrontBay.CanopyChanged += Bay_CanopyChanged;
					}
					else
					{
						roofBay.BackBay.CanopyChanged += Bay_CanopyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Determines the bay's width.
		/// </summary>
		internal double GetBayWidth( SideWallBay bay )
		{
			RoofBay roofBay = bay.RoofBay;

			IList<RoofBay> roofBays = Building.RoofBays;
			// The last roof bay takes whatever length remains, so the bay widths always sum to the
			// wall width. For example, length 30 with earlier bays of 10 and 12 gives the last bay
			// 8.
			if ( roofBays[ roofBays.Count - 1 ] == roofBay )
			{
				double width = Width;

				for ( int i = 0; i < roofBays.Count - 1; i++ )
				{
					width -= roofBays[ i ].Width;
				}

				return width;
			}
			else
			{
				return bay.Width;
			}
		}

		private void RoofBays_Added( object sender, int index, RoofBay item )
		{
			if ( Side == Side.Front )
			{
				item.FrontBay.CanopyChanged += Bay_CanopyChanged;
			}
			else
			{
				item.BackBay.CanopyChanged += Bay_CanopyChanged;
			}
		}

		private void RoofBays_Set( object sender, int index, RoofBay oldItem, RoofBay newItem )
		{
			if ( Side == Side.Front )
			{
				oldItem.FrontBay.CanopyChanged -= Bay_CanopyChanged;
				newItem.FrontBay.CanopyChanged += Bay_CanopyChanged;
			}
			else
			{
				oldItem.BackBay.CanopyChanged -= Bay_CanopyChanged;
				newItem.BackBay.CanopyChanged += Bay_CanopyChanged;
			}
		}

		private void RoofBays_Removed( object sender, int index, RoofBay item )
		{
			if ( Side == Side.Front )
			{
				item.FrontBay.CanopyChanged -= Bay_CanopyChanged;
			}
			else
			{
				item.BackBay.CanopyChanged -= Bay_CanopyChanged;
			}
		}

		private void Bay_CanopyChanged( object sender, EventArgs e )
		{
			OnBayCanopyChanged();
		}

		#endregion

		#region Public instance events

		/// <summary>
		/// Event indicating that the eave height of the wall changed.
		/// </summary>
		[field: NonSerialized()]
		public event System.EventHandler EaveHeightChanged;

		#endregion
		
		#region Public instance methods: Interface: IGraphCloneable

		public override IGraphCloneable GraphClone( GraphCloneContext context )
		{
			// The clone is registered before CopyFrom, so references back to this wall inside the
			// graph resolve to the same clone instead of recursing.
			SideWall clone = (SideWall) context.GetClone( this );
			if ( clone == null )
			{
				clone = new SideWall();
				context.RegisterClone( this, clone );
				clone.CopyFrom( this, context );
			}
			return clone;
		}

		/// <summary>
		/// Make this side wall a copy of another side wall.
		/// </summary>
		/// <param name="from">SideWall object from which the values are copied.</param>
		/// <param name="context"></param>
		public virtual void CopyFrom( SideWall from, GraphCloneContext context )
		{
			// The fields are copied directly, bypassing the EaveHeight setter, so copying does not
			// raise events or change the opposite wall.
			this.windFramingType = from.windFramingType;
			this.eaveHeight = from.eaveHeight;

			base.CopyFrom( from, context );
		}

		#endregion

		#region Public instance methods: Interface: IRevisionable

		/// <summary>
		/// Return a clone of the current revision, including all owned
		/// revisionable children.
		/// </summary>
		/// <returns>Revision clone.</returns>
		public override IRevisionable CreateNewRevision()
		{
			SideWall clone = new SideWall();
			clone.CopyFrom( this, new GraphCloneContext() );
			// A revision starts writable even when the source is read-only.
			clone.SetIsReadOnly( false, true );

			return clone;
		}

		#endregion

		public override bool UsesDefaultGirt
		{
			get
			{
				// This counts as the default only for one partially defined girt at this exact
				// position, within approximate tolerance.
				return GirtLocationType == GirtLocationType.PartiallyDefined && GirtLocations.Count == 1 &&
					Comparer.AreApproxEqual( GirtLocations[ 0 ], 2.2351898400000003 );
			}
		}

		#region Private instance fields

		private double eaveHeight;
		private bool updating;
		private WindFramingType windFramingType = WindFramingType.PanelShear;

		#endregion

		/// <summary>
		/// XML element and attribute names.
		/// </summary>
		internal class XmlElement
		{
			public const string SideWallType = "SideWall";
			public const string WindFramingType = "WindFramingType";
			public const string EaveHeight = "EaveHeight";
		}
	}
}
