using System;
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Math;
using ALTENOR.ComponentModel;
using System.Collections;
using WW.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using WW.Math.Geometry;

namespace ALTENOR.Data {
	/// <summary>
	/// Represents an end wall of the building.
	/// </summary>
	[Serializable]
	public class EndWall : ALTENOR.Data.Wall, System.Runtime.Serialization.IDeserializationCallback {
		private EndWallCondition endWallCondition = EndWallCondition.BearingFrame;
		private ActiveList<EndWallBay> bays = new ActiveList<EndWallBay>();
		private double gableExtension;
        [field: NonSerialized]
        public event EventHandler BayCreationStarted;
        [field: NonSerialized]
        public event EventHandler BayCreationEnded;


        #region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EndWall() {
		}

		/// <summary>
		/// Constructor initialising the object based on the specified parameters.
		/// </summary>
		/// <param name="building"></param>
		/// <param name="side"></param>
		public EndWall( Building building, Side side ): base( building, side ) {
		}
		#endregion


		#region Properties
		#region Basic
		/// <summary>
		/// The frame condition of the end wall.
		/// </summary>
		public EndWallCondition EndWallCondition {
			get { return endWallCondition; }
			set {
				AssertWritable();
				endWallCondition = value;
				OnModified();
			}
		}

		[PropertyQuantity( Quantity.Length )]
		public override double Width { 
			get { return Building.Width; } 
		}

		public bool HasBearingFrame{
			get { return endWallCondition == EndWallCondition.BearingFrame; }
		}
		#endregion


		#region Collections
		[XmlIgnore]
		public override IList<Bay> Bays {
			get {
				// This returns a new list on each call, so changes to it do not affect the wall's
				// bays. Use EndWallBays to edit them.
				List<Bay> baysList = new List<Bay>( EndWallBays.ToArray() );
				return baysList; 
			}
		}

		public ActiveList<EndWallBay> EndWallBays {
			get {
				return bays;
			}
		}
		#endregion
	


		#region Roof
        /// <summary>
        /// Maximum relative eave extension for the left wall
        /// </summary>
        [Browsable(false)]
        public double LeftMaxEaveExtension {
            get {
                // The left and right ends of this wall face opposite side walls depending on which
                // end of the building it is. The right wall sees the front wall on its left.
                if (Side == Side.Left) 
                    return Building.BackWall.GetMaxEaveExtension();
                else
                    return Building.FrontWall.GetMaxEaveExtension();
            }
        }

        /// <summary>
        /// Maximum relative eave extension for the right wall
        /// </summary>
        [Browsable(false)]
        public double RightMaxEaveExtension {
            get {
                if (Side == Side.Left)
                    return Building.FrontWall.GetMaxEaveExtension();
                else
                    return Building.BackWall.GetMaxEaveExtension();
            }
        }

        [Browsable(false)]
        public override double RoofLeft {
            get {
                // The roof overhangs past x = 0 by the eave extension, which gives a negative
                // start.
                return -LeftMaxEaveExtension;
            }
        }

        [Browsable(false)]
        public override double RoofRight {
            get {
                return Width + RightMaxEaveExtension;
            }
        }
		#endregion


		#region Gable
		[PropertyQuantity( Quantity.Length )]
        [Browsable(false)]
        public override double Left {
			get { return 0.0d; }
		}

		[PropertyQuantity( Quantity.Length )]
        [Browsable(false)]
        public override double Right {
			get { return Width; }
		}

		/// <summary>
		/// The gable extension of the end wall.
		/// </summary>
		[PropertyQuantity( Quantity.Length )]
		public double GableExtension{
			get { return gableExtension; }
			set {
				AssertWritable();
				// An equal value returns early, so no Modified event is raised.
				if( gableExtension == value )
					return;

				gableExtension = value;
				OnModified();
			}
		}

		/// <summary>
		/// The gable extension, or zero when the end wall is a parapet.
		/// </summary>
		[Browsable( false )]
		[PropertyQuantity( Quantity.Length )]
		public double EffectiveGableExtension {
			// A parapet wall never extends its gable.
			get { return( IsParapet ? 0 : gableExtension ); }
		}
        #endregion


        #region Roof Slope
        public double RoofSlopeLeft {
            get {
                if (Side == Side.Left)
                    return Building.EffectiveBackRoofSlope;
                else
                    return Building.EffectiveFrontRoofSlope;
            }
        }

        public double RoofSlopeRight {
            get {
                if (Side == Side.Left)
                    return Building.EffectiveFrontRoofSlope;
                else
                    return Building.EffectiveBackRoofSlope;
            }
        }
        #endregion


