using System;
using ALTENOR.Data;

namespace ALTENOR.Services
{
	/// <summary>
	/// Makes the buildings a job starts from: a plain gable building and a lean-to for a side of
	/// another building. The buildings come back active.
	/// </summary>
	public static class BuildingFactory
	{
		#region Constants

		private const double DefaultWidth = 12.192; // 40 ft
		private const double DefaultLength = 18.288; // 60 ft
		private const double DefaultEaveHeight = 4.2672; // 14 ft
		private const double DefaultRoofSlope = 1.0 / 12.0;
		private const double DefaultLiveLoad = 97.85374106099746; // 20 psf

		private const double DefaultLeanToWidth = 6.096; // 20 ft

		/// <summary>
		/// How far the high eave of a lean-to sits below the lower eave of its parent, the same
		/// drop that BuildingManagerService.AdjustLeanToDimensions keeps.
		/// </summary>
		private const double LeanToEaveDrop = 1;

		#endregion

		#region Public methods

		/// <summary>
		/// A fully sheeted gable building 40 ft wide, 60 ft long and 14 ft to the eaves, with a 1:12
		/// roof, three roof bays of 20 ft and end wall bays laid out for the width.
		/// </summary>
		public static Building CreateDefaultBuilding()
		{
			Building building = new Building();
			building.FrameProfile = FrameProfile.Gable;
			building.BuildingType = BuildingType.FullySheeted;
			building.Width = DefaultWidth;
			building.Length = DefaultLength;
			building.BackRoofSlope = DefaultRoofSlope;
			building.FrontRoofSlope = DefaultRoofSlope;
			building.LiveLoad = DefaultLiveLoad;
			building.FrontWall.EaveHeight = DefaultEaveHeight;
			building.BackWall.EaveHeight = DefaultEaveHeight;
			building.CreateInitialRoofBays();
			building.LeftWall.CreateInitialBays();
			building.RightWall.CreateInitialBays();
			building.Activate();
			return building;
		}

		/// <summary>
		/// A lean-to for the given side of the parent. Its high front eave stands against the
		/// parent, below the parent's lower eave, and its roof falls away from the parent. Along a
		/// side wall it runs the parent's length with the parent's roof bays, in reverse on the front
		/// where it is turned by π, so the frame lines meet; along an end wall it runs the parent's
		/// width. It takes the parent's design loads.
		/// </summary>
		public static Building CreateDefaultLeanToBuilding(Building parent, Side attachmentSide)
		{
			Building building = new Building();
			building.FrameProfile = FrameProfile.LeanTo;
			building.BuildingType = BuildingType.PartiallySheetedToBeEnclosed;
			building.Width = DefaultLeanToWidth;
			building.BackRoofSlope = DefaultRoofSlope;
			building.FrontRoofSlope = DefaultRoofSlope;

			double highEaveHeight = Math.Min(parent.FrontWall.EffectiveEaveHeight, parent.BackWall.EffectiveEaveHeight) - LeanToEaveDrop;
			building.FrontWall.EaveHeight = highEaveHeight;
			building.BackWall.EaveHeight = highEaveHeight - DefaultRoofSlope * DefaultLeanToWidth;

			if (attachmentSide == Side.Front || attachmentSide == Side.Back)
			{
				building.Length = parent.Length;
				foreach (RoofBay parentRoofBay in parent.RoofBays)
				{
					building.RoofBays.Insert(attachmentSide == Side.Front ? 0 : building.RoofBays.Count, new RoofBay(parentRoofBay.EffectiveWidth));
				}
			}
			else
			{
				building.Length = parent.Width;
				building.CreateInitialRoofBays();
			}
			building.LeftWall.CreateInitialBays();
			building.RightWall.CreateInitialBays();

			CopyDesignLoads(parent, building);
			building.Activate();
			return building;
		}

		/// <summary>
		/// Copies the dead, live, collateral and ground snow loads, with the snow load's estimate
		/// flag.
		/// </summary>
		public static void CopyDesignLoads(Building from, Building to)
		{
			to.DeadLoad = from.DeadLoad;
			to.LiveLoad = from.LiveLoad;
			to.CollateralLoad = from.CollateralLoad;
			to.GroundSnowLoad = from.GroundSnowLoad;
			to.SnowLoadIsCaseStudyEstimate = from.SnowLoadIsCaseStudyEstimate;
		}

		#endregion
	}
}
