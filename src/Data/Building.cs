using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ALTENOR.ComponentModel;
using WW.Collections.Generic;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Data
{
	/// <summary>
	/// A building: its size, roof, walls, roof bays, frame lines and what it holds inside.
	/// </summary>
	/// <remarks>
	/// Coordinates are centred on the building. X runs across the width, from the back wall at
	/// -Width/2 to the front wall at +Width/2; Y runs along the length, from the left end at
	/// -Length/2 to the right end at +Length/2. Heights are measured from the floor. The front and
	/// back eave heights are held by the side walls. Units are metres.
	/// </remarks>
	[Serializable]
	public class Building : ICloneable, IDeserializationCallback
	{
		#region Constants

		/// <summary>
		/// Tolerance for lengths in metres.
		/// </summary>
		public const double eps = 1e-05;

		/// <summary>
		/// Largest width of a roof bay made by <see cref="CreateInitialRoofBays"/>, 25 ft.
		/// </summary>
		private const double MaxInitialRoofBayWidth = 7.62;

		#endregion

		#region Fields

		private double width;
		private double length;
		private double backRoofSlope;
		private double frontRoofSlope;

		private double groundSnowLoad;
		private double collateralLoad;
		private double deadLoad;
		private double liveLoad;
		private bool snowLoadIsCaseStudyEstimate;

		private bool hasCrane;
		private double craneBeamHeight;
		private double craneCapacity;
		private double craneRailHeight;
		private double craneRunwayHeight;
		private double craneTopToWheelBottom;

		private double crossBracingSeparationDistance = 0.2032; // 8 in
		private double doorHorizontalLineSpacing = 0.3048; // 1 ft
		private double eaveStrutWidth = 0.1016; // 4 in
		private double floorThickness = 0.1016; // 4 in
		private double girtWidth = 0.2032; // 8 in
		private double purlinHeight = 0.2032; // 8 in
		private double purlinSpacing = 1.524; // 5 ft
		private double purlinStartSpace = 0.3048; // 1 ft
		private double purlinWidth = 0.0635; // 2.5 in
		private double skirtElevation;
		private double wainscotHeight;
		private double parapetColumnThickess = 0.2032; // 8 in
		private double parapetEndWallCeeColumnWidth = 0.0635; // 2.5 in

		private double roofInsulationThickness;
		private double wallInsulationThickness;

		private double orientationAngle;
		private Point3D position;

		private SideWall frontWall;
		private SideWall backWall;
		private EndWall leftWall;
		private EndWall rightWall;

		private ActiveList<RoofBay> roofBays = new ActiveList<RoofBay>();
		private List<Frame> frameLines = new List<Frame>();
		private MezzanineCollection mezzanines = new MezzanineCollection();
		private PartitionWallCollection partitionWalls = new PartitionWallCollection();
		private List<double> roofBracingBayWidths = new List<double>();
		private int nrOfLeftInsetBays;
		private int nrOfRightInsetBays;

		private BuildingType buildingType = BuildingType.FullySheeted;
		private FrameProfile frameProfile = FrameProfile.Gable;
		private BaseCondition baseCondition = BaseCondition.Angle;
		private BeamType roofRafterType = BeamType.Tapered;
		private BeamType roofColumnType = BeamType.Tapered;
		private RoofLinerType roofLinerType = RoofLinerType.None;
		private WallLinerType wallLinerType = WallLinerType.None;
		private RoofPanelType roofPanelType = RoofPanelType.PBR;
		private PanelGauge roofPanelGauge = PanelGauge.Gauge26;
		private PanelGauge wallPanelGauge = PanelGauge.Gauge26;
		private RoofBracingDistanceSource roofBracingDistanceSource = RoofBracingDistanceSource.LeftWallBays;
		private WrappedCorners wrappedCorners = WrappedCorners.None;

		private Trim roofTrim = new Trim();
		private Trim cornerTrim = new Trim();
		private Trim coverTrim = new Trim();
		private Trim baseTrim = new Trim();
		private Trim wainscotTrim = new Trim(false);

		private BuildingColor roofColor = BuildingColor.Galvalume;
		private BuildingColor wallColor = BuildingColor.NeedColor;
		private BuildingColor wainscotPanelColor = BuildingColor.NeedColor;
		private BuildingColor downspountsColor = BuildingColor.NeedColor;
		private FrameColor primaryFramesColor = FrameColor.Red;
		private FrameColor secondaryFramesColor = FrameColor.Red;
		private System.Drawing.Color floorColor = System.Drawing.Color.LightGray;
		private System.Drawing.Color bayColorEven = System.Drawing.Color.WhiteSmoke;
		private System.Drawing.Color bayColorOdd = System.Drawing.Color.Gainsboro;
		private System.Drawing.Color crossBracingColor = System.Drawing.Color.DimGray;
		private System.Drawing.Color doorHorizontalLineColor = System.Drawing.Color.DarkGray;
		private System.Drawing.Color windowColor = System.Drawing.Color.LightSteelBlue;
		private System.Drawing.Color soffitColor = System.Drawing.Color.White;

		private bool hasGutters;
		private bool hasSheetNotch;
		private bool hasSoffit;
		private bool interiorColumnsEnabled;
		private bool preparedForLeanTo;
		private bool primaryFramesGalvanized;
		private bool secondaryFramesGalvanized;
		private bool removeRoofSheeting;
		private bool sideWallGirtFlush;
		private bool trimEnabled = true;

		private BuildingFastrack buildingFastrack;
		private string mezzanineNotes = string.Empty;

		/// <summary>
		/// Cascading updates (opposite eave, end wall bays, roof bays) only run while active.
		/// </summary>
		private bool active;
		private bool isReadOnly;

		/// <summary>
		/// Raised when the building or one of its parts changes. Not serialized.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Modified;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an inactive building without roof bays and with empty walls. The walls are made
		/// after the roof bay list, because the side walls subscribe to it.
		/// </summary>
		public Building()
		{
			frameLines.Add(new Frame());
			frontWall = new SideWall(this, Side.Front);
			backWall = new SideWall(this, Side.Back);
			leftWall = new EndWall(this, Side.Left);
			rightWall = new EndWall(this, Side.Right);
			SubscribeToEvents();
		}

		#endregion

		#region Dimensions, loads and roof

		/// <summary>
		/// The width, from the back wall to the front wall. While active, a change lays out the end
		/// wall bays anew.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double Width
		{
			get { return width; }
			set
			{
				AssertWritable();
				if (width == value)
					return;
				width = value;
				if (active)
				{
					leftWall.CreateInitialBays();
					rightWall.CreateInitialBays();
				}
				OnModified();
			}
		}

		/// <summary>
		/// The length, from the left end to the right end. While active, a change lays out the roof
		/// bays anew; otherwise the last roof bay takes up the difference.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double Length
		{
			get { return length; }
			set
			{
				AssertWritable();
				if (length == value)
					return;
				length = value;
				if (active)
					CreateInitialRoofBays();
				OnModified();
			}
		}

		/// <summary>
		/// Rise over run of the roof at the back wall; the slope of a single slope roof.
		/// </summary>
		public double BackRoofSlope
		{
			get { return backRoofSlope; }
			set
			{
				AssertWritable();
				backRoofSlope = value;
				OnModified();
			}
		}

		/// <summary>
		/// Rise over run of the roof at the front wall. Not used by single slope roofs.
		/// </summary>
		public double FrontRoofSlope
		{
			get { return frontRoofSlope; }
			set
			{
				AssertWritable();
				frontRoofSlope = value;
				OnModified();
			}
		}

		/// <summary>
		/// The rise of the roof per run, going in from the back eave.
		/// </summary>
		public double EffectiveBackRoofSlope
		{
			get { return backRoofSlope; }
		}

		/// <summary>
		/// The rise of the roof per run, going in from the front eave. A single slope roof falls
		/// from the front eave, so its value is minus the back slope.
		/// </summary>
		public double EffectiveFrontRoofSlope
		{
			get { return IsSingleSlope() ? -backRoofSlope : frontRoofSlope; }
		}

		public double GroundSnowLoad
		{
			get { return groundSnowLoad; }
			set
			{
				AssertWritable();
				groundSnowLoad = value;
				OnModified();
			}
		}

		public double CollateralLoad
		{
			get { return collateralLoad; }
			set
			{
				AssertWritable();
				collateralLoad = value;
				OnModified();
			}
		}

		public double DeadLoad
		{
			get { return deadLoad; }
			set
			{
				AssertWritable();
				deadLoad = value;
				OnModified();
			}
		}

		public double LiveLoad
		{
			get { return liveLoad; }
			set
			{
				AssertWritable();
				liveLoad = value;
				OnModified();
			}
		}

		/// <summary>
		/// Whether the ground snow load is a case study estimate rather than a known value.
		/// </summary>
		public bool SnowLoadIsCaseStudyEstimate
		{
			get { return snowLoadIsCaseStudyEstimate; }
			set
			{
				AssertWritable();
				snowLoadIsCaseStudyEstimate = value;
				OnModified();
			}
		}

		public bool HasCrane
		{
			get { return hasCrane; }
			set
			{
				AssertWritable();
				hasCrane = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double CraneBeamHeight
		{
			get { return craneBeamHeight; }
			set
			{
				AssertWritable();
				craneBeamHeight = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Mass)]
		public double CraneCapacity
		{
			get { return craneCapacity; }
			set
			{
				AssertWritable();
				craneCapacity = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double CraneRailHeight
		{
			get { return craneRailHeight; }
			set
			{
				AssertWritable();
				craneRailHeight = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double CraneRunwayHeight
		{
			get { return craneRunwayHeight; }
			set
			{
				AssertWritable();
				craneRunwayHeight = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double CraneTopToWheelBottom
		{
			get { return craneTopToWheelBottom; }
			set
			{
				AssertWritable();
				craneTopToWheelBottom = value;
				OnModified();
			}
		}

		/// <summary>
		/// Height of the top of the crane: the runway, the rail on it and the crane above the wheels.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double CraneTotalHeight
		{
			get { return craneRunwayHeight + craneRailHeight + craneTopToWheelBottom; }
		}

		[PropertyQuantity(Quantity.Length)]
		public double CrossBracingSeparationDistance
		{
			get { return crossBracingSeparationDistance; }
			set
			{
				AssertWritable();
				crossBracingSeparationDistance = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double DoorHorizontalLineSpacing
		{
			get { return doorHorizontalLineSpacing; }
			set
			{
				AssertWritable();
				doorHorizontalLineSpacing = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double EaveStrutWidth
		{
			get { return eaveStrutWidth; }
			set
			{
				AssertWritable();
				eaveStrutWidth = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double FloorThickness
		{
			get { return floorThickness; }
			set
			{
				AssertWritable();
				floorThickness = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double GirtWidth
		{
			get { return girtWidth; }
			set
			{
				AssertWritable();
				girtWidth = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double PurlinHeight
		{
			get { return purlinHeight; }
			set
			{
				AssertWritable();
				purlinHeight = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double PurlinSpacing
		{
			get { return purlinSpacing; }
			set
			{
				AssertWritable();
				purlinSpacing = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double PurlinStartSpace
		{
			get { return purlinStartSpace; }
			set
			{
				AssertWritable();
				purlinStartSpace = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double PurlinWidth
		{
			get { return purlinWidth; }
			set
			{
				AssertWritable();
				purlinWidth = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double SkirtElevation
		{
			get { return skirtElevation; }
			set
			{
				AssertWritable();
				skirtElevation = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double WainscotHeight
		{
			get { return wainscotHeight; }
			set
			{
				AssertWritable();
				wainscotHeight = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double ParapetColumnThickess
		{
			get { return parapetColumnThickess; }
			set
			{
				AssertWritable();
				parapetColumnThickess = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double ParapetEndWallCeeColumnWidth
		{
			get { return parapetEndWallCeeColumnWidth; }
			set
			{
				AssertWritable();
				parapetEndWallCeeColumnWidth = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double RoofInsulationThickness
		{
			get { return roofInsulationThickness; }
			set
			{
				AssertWritable();
				roofInsulationThickness = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double WallInsulationThickness
		{
			get { return wallInsulationThickness; }
			set
			{
				AssertWritable();
				wallInsulationThickness = value;
				OnModified();
			}
		}

		/// <summary>
		/// The plan area.
		/// </summary>
		[PropertyQuantity(Quantity.Area)]
		public double FloorArea
		{
			get { return width * length; }
		}

		/// <summary>
		/// Rotation about the vertical axis in radians, about <see cref="Position"/>.
		/// </summary>
		[PropertyQuantity(Quantity.Angle)]
		public double OrientationAngle
		{
			get { return orientationAngle; }
			set
			{
				AssertWritable();
				orientationAngle = value;
				OnModified();
			}
		}

		/// <summary>
		/// Where the centre of the building stands on the site.
		/// </summary>
		public Point3D Position
		{
			get { return position; }
			set
			{
				AssertWritable();
				position = value;
				OnModified();
			}
		}

		/// <summary>
		/// Smallest X of the roof in plan, past the back eave extension.
		/// </summary>
		public double RoofX1
		{
			get { return -0.5 * width - backWall.GetMaxEaveExtension(); }
		}

		/// <summary>
		/// Largest X of the roof in plan, past the front eave extension.
		/// </summary>
		public double RoofX2
		{
			get { return 0.5 * width + frontWall.GetMaxEaveExtension(); }
		}

		/// <summary>
		/// Smallest Y of the roof in plan, past the left gable extension.
		/// </summary>
		public double RoofY1
		{
			get { return -0.5 * length - leftWall.EffectiveGableExtension; }
		}

		/// <summary>
		/// Largest Y of the roof in plan, past the right gable extension.
		/// </summary>
		public double RoofY2
		{
			get { return 0.5 * length + rightWall.EffectiveGableExtension; }
		}

		#endregion

		#region Walls and collections

		public SideWall FrontWall { get { return frontWall; } }

		public SideWall BackWall { get { return backWall; } }

		public EndWall LeftWall { get { return leftWall; } }

		public EndWall RightWall { get { return rightWall; } }

		/// <summary>
		/// The four walls in the order left, front, right, back.
		/// </summary>
		public IEnumerable<Wall> Walls
		{
			get { return new Wall[] { leftWall, frontWall, rightWall, backWall }; }
		}

		public IEnumerable<SideWall> SideWalls
		{
			get { return new SideWall[] { frontWall, backWall }; }
		}

		public IEnumerable<EndWall> EndWalls
		{
			get { return new EndWall[] { leftWall, rightWall }; }
		}

		public Wall GetWall(Side side)
		{
			switch (side)
			{
				case Side.Left:
					return leftWall;
				case Side.Front:
					return frontWall;
				case Side.Right:
					return rightWall;
				case Side.Back:
					return backWall;
				default:
					return null;
			}
		}

		/// <summary>
		/// The roof bays from the left end to the right end. Each one is registered with this
		/// building while it is in the list, and the frame lines follow the list.
		/// </summary>
		public ActiveList<RoofBay> RoofBays
		{
			get { return roofBays; }
		}

		/// <summary>
		/// One frame per frame line, so one more than there are roof bays. Frame line i is at the
		/// left of roof bay i.
		/// </summary>
		public IList<Frame> FrameLines
		{
			get { return frameLines; }
		}

		public MezzanineCollection Mezzanines
		{
			get { return mezzanines; }
		}

		public PartitionWallCollection PartitionWalls
		{
			get { return partitionWalls; }
		}

		/// <summary>
		/// Widths across the roof between the roof bracing lines, from the back, used when
		/// <see cref="RoofBracingDistanceSource"/> is Custom.
		/// </summary>
		public IList<double> RoofBracingBayWidths
		{
			get { return roofBracingBayWidths; }
		}

		/// <summary>
		/// Number of roof bays at the left end outside the left end wall.
		/// </summary>
		public int NrOfLeftInsetBays
		{
			get { return nrOfLeftInsetBays; }
		}

		/// <summary>
		/// Number of roof bays at the right end outside the right end wall.
		/// </summary>
		public int NrOfRightInsetBays
		{
			get { return nrOfRightInsetBays; }
		}

		#endregion

		#region Types

		public BuildingType BuildingType
		{
			get { return buildingType; }
			set
			{
				AssertWritable();
				buildingType = value;
				OnModified();
			}
		}

		public FrameProfile FrameProfile
		{
			get { return frameProfile; }
			set
			{
				AssertWritable();
				frameProfile = value;
				OnModified();
			}
		}

		public BaseCondition BaseCondition
		{
			get { return baseCondition; }
			set
			{
				AssertWritable();
				baseCondition = value;
				OnModified();
			}
		}

		public BeamType RoofRafterType
		{
			get { return roofRafterType; }
			set
			{
				AssertWritable();
				roofRafterType = value;
				OnModified();
			}
		}

		public BeamType RoofColumnType
		{
			get { return roofColumnType; }
			set
			{
				AssertWritable();
				roofColumnType = value;
				OnModified();
			}
		}

		public RoofLinerType RoofLinerType
		{
			get { return roofLinerType; }
			set
			{
				AssertWritable();
				roofLinerType = value;
				OnModified();
			}
		}

		public WallLinerType WallLinerType
		{
			get { return wallLinerType; }
			set
			{
				AssertWritable();
				wallLinerType = value;
				OnModified();
			}
		}

		public RoofPanelType RoofPanelType
		{
			get { return roofPanelType; }
			set
			{
				AssertWritable();
				roofPanelType = value;
				OnModified();
			}
		}

		public PanelGauge RoofPanelGauge
		{
			get { return roofPanelGauge; }
			set
			{
				AssertWritable();
				roofPanelGauge = value;
				OnModified();
			}
		}

		public PanelGauge WallPanelGauge
		{
			get { return wallPanelGauge; }
			set
			{
				AssertWritable();
				wallPanelGauge = value;
				OnModified();
			}
		}

		public RoofBracingDistanceSource RoofBracingDistanceSource
		{
			get { return roofBracingDistanceSource; }
			set
			{
				AssertWritable();
				roofBracingDistanceSource = value;
				OnModified();
			}
		}

		/// <summary>
		/// The corners wrapped by a pair of lean-tos.
		/// </summary>
		public WrappedCorners WrappedCorners
		{
			get { return wrappedCorners; }
			set
			{
				AssertWritable();
				wrappedCorners = value;
				OnModified();
			}
		}

		#endregion

		#region Trim and colours

		public Trim RoofTrim { get { return roofTrim; } }

		public Trim CornerTrim { get { return cornerTrim; } }

		public Trim CoverTrim { get { return coverTrim; } }

		public Trim BaseTrim { get { return baseTrim; } }

		public Trim WainscotTrim { get { return wainscotTrim; } }

		public BuildingColor RoofColor
		{
			get { return roofColor; }
			set
			{
				AssertWritable();
				roofColor = value;
				OnModified();
			}
		}

		public BuildingColor WallColor
		{
			get { return wallColor; }
			set
			{
				AssertWritable();
				wallColor = value;
				OnModified();
			}
		}

		public BuildingColor WainscotPanelColor
		{
			get { return wainscotPanelColor; }
			set
			{
				AssertWritable();
				wainscotPanelColor = value;
				OnModified();
			}
		}

		public BuildingColor DownspountsColor
		{
			get { return downspountsColor; }
			set
			{
				AssertWritable();
				downspountsColor = value;
				OnModified();
			}
		}

		public FrameColor PrimaryFramesColor
		{
			get { return primaryFramesColor; }
			set
			{
				AssertWritable();
				primaryFramesColor = value;
				OnModified();
			}
		}

		public FrameColor SecondaryFramesColor
		{
			get { return secondaryFramesColor; }
			set
			{
				AssertWritable();
				secondaryFramesColor = value;
				OnModified();
			}
		}

		public System.Drawing.Color FloorColor { get { return floorColor; } }

		public System.Drawing.Color BayColorEven { get { return bayColorEven; } }

		public System.Drawing.Color BayColorOdd { get { return bayColorOdd; } }

		public System.Drawing.Color CrossBracingColor { get { return crossBracingColor; } }

		public System.Drawing.Color DoorHorizontalLineColor { get { return doorHorizontalLineColor; } }

		public System.Drawing.Color WindowColor { get { return windowColor; } }

		public System.Drawing.Color SoffitColor { get { return soffitColor; } }

		#endregion

		#region Flags

		public bool HasGutters
		{
			get { return hasGutters; }
			set
			{
				AssertWritable();
				hasGutters = value;
				OnModified();
			}
		}

		public bool HasSheetNotch
		{
			get { return hasSheetNotch; }
			set
			{
				AssertWritable();
				hasSheetNotch = value;
				OnModified();
			}
		}

		/// <summary>
		/// A skirt is present when the skirt has an elevation.
		/// </summary>
		public bool HasSkirt
		{
			get { return skirtElevation > 0; }
		}

		public bool HasSoffit
		{
			get { return hasSoffit; }
			set
			{
				AssertWritable();
				hasSoffit = value;
				OnModified();
			}
		}

		public bool InteriorColumnsEnabled
		{
			get { return interiorColumnsEnabled; }
			set
			{
				AssertWritable();
				interiorColumnsEnabled = value;
				OnModified();
			}
		}

		/// <summary>
		/// Whether the frame profile is a lean-to.
		/// </summary>
		public bool IsLeanTo
		{
			get { return frameProfile == FrameProfile.LeanTo; }
		}

		/// <summary>
		/// Whether the building has been prepared to carry a lean-to.
		/// </summary>
		public bool PreparedForLeanTo
		{
			get { return preparedForLeanTo; }
			set
			{
				AssertWritable();
				preparedForLeanTo = value;
				OnModified();
			}
		}

		public bool PrimaryFramesGalvanized
		{
			get { return primaryFramesGalvanized; }
			set
			{
				AssertWritable();
				primaryFramesGalvanized = value;
				OnModified();
			}
		}

		public bool SecondaryFramesGalvanized
		{
			get { return secondaryFramesGalvanized; }
			set
			{
				AssertWritable();
				secondaryFramesGalvanized = value;
				OnModified();
			}
		}

		public bool RemoveRoofSheeting
		{
			get { return removeRoofSheeting; }
			set
			{
				AssertWritable();
				removeRoofSheeting = value;
				OnModified();
			}
		}

		public bool SideWallGirtFlush
		{
			get { return sideWallGirtFlush; }
			set
			{
				AssertWritable();
				sideWallGirtFlush = value;
				OnModified();
			}
		}

		public bool TrimEnabled
		{
			get { return trimEnabled; }
			set
			{
				AssertWritable();
				trimEnabled = value;
				OnModified();
			}
		}

		/// <summary>
		/// Whether cascading updates run. See <see cref="Activate"/>.
		/// </summary>
		public bool Active
		{
			get { return active; }
		}

		#endregion

		#region Other properties

		/// <summary>
		/// Fastrack counts; <see langword="null"/> when the building has none.
		/// </summary>
		public BuildingFastrack BuildingFastrack
		{
			get { return buildingFastrack; }
			set
			{
				AssertWritable();
				buildingFastrack = value;
				OnModified();
			}
		}

		public string MezzanineNotes
		{
			get { return mezzanineNotes; }
			set
			{
				AssertWritable();
				mezzanineNotes = value;
				OnModified();
			}
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// Turns on cascading updates: an eave change on one side wall updates the other, a width
		/// change lays out the end wall bays and a length change the roof bays.
		/// </summary>
		public void Activate()
		{
			active = true;
		}

		/// <summary>
		/// Turns off cascading updates, so values can be set one by one.
		/// </summary>
		public void Deactivate()
		{
			active = false;
		}

		/// <summary>
		/// Replaces the roof bays with bays of equal width, as many as needed to keep each at most
		/// 25 ft. For example, a length of 18.288 gives 3 bays of 6.096.
		/// </summary>
		public void CreateInitialRoofBays()
		{
			int bayCount = Math.Max(1, (int)Math.Ceiling(length / MaxInitialRoofBayWidth - eps));
			double bayWidth = length / bayCount;
			for (int i = roofBays.Count - 1; i >= 0; i--)
			{
				roofBays.RemoveAt(i);
			}
			for (int i = 0; i < bayCount; i++)
			{
				roofBays.Add(new RoofBay(bayWidth));
			}
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag. With applyToChildren the walls, roof bays, frames, trims,
		/// mezzanines and partition walls are set too.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			if (applyToChildren)
			{
				foreach (Wall wall in Walls)
				{
					wall.SetIsReadOnly(isReadOnly, applyToChildren);
				}
				foreach (RoofBay roofBay in roofBays)
				{
					roofBay.SetIsReadOnly(isReadOnly, applyToChildren);
				}
				foreach (Frame frame in frameLines)
				{
					frame.SetIsReadOnly(isReadOnly, applyToChildren);
				}
				foreach (Trim trim in GetTrims())
				{
					trim.SetIsReadOnly(isReadOnly);
				}
				mezzanines.SetIsReadOnly(isReadOnly, applyToChildren);
				partitionWalls.SetIsReadOnly(isReadOnly, applyToChildren);
			}
			return oldIsReadOnly;
		}

		/// <summary>
		/// A deep copy. Colours are shared. The read-only and active state are copied last.
		/// </summary>
		public object Clone()
		{
			Building clone = new Building();
			clone.CopyFrom(this);
			return clone;
		}

		/// <summary>
		/// Copies into a new building, whose walls already exist and are registered with it.
		/// </summary>
		private void CopyFrom(Building from)
		{
			GraphCloneContext context = new GraphCloneContext();

			width = from.width;
			length = from.length;
			backRoofSlope = from.backRoofSlope;
			frontRoofSlope = from.frontRoofSlope;
			groundSnowLoad = from.groundSnowLoad;
			collateralLoad = from.collateralLoad;
			deadLoad = from.deadLoad;
			liveLoad = from.liveLoad;
			snowLoadIsCaseStudyEstimate = from.snowLoadIsCaseStudyEstimate;
			hasCrane = from.hasCrane;
			craneBeamHeight = from.craneBeamHeight;
			craneCapacity = from.craneCapacity;
			craneRailHeight = from.craneRailHeight;
			craneRunwayHeight = from.craneRunwayHeight;
			craneTopToWheelBottom = from.craneTopToWheelBottom;
			crossBracingSeparationDistance = from.crossBracingSeparationDistance;
			doorHorizontalLineSpacing = from.doorHorizontalLineSpacing;
			eaveStrutWidth = from.eaveStrutWidth;
			floorThickness = from.floorThickness;
			girtWidth = from.girtWidth;
			purlinHeight = from.purlinHeight;
			purlinSpacing = from.purlinSpacing;
			purlinStartSpace = from.purlinStartSpace;
			purlinWidth = from.purlinWidth;
			skirtElevation = from.skirtElevation;
			wainscotHeight = from.wainscotHeight;
			parapetColumnThickess = from.parapetColumnThickess;
			parapetEndWallCeeColumnWidth = from.parapetEndWallCeeColumnWidth;
			roofInsulationThickness = from.roofInsulationThickness;
			wallInsulationThickness = from.wallInsulationThickness;
			orientationAngle = from.orientationAngle;
			position = from.position;
			nrOfLeftInsetBays = from.nrOfLeftInsetBays;
			nrOfRightInsetBays = from.nrOfRightInsetBays;
			buildingType = from.buildingType;
			frameProfile = from.frameProfile;
			baseCondition = from.baseCondition;
			roofRafterType = from.roofRafterType;
			roofColumnType = from.roofColumnType;
			roofLinerType = from.roofLinerType;
			wallLinerType = from.wallLinerType;
			roofPanelType = from.roofPanelType;
			roofPanelGauge = from.roofPanelGauge;
			wallPanelGauge = from.wallPanelGauge;
			roofBracingDistanceSource = from.roofBracingDistanceSource;
			wrappedCorners = from.wrappedCorners;
			roofColor = from.roofColor;
			wallColor = from.wallColor;
			wainscotPanelColor = from.wainscotPanelColor;
			downspountsColor = from.downspountsColor;
			primaryFramesColor = from.primaryFramesColor;
			secondaryFramesColor = from.secondaryFramesColor;
			floorColor = from.floorColor;
			bayColorEven = from.bayColorEven;
			bayColorOdd = from.bayColorOdd;
			crossBracingColor = from.crossBracingColor;
			doorHorizontalLineColor = from.doorHorizontalLineColor;
			windowColor = from.windowColor;
			soffitColor = from.soffitColor;
			hasGutters = from.hasGutters;
			hasSheetNotch = from.hasSheetNotch;
			hasSoffit = from.hasSoffit;
			interiorColumnsEnabled = from.interiorColumnsEnabled;
			preparedForLeanTo = from.preparedForLeanTo;
			primaryFramesGalvanized = from.primaryFramesGalvanized;
			secondaryFramesGalvanized = from.secondaryFramesGalvanized;
			removeRoofSheeting = from.removeRoofSheeting;
			sideWallGirtFlush = from.sideWallGirtFlush;
			trimEnabled = from.trimEnabled;
			mezzanineNotes = from.mezzanineNotes;
			buildingFastrack = from.buildingFastrack == null ? null : (BuildingFastrack)from.buildingFastrack.Clone();
			roofBracingBayWidths.AddRange(from.roofBracingBayWidths);

			roofTrim.CopyFrom(from.roofTrim);
			cornerTrim.CopyFrom(from.cornerTrim);
			coverTrim.CopyFrom(from.coverTrim);
			baseTrim.CopyFrom(from.baseTrim);
			wainscotTrim.CopyFrom(from.wainscotTrim);

			// The walls of this building were made by its constructor. They stand in as the clones
			// of the source walls, so anything in the graph that refers back to a wall finds them.
			context.RegisterClone(from.frontWall, frontWall);
			context.RegisterClone(from.backWall, backWall);
			context.RegisterClone(from.leftWall, leftWall);
			context.RegisterClone(from.rightWall, rightWall);
			frontWall.CopyFrom(from.frontWall, context);
			backWall.CopyFrom(from.backWall, context);
			leftWall.CopyFrom(from.leftWall, context);
			rightWall.CopyFrom(from.rightWall, context);

			// Adding a roof bay registers it, which links its wall bays to the walls above.
			foreach (RoofBay roofBay in from.roofBays)
			{
				roofBays.Add((RoofBay)roofBay.GraphClone(context));
			}
			for (int i = 0; i < frameLines.Count; i++)
			{
				SetFrameLine(i, (Frame)from.frameLines[i].Clone());
			}

			foreach (Mezzanine mezzanine in from.mezzanines)
			{
				mezzanines.Add((Mezzanine)mezzanine.GraphClone(context));
			}
			foreach (PartitionWall partitionWall in from.partitionWalls)
			{
				partitionWalls.Add((PartitionWall)partitionWall.GraphClone(context));
			}

			isReadOnly = from.isReadOnly;
			active = from.active;
		}

		/// <summary>
		/// Compares the values of two buildings: sizes, loads, types, flags, colours, trims, walls,
		/// roof bays, frames, mezzanines and partition walls. Two nulls are equal.
		/// </summary>
		public static bool AreValuesEqual(Building a, Building b)
		{
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;

			bool areEqual =
				Comparer.AreApproxEqual(a.width, b.width) &&
				Comparer.AreApproxEqual(a.length, b.length) &&
				Comparer.AreApproxEqual(a.backRoofSlope, b.backRoofSlope) &&
				Comparer.AreApproxEqual(a.frontRoofSlope, b.frontRoofSlope) &&
				Comparer.AreApproxEqual(a.groundSnowLoad, b.groundSnowLoad) &&
				Comparer.AreApproxEqual(a.collateralLoad, b.collateralLoad) &&
				Comparer.AreApproxEqual(a.deadLoad, b.deadLoad) &&
				Comparer.AreApproxEqual(a.liveLoad, b.liveLoad) &&
				a.snowLoadIsCaseStudyEstimate == b.snowLoadIsCaseStudyEstimate &&
				a.hasCrane == b.hasCrane &&
				Comparer.AreApproxEqual(a.craneBeamHeight, b.craneBeamHeight) &&
				Comparer.AreApproxEqual(a.craneCapacity, b.craneCapacity) &&
				Comparer.AreApproxEqual(a.craneRailHeight, b.craneRailHeight) &&
				Comparer.AreApproxEqual(a.craneRunwayHeight, b.craneRunwayHeight) &&
				Comparer.AreApproxEqual(a.craneTopToWheelBottom, b.craneTopToWheelBottom) &&
				Comparer.AreApproxEqual(a.crossBracingSeparationDistance, b.crossBracingSeparationDistance) &&
				Comparer.AreApproxEqual(a.doorHorizontalLineSpacing, b.doorHorizontalLineSpacing) &&
				Comparer.AreApproxEqual(a.eaveStrutWidth, b.eaveStrutWidth) &&
				Comparer.AreApproxEqual(a.floorThickness, b.floorThickness) &&
				Comparer.AreApproxEqual(a.girtWidth, b.girtWidth) &&
				Comparer.AreApproxEqual(a.purlinHeight, b.purlinHeight) &&
				Comparer.AreApproxEqual(a.purlinSpacing, b.purlinSpacing) &&
				Comparer.AreApproxEqual(a.purlinStartSpace, b.purlinStartSpace) &&
				Comparer.AreApproxEqual(a.purlinWidth, b.purlinWidth) &&
				Comparer.AreApproxEqual(a.skirtElevation, b.skirtElevation) &&
				Comparer.AreApproxEqual(a.wainscotHeight, b.wainscotHeight) &&
				Comparer.AreApproxEqual(a.parapetColumnThickess, b.parapetColumnThickess) &&
				Comparer.AreApproxEqual(a.parapetEndWallCeeColumnWidth, b.parapetEndWallCeeColumnWidth) &&
				Comparer.AreApproxEqual(a.roofInsulationThickness, b.roofInsulationThickness) &&
				Comparer.AreApproxEqual(a.wallInsulationThickness, b.wallInsulationThickness) &&
				a.nrOfLeftInsetBays == b.nrOfLeftInsetBays &&
				a.nrOfRightInsetBays == b.nrOfRightInsetBays &&
				a.buildingType == b.buildingType &&
				a.frameProfile == b.frameProfile &&
				a.baseCondition == b.baseCondition &&
				a.roofRafterType == b.roofRafterType &&
				a.roofColumnType == b.roofColumnType &&
				a.roofLinerType == b.roofLinerType &&
				a.wallLinerType == b.wallLinerType &&
				a.roofPanelType == b.roofPanelType &&
				a.roofPanelGauge == b.roofPanelGauge &&
				a.wallPanelGauge == b.wallPanelGauge &&
				a.roofBracingDistanceSource == b.roofBracingDistanceSource &&
				a.wrappedCorners == b.wrappedCorners &&
				a.roofColor == b.roofColor &&
				a.wallColor == b.wallColor &&
				a.wainscotPanelColor == b.wainscotPanelColor &&
				a.downspountsColor == b.downspountsColor &&
				a.primaryFramesColor == b.primaryFramesColor &&
				a.secondaryFramesColor == b.secondaryFramesColor &&
				a.hasGutters == b.hasGutters &&
				a.hasSheetNotch == b.hasSheetNotch &&
				a.hasSoffit == b.hasSoffit &&
				a.interiorColumnsEnabled == b.interiorColumnsEnabled &&
				a.preparedForLeanTo == b.preparedForLeanTo &&
				a.primaryFramesGalvanized == b.primaryFramesGalvanized &&
				a.secondaryFramesGalvanized == b.secondaryFramesGalvanized &&
				a.removeRoofSheeting == b.removeRoofSheeting &&
				a.sideWallGirtFlush == b.sideWallGirtFlush &&
				a.trimEnabled == b.trimEnabled &&
				a.mezzanineNotes == b.mezzanineNotes &&
				BuildingFastrack.AreValuesEqual(a.buildingFastrack, b.buildingFastrack) &&
				AreTrimValuesEqual(a.roofTrim, b.roofTrim) &&
				AreTrimValuesEqual(a.cornerTrim, b.cornerTrim) &&
				AreTrimValuesEqual(a.coverTrim, b.coverTrim) &&
				AreTrimValuesEqual(a.baseTrim, b.baseTrim) &&
				AreTrimValuesEqual(a.wainscotTrim, b.wainscotTrim) &&
				SideWall.AreValuesEqual(a.frontWall, b.frontWall) &&
				SideWall.AreValuesEqual(a.backWall, b.backWall) &&
				EndWall.AreValuesEqual(a.leftWall, b.leftWall) &&
				EndWall.AreValuesEqual(a.rightWall, b.rightWall) &&
				a.roofBays.Count == b.roofBays.Count &&
				a.frameLines.Count == b.frameLines.Count &&
				a.mezzanines.Count == b.mezzanines.Count &&
				a.partitionWalls.Count == b.partitionWalls.Count &&
				a.roofBracingBayWidths.Count == b.roofBracingBayWidths.Count;

			for (int i = 0; areEqual && i < a.roofBays.Count; i++)
			{
				areEqual = RoofBay.AreValuesEqual(a.roofBays[i], b.roofBays[i]);
			}
			for (int i = 0; areEqual && i < a.frameLines.Count; i++)
			{
				areEqual = Frame.AreValuesEqual(a.frameLines[i], b.frameLines[i]);
			}
			for (int i = 0; areEqual && i < a.mezzanines.Count; i++)
			{
				areEqual = Mezzanine.AreValuesEqual(a.mezzanines[i], b.mezzanines[i]);
			}
			for (int i = 0; areEqual && i < a.partitionWalls.Count; i++)
			{
				areEqual = ArePartitionWallValuesEqual(a.partitionWalls[i], b.partitionWalls[i]);
			}
			for (int i = 0; areEqual && i < a.roofBracingBayWidths.Count; i++)
			{
				areEqual = Comparer.AreApproxEqual(a.roofBracingBayWidths[i], b.roofBracingBayWidths[i]);
			}
			return areEqual;
		}

		#endregion

		#region Queries

		public static bool IsSingleSlope(FrameProfile frameProfile)
		{
			return frameProfile == FrameProfile.SingleSlope || frameProfile == FrameProfile.LeanTo;
		}

		/// <summary>
		/// Whether the roof is one plane sloping down from the front eave to the back eave.
		/// </summary>
		public bool IsSingleSlope()
		{
			return IsSingleSlope(frameProfile);
		}

		public bool IsRoofOnly()
		{
			return buildingType == BuildingType.RoofOnlyToRemainOpen || buildingType == BuildingType.RoofOnlyToBeEnclosed;
		}

		/// <summary>
		/// Whether the building is to remain open.
		/// </summary>
		public bool IsNotEnclosed()
		{
			return buildingType == BuildingType.RoofOnlyToRemainOpen || buildingType == BuildingType.PartiallySheetedToRemainOpen;
		}

		public bool HasElevatedBays()
		{
			foreach (Wall wall in Walls)
			{
				if (wall.HasElevatedBays())
					return true;
			}
			return false;
		}

		public bool HasOpenBays()
		{
			foreach (Wall wall in Walls)
			{
				if (wall.HasOpenBays())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether any frame line has interior columns, which makes the building modular.
		/// </summary>
		public bool HasInteriorColumns()
		{
			foreach (Frame frame in frameLines)
			{
				if (frame.HasInteriorColumns())
					return true;
			}
			return false;
		}

		public bool HasInsulation()
		{
			return roofInsulationThickness > 0 || wallInsulationThickness > 0;
		}

		/// <summary>
		/// A wall is open when it is set open or the whole building is roof only.
		/// </summary>
		public bool IsWallOpen(Wall wall)
		{
			return IsRoofOnly() || wall.IsOpen;
		}

		/// <summary>
		/// Whether the wall carries sheeting: it is not open and its sheeting is not removed.
		/// </summary>
		public bool ShowWallSheeting(Wall wall)
		{
			return !IsWallOpen(wall) && !wall.RemoveSheeting;
		}

		/// <summary>
		/// Whether an end wall stands on the frame line: the first and last frame line inside the
		/// inset bays.
		/// </summary>
		public bool IsEndWallFrameLine(int frameLine)
		{
			return frameLine == nrOfLeftInsetBays || frameLine == roofBays.Count - nrOfRightInsetBays;
		}

		/// <summary>
		/// Whether the frame line lies in the inset bays, outside the end walls.
		/// </summary>
		public bool IsInsetFrame(int frameLine)
		{
			return frameLine < nrOfLeftInsetBays || frameLine > roofBays.Count - nrOfRightInsetBays;
		}

		/// <summary>
		/// The length taken by the left inset bays; the left end wall stands this far in from the
		/// left end.
		/// </summary>
		public double GetLeftInsetWidth()
		{
			double insetWidth = 0;
			for (int i = 0; i < nrOfLeftInsetBays; i++)
			{
				insetWidth += GetRoofBayWidth(roofBays[i]);
			}
			return insetWidth;
		}

		/// <summary>
		/// The length taken by the right inset bays.
		/// </summary>
		public double GetRightInsetWidth()
		{
			double insetWidth = 0;
			for (int i = roofBays.Count - nrOfRightInsetBays; i < roofBays.Count; i++)
			{
				insetWidth += GetRoofBayWidth(roofBays[i]);
			}
			return insetWidth;
		}

		/// <summary>
		/// The length of the side walls between the end walls.
		/// </summary>
		public double GetSideWallLength()
		{
			return length - GetLeftInsetWidth() - GetRightInsetWidth();
		}

		/// <summary>
		/// The least eave height of the low side wall: 8 ft where the roof has a low side, else the
		/// 9 ft of the front wall.
		/// </summary>
		public double GetMinLowEaveHeight()
		{
			return frameProfile == FrameProfile.Gable ? 2.7432000000000003 : 2.4384;
		}

		/// <summary>
		/// The width a roof bay takes: its own, except for the last bay, which takes the rest of the
		/// length.
		/// </summary>
		public double GetRoofBayWidth(RoofBay roofBay)
		{
			return frontWall.GetBayWidth(roofBay.FrontBay);
		}

		/// <summary>
		/// Distance of the frame line from the left end of the building.
		/// </summary>
		public double GetFramelineDistanceFromLeftEndWall(int frameLine)
		{
			double distance = 0;
			for (int i = 0; i < frameLine; i++)
			{
				distance += GetRoofBayWidth(roofBays[i]);
			}
			return distance;
		}

		/// <summary>
		/// The Y of the frame line; frame line 0 is at -Length/2.
		/// </summary>
		public double GetFrameY(int frameLine)
		{
			return GetFramelineDistanceFromLeftEndWall(frameLine) - 0.5 * length;
		}

		/// <summary>
		/// The Y of the frame line, and how far the frame's middle plane lies from it. A frame at
		/// an end wall stands inside the girts, and a frame at an end of the building inside the
		/// building, so they are moved inwards.
		/// </summary>
		public double GetFrameY(int frameLine, out double planeOffset)
		{
			bool isInset = IsInsetFrame(frameLine);
			double halfThickness = 0.5 * GetFrameType(isInset).Thickness;
			planeOffset = 0;
			if (frameLine == nrOfLeftInsetBays)
				planeOffset = girtWidth + halfThickness;
			else if (frameLine == roofBays.Count - nrOfRightInsetBays)
				planeOffset = -girtWidth - halfThickness;
			else if (frameLine == 0)
				planeOffset = halfThickness;
			else if (frameLine == roofBays.Count)
				planeOffset = -halfThickness;
			return GetFrameY(frameLine);
		}

		/// <summary>
		/// The Y of the frame line with its frame plane offset, the end wall standing on it
		/// (<see langword="null"/> when none does), whether it is an inset frame, and the plane
		/// offset of the end wall's parapet columns, just outside the frame.
		/// </summary>
		public double GetFrameY(int frameLine, out EndWall parapetEndWall, out bool isInset,
			out double framePlaneOffset, out double purlinPlaneOffset)
		{
			double frameY = GetFrameY(frameLine, out framePlaneOffset);
			isInset = IsInsetFrame(frameLine);
			FrameShape frameShape = GetFrameType(isInset);
			FrameShape columnShape = GetFrameType(false);
			double columnOffset = 0.5 * frameShape.Thickness + 0.5 * columnShape.Thickness;
			parapetEndWall = null;
			purlinPlaneOffset = 0;
			if (frameLine == nrOfLeftInsetBays)
			{
				parapetEndWall = leftWall;
				purlinPlaneOffset = framePlaneOffset - columnOffset;
			}
			else if (frameLine == roofBays.Count - nrOfRightInsetBays)
			{
				parapetEndWall = rightWall;
				purlinPlaneOffset = framePlaneOffset + columnOffset;
			}
			return frameY;
		}

		/// <summary>
		/// The shape of the primary frames, or of the lighter frames in the inset bays.
		/// </summary>
		public FrameShape GetFrameType(bool isInset)
		{
			// Members of constant depth: the columns first, then the rafters.
			FrameShape frameShape;
			if (isInset)
			{
				frameShape = new FrameShape(0.1524, 0.1016); // 6 in, 4 in
				frameShape.SegmentWidthsList.Add(new SegmentWidths(0.2032, 0.2032)); // 8 in
				frameShape.SegmentWidthsList.Add(new SegmentWidths(0.2032, 0.2032));
			}
			else
			{
				frameShape = new FrameShape(0.2032, 0.1524); // 8 in, 6 in
				frameShape.SegmentWidthsList.Add(new SegmentWidths(0.3048, 0.3048)); // 12 in
				frameShape.SegmentWidthsList.Add(new SegmentWidths(0.4572, 0.4572)); // 18 in
			}
			return frameShape;
		}

		public FrameShape GetFrameType(int frameLine, out bool isInset)
		{
			isInset = IsInsetFrame(frameLine);
			return GetFrameType(isInset);
		}

		/// <summary>
		/// The cross section of a frame. The outer contour runs up the back column's outer face
		/// (inside the girts), along the top of the rafters (under the purlins) and down the front
		/// column; the inner contour follows it inside the members, point for point.
		/// </summary>
		public void GetFrameContour(out Polyline2D inner, out Polyline2D outer, bool isInset)
		{
			FrameShape frameShape = GetFrameType(isInset);
			SegmentWidths columnWidths = frameShape.SegmentWidthsList[0];
			SegmentWidths rafterWidths = frameShape.SegmentWidthsList[frameShape.SegmentWidthsList.Count - 1];
			double columnDepth = columnWidths.SubSegments[0].StartWidth;
			double rafterDepth = rafterWidths.SubSegments[0].StartWidth;

			Polyline2D rafterTop = GetRoofContour(false, purlinHeight);
			double xBack = -0.5 * width + girtWidth;
			double xFront = 0.5 * width - girtWidth;

			outer = new Polyline2D();
			outer.Add(new Point2D(xBack, 0));
			outer.Add(new Point2D(xBack, GetIntersectionHeight(xBack, rafterTop)));
			foreach (Point2D point in rafterTop)
			{
				if (point.X > xBack + eps && point.X < xFront - eps)
					outer.Add(point);
			}
			outer.Add(new Point2D(xFront, GetIntersectionHeight(xFront, rafterTop)));
			outer.Add(new Point2D(xFront, 0));

			double[] depths = new double[outer.Count - 1];
			for (int i = 0; i < depths.Length; i++)
			{
				depths[i] = rafterDepth;
			}
			depths[0] = columnDepth;
			depths[depths.Length - 1] = columnDepth;
			inner = GetOffsetContour(outer, depths);
		}

		/// <summary>
		/// Roof height at x, on the roof contour without extensions.
		/// </summary>
		public double GetRoofIntersectionHeight(double x)
		{
			return GetIntersectionHeight(x, GetRoofContour());
		}

		/// <summary>
		/// Height of the highest point of the roof.
		/// </summary>
		public double GetRoofPeakHeight()
		{
			return GetRoofPeakPosition().Y;
		}

		/// <summary>
		/// The highest point of the roof contour: the ridge of a gable, the front eave of a single
		/// slope.
		/// </summary>
		public Point2D GetRoofPeakPosition()
		{
			Polyline2D roofContour = GetRoofContour();
			Point2D peak = roofContour[0];
			foreach (Point2D point in roofContour)
			{
				if (point.Y > peak.Y)
					peak = point;
			}
			return peak;
		}

		/// <summary>
		/// The plan rectangle of the building, without roof extensions.
		/// </summary>
		public Bounds2D GetBuildingXYBounds()
		{
			return new Bounds2D(new Point2D(-0.5 * width, -0.5 * length), new Point2D(0.5 * width, 0.5 * length));
		}

		/// <summary>
		/// The plan rectangle of the roof, with its eave and gable extensions.
		/// </summary>
		public Bounds2D GetRoofXYBounds()
		{
			return new Bounds2D(new Point2D(RoofX1, RoofY1), new Point2D(RoofX2, RoofY2));
		}

		#endregion

		#region Roof contours

		/// <summary>
		/// The roof across the width, from the back eave at x = -Width/2 to the front eave at
		/// x = +Width/2, without extensions.
		/// </summary>
		public Polyline2D GetRoofContour()
		{
			return GetRoofContour(0, 0);
		}

		/// <summary>
		/// The roof over a roof bay, extended over the eave extensions of its wall bays.
		/// </summary>
		public Polyline2D GetRoofContour(int roofBayIndex)
		{
			return GetRoofContour(roofBayIndex, true);
		}

		/// <summary>
		/// The roof over a roof bay, extended over the eave extensions of its wall bays when
		/// applyExtensions is set.
		/// </summary>
		public Polyline2D GetRoofContour(int roofBayIndex, bool applyExtensions)
		{
			if (!applyExtensions)
				return GetRoofContour(0, 0);
			RoofBay roofBay = roofBays[roofBayIndex];
			return GetRoofContour(roofBay.BackBay.EffectiveEaveExtension, roofBay.FrontBay.EffectiveEaveExtension);
		}

		/// <summary>
		/// The roof, extended over the largest eave extension of each side wall when
		/// applyExtensions is set, and moved normalOffset into the building square to the roof.
		/// The ends keep their x.
		/// </summary>
		public Polyline2D GetRoofContour(bool applyExtensions, double normalOffset)
		{
			Polyline2D roofContour;
			if (applyExtensions)
				roofContour = GetRoofContour(backWall.GetMaxEaveExtension(), frontWall.GetMaxEaveExtension());
			else
				roofContour = GetRoofContour(0, 0);
			return GetOffsetContour(roofContour, normalOffset);
		}

		/// <summary>
		/// The lower edge of the roof trim under a roof contour: the contour moved the trim width
		/// into the building, with the ends straight below the contour's ends.
		/// </summary>
		public Polyline2D GetTrimmedRoofContour(Polyline2D roofContour)
		{
			return GetOffsetContour(roofContour, roofTrim.Width);
		}

		/// <summary>
		/// The roof contour, with points added beyond the eaves for extensions above zero. Each
		/// extension is measured in plan and follows its roof slope.
		/// </summary>
		private Polyline2D GetRoofContour(double backExtension, double frontExtension)
		{
			double halfWidth = 0.5 * width;
			double frontEaveHeight = frontWall.EaveHeight;
			double backEaveHeight;
			if (IsSingleSlope())
			{
				// The back eave follows from the front eave and the slope, as in
				// SideWall.EffectiveHeight.
				backEaveHeight = frontEaveHeight - backRoofSlope * width;
			}
			else
			{
				backEaveHeight = backWall.EaveHeight;
			}

			Polyline2D roofContour = new Polyline2D();
			if (backExtension > 0)
				roofContour.Add(new Point2D(-halfWidth - backExtension, backEaveHeight - backExtension * EffectiveBackRoofSlope));
			roofContour.Add(new Point2D(-halfWidth, backEaveHeight));
			if (!IsSingleSlope())
			{
				// The ridge is where the two slopes, rising from their eaves, meet. Slopes that do
				// not meet above the building give no ridge.
				double slopeSum = backRoofSlope + frontRoofSlope;
				if (slopeSum != 0)
				{
					double peakX = (frontEaveHeight - backEaveHeight + (frontRoofSlope - backRoofSlope) * halfWidth) / slopeSum;
					if (peakX > -halfWidth + eps && peakX < halfWidth - eps)
						roofContour.Add(new Point2D(peakX, backEaveHeight + backRoofSlope * (peakX + halfWidth)));
				}
			}
			roofContour.Add(new Point2D(halfWidth, frontEaveHeight));
			if (frontExtension > 0)
				roofContour.Add(new Point2D(halfWidth + frontExtension, frontEaveHeight - frontExtension * EffectiveFrontRoofSlope));
			return roofContour;
		}

		private static Polyline2D GetOffsetContour(Polyline2D contour, double offset)
		{
			double[] offsets = new double[Math.Max(0, contour.Count - 1)];
			for (int i = 0; i < offsets.Length; i++)
			{
				offsets[i] = offset;
			}
			return GetOffsetContour(contour, offsets);
		}

		/// <summary>
		/// Moves each segment of a contour by its own offset to the right of the direction of
		/// travel, which is into the building for the roof and frame contours. Inner points are
		/// where neighbouring moved segments meet. An end point stays on the line through the
		/// original end that is square to the axis nearest its segment: vertical for a roof end,
		/// horizontal for a column foot.
		/// </summary>
		private static Polyline2D GetOffsetContour(Polyline2D contour, double[] offsets)
		{
			Polyline2D result = new Polyline2D(contour.Count);
			if (contour.Count < 2)
			{
				result.AddRange(contour);
				return result;
			}

			int segmentCount = contour.Count - 1;
			Vector2D[] directions = new Vector2D[segmentCount];
			Point2D[] origins = new Point2D[segmentCount];
			for (int i = 0; i < segmentCount; i++)
			{
				Vector2D direction = (contour[i + 1] - contour[i]).GetUnit();
				directions[i] = direction;
				origins[i] = contour[i] + new Vector2D(direction.Y, -direction.X) * offsets[i];
			}

			result.Add(GetEndPoint(contour[0], origins[0], directions[0]));
			for (int i = 1; i < segmentCount; i++)
			{
				Point2D? corner = Line2D.GetIntersection(new Line2D(origins[i - 1], directions[i - 1]), new Line2D(origins[i], directions[i]));
				result.Add(corner ?? origins[i]);
			}
			result.Add(GetEndPoint(contour[contour.Count - 1], origins[segmentCount - 1], directions[segmentCount - 1]));
			return result;
		}

		private static Point2D GetEndPoint(Point2D end, Point2D origin, Vector2D direction)
		{
			if (Math.Abs(direction.X) >= Math.Abs(direction.Y))
				return origin + direction * ((end.X - origin.X) / direction.X);
			return origin + direction * ((end.Y - origin.Y) / direction.Y);
		}

		#endregion

		#region Static contour queries

		/// <summary>
		/// Height of a contour at x, interpolated on the segment that spans x. Beyond the contour
		/// the nearest end segment is extended. Vertical segments are passed over.
		/// </summary>
		public static double GetIntersectionHeight(double x, Polyline2D contour)
		{
			int nearestSegment = -1;
			double nearestDistance = double.MaxValue;
			for (int i = 1; i < contour.Count; i++)
			{
				Point2D p1 = contour[i - 1];
				Point2D p2 = contour[i];
				if (p1.X == p2.X)
					continue;
				double minX = Math.Min(p1.X, p2.X);
				double maxX = Math.Max(p1.X, p2.X);
				if (x >= minX && x <= maxX)
					return p1.Y + (p2.Y - p1.Y) * (x - p1.X) / (p2.X - p1.X);
				double distance = x < minX ? minX - x : x - maxX;
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearestSegment = i;
				}
			}
			if (nearestSegment < 0)
				return GetRoofPeakHeight(contour);
			Point2D a = contour[nearestSegment - 1];
			Point2D b = contour[nearestSegment];
			return a.Y + (b.Y - a.Y) * (x - a.X) / (b.X - a.X);
		}

		/// <summary>
		/// The part of a contour between xLeft and xRight, cut at both x. A contour that misses
		/// the range gives fewer than two points.
		/// </summary>
		public static Polyline2D GetRoofPoints(double xLeft, double xRight, Polyline2D roofContour)
		{
			Polyline2D points = new Polyline2D();
			for (int i = 1; i < roofContour.Count; i++)
			{
				Point2D p1 = roofContour[i - 1];
				Point2D p2 = roofContour[i];
				if (Math.Max(p1.X, p2.X) < xLeft || Math.Min(p1.X, p2.X) > xRight)
					continue;
				AddPoint(points, ClipToRange(p1, p2, xLeft, xRight));
				AddPoint(points, ClipToRange(p2, p1, xLeft, xRight));
			}
			return points;
		}

		private static Point2D ClipToRange(Point2D p, Point2D other, double xLeft, double xRight)
		{
			double x = p.X;
			if (x < xLeft)
				x = xLeft;
			else if (x > xRight)
				x = xRight;
			else
				return p;
			return new Point2D(x, p.Y + (other.Y - p.Y) * (x - p.X) / (other.X - p.X));
		}

		private static void AddPoint(Polyline2D points, Point2D point)
		{
			if (points.Count == 0 || !Comparer.AreApproxEqual(points[points.Count - 1], point))
				points.Add(point);
		}

		/// <summary>
		/// The largest height of the points; 0 for none.
		/// </summary>
		public static double GetRoofPeakHeight(Polyline2D roofContour)
		{
			if (roofContour.Count == 0)
				return 0;
			double height = roofContour[0].Y;
			foreach (Point2D point in roofContour)
			{
				height = Math.Max(height, point.Y);
			}
			return height;
		}

		/// <summary>
		/// The smallest height of the points; 0 for none.
		/// </summary>
		public static double GetRoofLowestHeight(Polyline2D roofContour)
		{
			if (roofContour.Count == 0)
				return 0;
			double height = roofContour[0].Y;
			foreach (Point2D point in roofContour)
			{
				height = Math.Min(height, point.Y);
			}
			return height;
		}

		#endregion

		#region Events

		protected virtual void OnModified()
		{
			if (Modified != null)
				Modified(this, null);
		}

		private void AssertWritable()
		{
			if (isReadOnly)
				throw new NotSupportedException("The object is readonly");
		}

		private Trim[] GetTrims()
		{
			return new Trim[] { roofTrim, cornerTrim, coverTrim, baseTrim, wainscotTrim };
		}

		/// <summary>
		/// Attaches the handlers that keep the roof bays registered and the frame lines in step,
		/// and that pass changes of the parts on as <see cref="Modified"/>.
		/// </summary>
		private void SubscribeToEvents()
		{
			roofBays.Added += roofBays_Added;
			roofBays.Removed += roofBays_Removed;
			roofBays.Set += roofBays_Set;
			foreach (RoofBay roofBay in roofBays)
			{
				roofBay.Modified += part_Modified;
			}
			foreach (Wall wall in Walls)
			{
				wall.Modified += part_Modified;
			}
			foreach (Frame frame in frameLines)
			{
				frame.Modified += part_Modified;
			}
			foreach (Trim trim in GetTrims())
			{
				trim.Modified += part_Modified;
			}
			mezzanines.Added += mezzanines_Changed;
			mezzanines.Removed += mezzanines_Changed;
			partitionWalls.Added += partitionWalls_Changed;
			partitionWalls.Removed += partitionWalls_Changed;
		}

		private void SetFrameLine(int index, Frame frame)
		{
			frameLines[index].Modified -= part_Modified;
			frameLines[index] = frame;
			frame.Modified += part_Modified;
		}

		private void roofBays_Added(object sender, int index, RoofBay item)
		{
			item.Register(this);
			item.Modified += part_Modified;
			// The new roof bay ends at a new frame line.
			Frame frame = new Frame();
			frame.Modified += part_Modified;
			frameLines.Insert(index + 1, frame);
			OnModified();
		}

		private void roofBays_Removed(object sender, int index, RoofBay item)
		{
			item.Modified -= part_Modified;
			item.Unregister(this);
			frameLines[index + 1].Modified -= part_Modified;
			frameLines.RemoveAt(index + 1);
			OnModified();
		}

		private void roofBays_Set(object sender, int index, RoofBay oldItem, RoofBay newItem)
		{
			oldItem.Modified -= part_Modified;
			oldItem.Unregister(this);
			newItem.Register(this);
			newItem.Modified += part_Modified;
			OnModified();
		}

		private void mezzanines_Changed(object sender, int index, Mezzanine item)
		{
			OnModified();
		}

		private void partitionWalls_Changed(object sender, int index, PartitionWall item)
		{
			OnModified();
		}

		private void part_Modified(object sender, EventArgs e)
		{
			OnModified();
		}

		#endregion

		#region Private helpers

		private static bool ArePartitionWallValuesEqual(PartitionWall a, PartitionWall b)
		{
			return Comparer.AreApproxEqual(a.Position, b.Position) &&
				Comparer.AreApproxEqual(a.EndPosition, b.EndPosition) &&
				Comparer.AreApproxEqual(a.InsulationThickness, b.InsulationThickness) &&
				Comparer.AreApproxEqual(a.GirtSpacing, b.GirtSpacing) &&
				a.HasBaseTrim == b.HasBaseTrim &&
				a.HasTopClosureTrim == b.HasTopClosureTrim &&
				a.PanelType == b.PanelType &&
				a.FramedOpenings.Count == b.FramedOpenings.Count;
		}

		private static bool AreTrimValuesEqual(Trim a, Trim b)
		{
			return a.Present == b.Present &&
				Comparer.AreApproxEqual(a.Width, b.Width) &&
				Comparer.AreApproxEqual(a.Elevation, b.Elevation) &&
				a.Color == b.Color;
		}

		#endregion

		#region IDeserializationCallback Members

		public void OnDeserialization(object sender)
		{
			SubscribeToEvents();
		}

		#endregion
	}
}