		#region Non-Inset Bays
		/// <summary>
		/// Returns the wall bay just inside the left corner bay in the wall.
		/// </summary>
		public override Bay FirstNonInsetBay {
			get { return bays[FirstNonInsetBayIndex]; }
		}

		/// <summary>
		/// Returns the wall bay just inside the right corner bay in the wall.
		/// </summary>
		public override Bay LastNonInsetBay {
			get { return bays[LastNonInsetBayIndex]; }
		}

		/// <summary>
		/// Returns the first (zero based) index of the first non-inset bay in the current wall.
		/// </summary>
		public override int FirstNonInsetBayIndex {
			get { return 0; }
		}

		/// <summary>
		/// Returns the last (zero based) index of the last non-inset bay in the current wall.
		/// </summary>
		public override int LastNonInsetBayIndex {
			get { return bays.Count - 1; }
		}

        public override int BayCount {
            get {
                return bays.Count;
            }
        }
		#endregion
		#endregion


		#region Methods
		/// <summary>
		/// Programatically creates the initial bays to fit the wall size. When this method
		/// runs, all default values used to create the initial bays should be set, including
		/// data set via the WallBayDefaults property. Default behaviour sets the bay width
		/// based on the wall width.
		/// </summary>
		public void CreateInitialBays(){
			// Listeners are told before the existing bays are cleared and again after the new set
			// is built, so they can treat the rebuild as one batch of Added events.
			OnBayCreationStarted();

			bays.Clear();
			// Walls up to this width get a single bay that spans the whole width.
			if( Width <= 4.8768100000d ){
				EndWallBay bay = new EndWallBay( Width );
				bays.Add( bay );
			}else{
				// The two end bays are each this much wider than the typical bay, so it comes off
				// the width before the rest is divided. For example, a width of 20.0 gives a
				// centre width of 19.3904.
				double centerWidth = Width - 0.6096;
				double bayCount = centerWidth / 6.096;
				double nrWallBays;
				
				if( bayCount <= 3.0d ){
					nrWallBays = 3.0d;
				}else{
					// Only an odd count is kept, so there is always a centre bay (see
					// IsCenterBay). For example, a bayCount of 3.18 truncates 1.59 to 1, which
					// gives 3 bays.
					nrWallBays = System.Math.Truncate( bayCount / 2 ) * 2 + 1;
				}

				double typicalWidth = centerWidth / nrWallBays;

				// If an end bay would come out wider than this limit, two more bays are added.
				// This keeps the count odd. For example, 19.3904 / 3 = 6.4635, and adding 0.3048
				// gives 6.768, which is over the limit, so there are 5 bays of 3.878.
				if( typicalWidth + 0.3048d > 6.096010d )
					nrWallBays += 2;
				typicalWidth = centerWidth / nrWallBays;

				for( int i = 0; i < nrWallBays; i++ ){
					// Only the first and last bays get the extra width. The bays always sum back
					// to Width: 5 × 3.878 + 0.6096 = 20.0.
					if( i == 0 || i == ( nrWallBays - 1 )){
						bays.Add( new EndWallBay( typicalWidth + 0.3048d ));
					}else{
						bays.Add( new EndWallBay( typicalWidth ));
					}
				}
			}

			OnBayCreationEnded();
		}

		/// <summary>
		/// Retrieves the combined roof area of the end wall (as measured by the end
		/// wall roof)
		/// </summary>
		/// <returns>Combined roof area of the end wall.</returns>
		public override double GetArea() {
			// construct end wall profile			
			Polygon2D profile = new Polygon2D( Building.GetRoofContour( false, 0 ));
			// The roof contour has no ground points, so the two eave corners at y = 0 are added to
			// close the outline.
			double halfBuildingWidth = 0.5 * Building.Width;
			profile.Insert( 0, new Point2D( -halfBuildingWidth, 0.0d ));
			profile.Add( new Point2D( halfBuildingWidth, 0.0d ));

			// The winding of the contour depends on the roof's direction, so the absolute value is
			// taken to make the area positive either way.
			return System.Math.Abs( profile.GetArea());
		}

		/// <summary>
		/// Calculates the end wall length based on the specified width of a typical wholegoods panel, and
		/// the addition length to add to each panel to account for overlaps.
		/// </summary>
		/// <param name="panelWidth">The wholegoods panel width.</param>
		/// <param name="panelExtraLength">The extra overlap length per panel.</param>
		/// <returns>The combined wall length of all the panels for this end wall.</returns>
		public override double GetPanelLength(double panelWidth, double panelExtraLength) {
			// The roof contour is centred on the building, so x runs from -halfBuildingWidth to
			// +halfBuildingWidth.
			Polyline2D profile = Building.GetRoofContour( false, 0 );
			double halfBuildingWidth = .5 * Building.Width;

			// if the left eave height is lower than the right eave height, flip the roof contour so that the panels are
			// always calculated from a lower eave up to the roof peak and down from the roof peak to the higher eav
			if( this.Building.BackWall.EffectiveEaveHeight < this.Building.FrontWall.EffectiveEaveHeight ){
				Polyline2D flippedProfile = new Polyline2D( profile.Count );
				for( int i = profile.Count - 1; i >= 0; --i ){
					Point2D position = profile[ i ];
					// The points are mirrored about the centre and taken in reverse order. This
					// keeps the profile running left to right after the flip.
					flippedProfile.Add( new Point2D( -position.X, position.Y ));
				}
				profile = flippedProfile;
			}
					
			double leftLimit = -halfBuildingWidth;
			double rightLimit = leftLimit + panelWidth;
			double length = 0.0;
			// panelWidth must be positive, or the limits never advance. The last panel may run
			// past the right edge, and it is still counted at full length with its overlap. For
			// example, a width of 10 with panels of 3 gives 4 panels.
			while( leftLimit < halfBuildingWidth ){
				// calculate the roof points between the specified limits
				Polyline2D roofPoints = Building.GetRoofPoints( leftLimit, rightLimit, profile );

				// calculate the length of each individual panel with the extra overlap length, and
				// add it to the total length to return
				double panelHeight = Building.GetRoofPeakHeight( roofPoints );
				length += panelHeight + panelExtraLength;

				// advance the limits for the next iteration
				leftLimit = rightLimit;
				rightLimit += panelWidth;
			}

			return length;
		}

		/// <summary>
		/// Returns a polygon consisting of end wall elevation of the current end wall
		/// that is not sheeted - based on whether the wall shows sheeting, and the
		/// sheeting top of each bay as and it would appear in the elevation.
		/// </summary>
		/// <returns></returns>
		public override List<Polygon2D> GetUnsheetedWallContours() {
			List<Polygon2D> contours = new List<Polygon2D>();

			// When the wall shows sheeting, only the bay openings are reported. Otherwise the
			// whole elevation up to the roof counts as unsheeted.
			if( Building.ShowWallSheeting( this )){
				contours = GetBayElevationContours( contours );
			}else{
				// define the roof/wall piece
				Polyline2D roofPoints = Building.GetRoofContour( false, 0 );
				Matrix3D transform;
				// The left wall is seen with its points reversed, and the right wall is mirrored
				// in x. In both cases the polyline runs from x = Width down to x = 0, which is
				// what the asserts below check.
				if( Side == Data.Side.Left ){
					transform =
						WW.Math.Transformation3D.Translation( .5 * Building.Width, 0.0 );
					roofPoints.Reverse();
				}else{
					transform =
						WW.Math.Transformation3D.Translation( .5 * Building.Width, 0.0 ) *
						WW.Math.Transformation3D.Scaling( -1.0, 1.0 );
				}

				for( int i = 0; i < roofPoints.Count; ++i ){
					roofPoints[ i ] = transform.Transform( roofPoints[ i ] );
				}

				System.Diagnostics.Debug.Assert( Comparer.AreApproxEqual( roofPoints[ 0 ].X, this.Width ));
				System.Diagnostics.Debug.Assert( Comparer.AreApproxEqual( roofPoints[ roofPoints.Count - 1 ].X, 0.0 ));

				double top = 0.0;

				Polygon2D unsheetedRoofPiece = new Polygon2D();
				// The roof points are closed at ground level at both ends to form a polygon.
				unsheetedRoofPiece.Add( new Point2D( this.Building.Width, top ));
				unsheetedRoofPiece.AddRange( roofPoints );
				unsheetedRoofPiece.Add( new Point2D( 0.0, top ));
	
				contours.Add( unsheetedRoofPiece );
			}

			return contours;
		}

		/// <summary>
		/// Builds a 2D polygon consisting of the end wall contour.
		/// </summary>
		/// <returns>The end wall contour polygon.</returns>
		public override Polygon2D GetWallContour() {
			Polygon2D wallContour = new Polygon2D();
			if( IsParapet ){
				double left = this.Left;
				double right = this.Right;

				wallContour.Add( new Point2D( right, 0.0 ));
				GetRoofIntersection( wallContour, false );
				wallContour.Add( new Point2D( left, 0.0 ));

				// add the parapet portion of the end wall
				IList<Bay> bayList = this.Bays;
				
				// get the starting point of the parapet wall
				double leftBayPos = 0;
				double rightBayPos = 0;

				// This walks past the bays before the parapet so that rightBayPos ends at the left
				// edge of the first parapet bay.
				for( int i = 0; i < EffectiveParapetStartBayIndex; ++i ){
					Bay bay = bayList[ i ];
					leftBayPos = rightBayPos;
					rightBayPos = leftBayPos + bay.Width;
				}

				for( int i = EffectiveParapetStartBayIndex; i <= EffectiveParapetEndBayIndex; ++i ){
					Bay bay = bayList[ i ];
					leftBayPos = rightBayPos;
					rightBayPos = leftBayPos + bay.Width;
					
					Polygon2D parapetWall = new Polygon2D( 4 );
					
					// get the left and right positions of the parapet wall
					double leftMostPoint = leftBayPos;
					// A corner bay extends out by the adjoining side wall's eave extension. An
					// inner bay is shifted by half the parapet column thickness, scaled by how its
					// parapet compares with its neighbour's.
					if( bay.IsLeftCornerBay() ){
						leftMostPoint -= (( SideWallBay )RelativeLeftWall.LastNonInsetBay ).EaveExtension;
					}else{
						leftMostPoint += .5f * Building.ParapetColumnThickess * Bay.CompareParapetHeight( bay.GetLeftBay(), bay );
					}

					double rightMostPoint = rightBayPos;
					if( bay.IsRightCornerBay() ){
						rightMostPoint += (( SideWallBay )RelativeRightWall.FirstNonInsetBay ).EaveExtension;
					}else{
						rightMostPoint += .5f * Building.ParapetColumnThickess * Bay.CompareParapetHeight( bay, bay.GetRightBay() );
					}

					// add the points of the parapet wall
					parapetWall.Add( new Point2D( rightMostPoint, 0.0 ));
					parapetWall.Add( new Point2D( rightMostPoint, bay.ParapetHeight ));
					parapetWall.Add( new Point2D( leftMostPoint, bay.ParapetHeight ));
					parapetWall.Add( new Point2D( leftMostPoint, 0.0 ));

					// Each bay's parapet rectangle is merged into the growing outline. Only the
					// first polygon of the union result is kept.
					wallContour = Polygon2D.GetUnion( new Polygon2D[]{ wallContour }, new Polygon2D[]{ parapetWall }, 1e-05 )[ 0 ];
				}
				
				// merge all the seperate vertical segments that occur when the parapet walls meet up
				wallContour = Drawing.GeoUtil.MergeParallelSegments( wallContour );

				// place wall contour polygon in proper order (start with the left most point)
				// first find the left most point
				Vector2D descending = new Vector2D( -1.0, 1.0 );
				int leftMostPointIndex = 0;
				double leftMostPointValue = Vector2D.DotProduct( descending, ( Vector2D )wallContour[ 0 ]);
				for( int i = 1; i < wallContour.Count; ++i ){
					Point2D pnt = wallContour[ i ];
					double pntValue = Vector2D.DotProduct( descending, ( Vector2D )pnt );
					if( pntValue < leftMostPointValue ){
						leftMostPointValue = pntValue;
						leftMostPointIndex = i;
					}
				}

				// now arrange the polygon so that it starts with the left most point
				Polygon2D proper = new Polygon2D( wallContour.Count );
				for( int i = leftMostPointIndex; i < wallContour.Count; ++i ){
					proper.Add( wallContour[ i ]);
				}
				for( int i = 0; i < leftMostPointIndex; ++i ){
					proper.Add( wallContour[ i ]);
				}
				wallContour = proper;
			}else{
				wallContour = GetWallContourUpToRoof();
			}
			
			return wallContour;
		}
		#endregion

		#region Wall Contours, Roof Intersection, Area
		/// <summary>
		/// Builds a 2D polyline consisting of the wall intersection with the roof (unextended).
		/// </summary>
		/// <returns>The roof intersection 2D polyline.</returns>
		public override Polygon2D GetWallContourUpToRoof() {
			Polygon2D shape = new Polygon2D();
			double left = Left;
			double right = Right;
			
			shape.Add( new Point2D( right, 0.0 ));
			GetRoofIntersection( shape, false );
			shape.Add( new Point2D( left, 0.0 ));
			
			return shape;
		}

		/// <summary>
		/// Returns the inner points of the wall contour, leaving out its first point and its last two points.
		/// </summary>
		/// <returns>The parapet contour polyline.</returns>
		public Polyline2D GetParapetContour() {
			Polyline2D parapetContour = new Polyline2D();
			Polygon2D wallContour = GetWallContour();

			// This skips the first point and the last two points of the wall contour. A contour
			// with three points or fewer gives an empty polyline.
			for( int i = 1; i < wallContour.Count - 2; ++i ){
				parapetContour.Add( wallContour[ i ]);
			}

			return parapetContour;
		}

		/// <summary>
		/// Builds a 2D polyline consisting of the wall intersection with the roof (with
		/// the option of first extending the wall).
		/// </summary>
		/// <param name="applyExtensions">Check to apply wall extensions.</param>
		/// <returns>The roof intersection Polyline2D.</returns>
		public override Polyline2D GetRoofIntersection( bool applyExtensions ) {
			Polyline2D roofIntersection = new Polyline2D();
			GetRoofIntersection( roofIntersection, applyExtensions );

			return roofIntersection;
		}

		/// <summary>
		/// Builds a 2D polyline consisting of the wall intersection with the roof.
		/// </summary>
		/// <param name="roofIntersection">The Polyline2D that will be populated
		/// with the roof intersection.</param>
		public override void GetRoofIntersection( IList<Point2D> roofIntersection, bool applyExtensions ) {
			int roofBayIndex;
			// This picks the roof bay whose profile forms this gable, which is the first bay
			// inside the inset bays at this end of the building.
			if( Side == Side.Left )
				roofBayIndex = Building.NrOfLeftInsetBays;
			else
				roofBayIndex = Building.RoofBays.Count - 1 - Building.NrOfRightInsetBays;

            Polyline2D roofContour = Building.GetRoofContour( roofBayIndex, applyExtensions );

			if( Side == Side.Left ){
				// The roof contour is centred on the building. Translating by half the width moves
				// it to wall coordinates from 0 to Width. The left wall reads it backwards, and
				// the right wall mirrors it in x, so both start at x = Width.
				Matrix3D archTransform = Transformation3D.Translation( .5 * Building.Width, 0.0 );

				for( int i = roofContour.Count - 1; i >= 0; --i )
					roofIntersection.Add( archTransform.Transform( roofContour[ i ]));
			}else{
				Matrix3D archTransform =
					Transformation3D.Translation( .5 * Building.Width, 0.0 ) *
					Transformation3D.Scaling( -1.0, 1.0 );

				for( int i = 0; i < roofContour.Count; ++i ){
					roofIntersection.Add( archTransform.Transform( roofContour[ i ]));
				}
			}				
		}

		/// <summary>
		/// Returns a polyline consisting of the roof intersection points for this end wall.
		/// </summary>
		/// <returns>The roof intersection polyline.</returns>
		public override Polyline2D GetRoofIntersection(){
            double leftEaveHeight = Building.BackWall.EffectiveEaveHeight;
			double rightEaveHeight = Building.FrontWall.EffectiveEaveHeight;
			double leftSlope;
			double rightSlope;
			
			if( Side == Side.Left ){
				leftSlope = Building.BackRoofSlope;
				rightSlope = Building.FrontRoofSlope;
			}else{
				// the roof intersection for the right wall has the roof slopes and eave points flipped
				double eaveHeight = leftEaveHeight;
				leftEaveHeight = rightEaveHeight;
				rightEaveHeight = eaveHeight;

				leftSlope = Building.FrontRoofSlope;
				rightSlope = Building.BackRoofSlope;
			}

			Polyline2D roofIntersection;
            if (Building.IsSingleSlope(Building.FrameProfile))
            {
				roofIntersection = new Polyline2D( new Point2D[]{
					new Point2D( Left, leftEaveHeight ),
					new Point2D( Right, rightEaveHeight ),
				});
			}else{
				Point2D p1 = new Point2D( Left, leftEaveHeight ),
					p2 = new Point2D( Right, rightEaveHeight );
					// Each slope is a rise per unit of run. The lines start at opposite eaves and
					// run inwards, and the point where they cross is the peak.
					Line2D l1 = new Line2D( p1, new Vector2D( 1, leftSlope )),
                    l2 = new Line2D(p2, new Vector2D(-1, rightSlope));

				Point2D peak = Line2D.GetIntersection( l1, l2 ).Value;
				roofIntersection = new Polyline2D( new Point2D[]{
					p1, peak, p2
				});
			}

			return roofIntersection;
		}
		#endregion

		#region Dimensioning
		public override double GetBayMinWidth() {
			return 0.3048;
		}

		/// <summary>
		/// Both indexes are inclusive, and they must lie within the bay list.
		/// </summary>
		public double GetBaysWidth( int startBayIndex, int endBayIndex ) {
			double distance = 0.0d;

			for( int i = startBayIndex; i <= endBayIndex; ++i )
				distance += bays[ i ].Width;

			return distance;
		}

		/// <summary>
		/// Returns the bay within the wall that starts directly to the right of the given position.
		/// </summary>
		/// <param name="offset">Distance from beginning of end wall to beginning of bay.</param>
		/// <param name="bayOffset">Starting position of the bay.</param>
		/// <returns></returns>
		public override Bay GetBayAtOffset( double offset, out double bayOffset ) {
			// If the first bay already reaches the offset, bayOffset stays 0.
			bayOffset = 0;

			double pos = 0;

			foreach( Bay bay in bays ){
				pos += bay.Width;
				// This returns the first bay whose right edge is at or beyond the offset, so an
				// offset that lands exactly on a boundary gives the bay to the left. An offset
				// past the total width gives null.
				if( pos >= offset ){
					return bay;
				}else{
					bayOffset = pos;
				}
			}

			return null;
		}

		public int GetNrOfWideOpenings() {
			int openings = 0;

			foreach( EndWallBay bay in EndWallBays )	
				if( bay.WideOpening != null )
					openings++;

			return openings;
		}
		#endregion

        #region Elevation
        public override bool HasElevatedBays() {
            bool elevated = false;

            foreach( EndWallBay bay in bays ){
                if( bay.Elevation > 0 ){
                    elevated = true;
                    break;
                }
            }

            return elevated;
        }
        #endregion

        /// <summary>
		/// Determines whether the all the openings for this end wall fit on the end wall
		/// roof intersection or not.
		/// </summary>
		/// <param name="roofIntersection">Roof to check intersection with.</param>
		/// <returns>True if the openings all fit, False if one or more don't.</returns>
		public override bool DoOpeningsFit( Polyline2D roofIntersection ) {
			// The per-bay wide-opening check runs only when the base check has passed. It stops at
			// the first bay that does not fit.
			bool fit = base.DoOpeningsFit( roofIntersection );

			if( fit ){
				double bayStart = 0;

				foreach( EndWallBay bay in Bays ){
					if( bay.WideOpening != null ){
						// Positions use EffectiveWidth, so they can differ from the Width sums in
						// GetBayLeft and GetBayRight.
						double left = bayStart + 0;
						double right = left + bay.EffectiveWidth;

						bool bayFit = DoesOpeningFit( roofIntersection, left, right, 
							bay.WideOpening.TotalHeight);
						
						if( !bayFit ){
							fit = false;
							break;
						}
					}

					bayStart += bay.EffectiveWidth;
				}
			}

			return fit;
		}

		/// <summary>
		/// Check if there are any bays (from models built prior to version 1.38) that don't
		/// have any openings in them.
		/// </summary>
		/// <returns>True if there is a bay with no openings.</returns>
		public override bool HasBayWithNoOpenings() {
			bool hasMissingOpenings = false;

			foreach( Bay bay in bays ){
				if( !bay.HasOpenings() ){
					hasMissingOpenings = true;
					break;
				}
			}

			return hasMissingOpenings;
		}

		/// <summary>
		/// Checks if this end wall has any wide opening bays.
		/// </summary>
		/// <returns>True if the end wall contains wide openings.</returns>
		public bool HasWideOpening() {
			int noOfWideOpenings;
			int noOfHangarDoors;

			return HasWideOpening( out noOfWideOpenings, out noOfHangarDoors );
		}

		/// <summary>
		/// Checks if this end wall has any wide opening bays.
		/// </summary>
		/// <param name="noOfWideOpenings">Number of wide openings found.</param>
		/// <param name="noOfHangarDoors">Number of wide openings that are hangar openings.</param>
		/// <returns>True if a wide opening is found.</returns>
		public bool HasWideOpening( out int noOfWideOpenings, out int noOfHangarDoors ) {
			bool hasWideOpening = false;
			noOfWideOpenings = 0;
			noOfHangarDoors = 0;

			foreach( EndWallBay bay in bays ){
				if( bay.WideOpening != null ){
					hasWideOpening = true;
					noOfWideOpenings++;
					if( bay.WideOpening.IsHangarOpening() )
						noOfHangarDoors++;
				}
			}				

			return hasWideOpening;
		}

		#region Girts
		public override GirtLocationType[] GetValidGirtLocationTypes() {
			return new GirtLocationType[] {
					GirtLocationType.SameAsSideWall,
					GirtLocationType.PartiallyDefined,
					GirtLocationType.IntervalSpacing,
			};
		}
		#endregion

		#region Generic Type accessors
		/// <summary>
		/// Determines if EndWallCondition is ExpandableRigid or NonExpandableRigid
		/// </summary>
		/// <returns>true if the end wall has a rigid frame, else false</returns>
		public bool HasRigidFrame() {
            return (endWallCondition == EndWallCondition.ExpandableRigid || endWallCondition == EndWallCondition.NonExpandableRigid);
		}

		/// <summary>
		/// True when the given bay is a corner bay, which must be fully sheeted.
		/// </summary>
		/// <param name="bay">The bay in question.</param>
		/// <returns>True if the bay must be sheeted.</returns>
		public override bool IsSheetedCornerBay( Bay bay ) {
			int bayIndex = -1;
			for( int i = 0; i < bays.Count; ++i ){
				// The bay is matched by reference. A bay that is not in this wall gets index -1
				// and is not treated as a corner bay.
				if( bays[ i ] == bay ){
					bayIndex = i;
					break;
				}
			}

			bool isSheetedCornerBay = bayIndex == 0 || bayIndex == ( bays.Count - 1 );

			return isSheetedCornerBay;
		}
		#endregion

		#region Building Types

		#region Side Wall
		public override double GetParapetMaxAllowableHeight() {
			double roofPeakHeight = this.Building.GetRoofPeakPosition().Y;
			// The parapet may rise at most 6 × 0.3048 = 1.8288 above the roof peak.
			return roofPeakHeight + 6 * 0.3048;
		}
		#endregion

		#region End Wall
		public override double GetBayLeft( int bayIndex ) {
			double left = 0;
			for( int i = 0; i < bayIndex; ++i )
				left += bays[ i ].Width;
			return left;
		}

		public override double GetBayRight( int bayIndex ) {
			// The sum is inclusive of bayIndex, so GetBayRight(i) equals GetBayLeft(i + 1).
			double right = 0;
			for( int i = 0; i <= bayIndex; ++i )
				right += bays[ i ].Width;
			return right;
		}
		#endregion

		#endregion

        #region Constraining Points
        /// <summary>
        /// Gets a list of constraining points for the current wall.
        /// </summary>
        /// <returns>A list of constraining points. </returns>
        public override List<ConstrainingPoint> GetConstrainingPoints() {
            List<ConstrainingPoint> points = base.GetConstrainingPoints();

            if (Building.HasSkirt) {
				// add skirt control points
                if (( Side == Side.Left && Building.NrOfLeftInsetBays > 0 )
					| ( Side == Side.Right && Building.NrOfRightInsetBays > 0 )) {
					points.Add( new ConstrainingPoint( 
						new Point2D( 0.0, Building.SkirtElevation + 0.6096 ),
						this ));
					points.Add( new ConstrainingPoint( 
						new Point2D( Width, Building.SkirtElevation + 0.6096 ),
						this ));
				}
            }

            return points;
        }
        #endregion

        #region Comparison
        public static bool AreValuesEqual(EndWall a, EndWall b) {
            bool areEqual = AreValuesEqual((Wall)a, b);

            if (areEqual) {
                areEqual =
                    a.EndWallCondition == b.EndWallCondition
                    && Comparer.AreApproxEqual(a.GableExtension, b.GableExtension);


                if (areEqual) {
                    // Bays are compared by position, so the same bays in a different order are not
                    // equal.
                    if (a.EndWallBays.Count == b.EndWallBays.Count) {
                        for (int bayIndex = 0; bayIndex < a.EndWallBays.Count; ++bayIndex) {
                            EndWallBay aBay = a.EndWallBays[bayIndex];
                            EndWallBay bBay = b.EndWallBays[bayIndex];

                            if (!EndWallBay.AreValuesEqual(aBay, bBay)) {
                                areEqual = false;
                                break;
                            }
                        }
                    } else {
                        areEqual = false;
                    }
                }
            }

            return areEqual;
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Check if the specified bay is the center bay of the current End Wall.
        /// </summary>
        /// <param name="bay">The bay to check for.</param>
        /// <returns>True if the specified bay is the center of the End Wall</returns>
        public bool IsCenterBay( Bay bay ) {
            EndWallBay endWallBay = bay as EndWallBay;

            if( endWallBay == null ) {
                return false;
            }

            // Only a wall with an odd bay count has a centre bay. For example, with 5 bays the
            // centre is index 2.
            if( ( bays.Count % 2 ) == 0 ) {
                return false;
            }

            return bays.IndexOf( endWallBay ) == ( bays.Count / 2 );
        }
        #endregion

        /// <summary>
		/// Subscribes to some important events that could affect the panel layouts and
		/// BOMs contained.
		/// </summary>
		protected override void SubscribeToEvents() {
            // Existing bays are hooked up here. Bays added later are wired through bays_Added and
            // bays_Set.
            foreach( Bay bay in bays ){
                bay.Modified += new System.EventHandler( bay_Modified );
                bay.CanopyChanged += new System.EventHandler( bay_CanopyChanged );
			}

			bays.Added += new WW.Collections.Generic.ItemEventHandler<EndWallBay>( bays_Added );
			bays.Removed += new WW.Collections.Generic.ItemEventHandler<EndWallBay>( bays_Removed );
			bays.Set += new WW.Collections.Generic.ItemSetEventHandler<EndWallBay>( bays_Set );
		}

        protected virtual void OnBayCreationStarted() {
            if (BayCreationStarted != null) {
                BayCreationStarted(this, null);
            }
        }

        protected virtual void OnBayCreationEnded() {
            if (BayCreationEnded != null) {
                BayCreationEnded(this, null);
            }
        }

        internal double GetBayWidth( EndWallBay bay ) {
            // The last bay takes whatever width remains, so the bays always add up to the wall
            // width even if the stored widths drift.
            if( bays[ bays.Count - 1 ] == bay ) {
                double bayWidth = Width;
                for( int i = 0; i < bays.Count - 1; ++i ) {
                    bayWidth -= bays[ i ].Width;
                }

                return bayWidth;
            }

            return bay.Width;
        }

        # region Bay Collection Events
        private void bay_CanopyChanged( object sender, EventArgs e ) {
            OnBayCanopyChanged();
        }

        private void bays_Set( object sender, int index, EndWallBay oldItem, EndWallBay newItem ) {
            // The replaced bay is detached and unsubscribed, so its edits no longer mark this wall
            // as modified.
            oldItem.Wall = null;
            oldItem.Modified -= new System.EventHandler( bay_Modified );
            oldItem.CanopyChanged -= new System.EventHandler( bay_CanopyChanged );

            newItem.Wall = this;
            newItem.Modified += new System.EventHandler( bay_Modified );
            newItem.CanopyChanged += new System.EventHandler( bay_CanopyChanged );
            OnModified();
        }

        private void bays_Added( object sender, int index, Bay item ) {
            item.Wall = this;
            item.Modified += new System.EventHandler( bay_Modified );
            item.CanopyChanged += new System.EventHandler( bay_CanopyChanged );
            OnModified();
        }

        private void bays_Removed( object sender, int index, Bay item ) {
            item.Wall = null;
            item.Modified -= new System.EventHandler( bay_Modified );
            item.CanopyChanged -= new System.EventHandler( bay_CanopyChanged );

            // if the removed bay affects the parapet, adjust the bay indexes
			if( ParapetEndBayIndex.HasValue && ParapetEndBayIndex.Value >= bays.Count )
				ParapetEndBayIndex = bays.Count - 1;
            
			OnModified();
        }

        private void bay_Modified( object sender, System.EventArgs e ) {
            OnModified();
        }
        #endregion

	#region Cloneable
        public override IGraphCloneable GraphClone(GraphCloneContext context) {
            // The clone is registered before its contents are copied. That way, references back to
            // this wall inside the bays resolve to the same clone instead of recursing.
            EndWall clone = (EndWall)context.GetClone(this);
            if (clone == null) {
                clone = new EndWall();
                context.RegisterClone(this, clone);
                clone.CopyFrom(this, context);
			}
			return clone;
		}

		public virtual void CopyFrom( EndWall from, GraphCloneContext context ) {
			endWallCondition = from.endWallCondition;
            foreach (EndWallBay bay in from.bays)
            {
                // Each bay is cloned through the shared context, so the clone owns its own bays.
                bays.Add((EndWallBay)bay.GraphClone(context));
            }
			gableExtension = from.gableExtension;

			base.CopyFrom( from, context );
		}

        public override bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            bool success = base.SetIsReadOnly( isReadOnly, applyToChildren );

            if (applyToChildren) {
                foreach (Bay bay in bays)
                    bay.SetIsReadOnly(isReadOnly, applyToChildren);
            }

            return success;
        }
		#endregion

        #region Revisioning
        public override IRevisionable CreateNewRevision() {
            EndWall revision = new EndWall();
            // A fresh context means the revision shares no cloned objects with any other copy.
            revision.CopyFrom(this, new GraphCloneContext());
            // The whole revision, including its bays, is made writable, whatever the state of the
            // source.
            revision.SetIsReadOnly(false, true);

            return revision;
        }
        #endregion

        #region Explode
        /// <summary>
        /// Returns true only if uses same girts as side walls. We would hide the check box in the explode context menu if there were no wall girts on the side wall.
        /// </summary>
        public override bool UsesDefaultGirt{
            get {
                return GirtLocationType == GirtLocationType.SameAsSideWall;
            }
        }
        #endregion
	}
}
