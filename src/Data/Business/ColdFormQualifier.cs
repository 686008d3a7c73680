/*
 * Checks whether a job and building fall within fixed caps on snow load, wind speed, width and
 * eave height, a gable or lean-to frame and set roof slopes; a null argument gives false.
 */
using System;

namespace ALTENOR.Data.Business
{
	public static class ColdFormQualifier
	{
		public static bool Qualifies(Job job, Building building)
		{
			if (job == null || building == null) return false;
			if (!Qualifies(building.GroundSnowLoad, job.WindSpeed, building.Width)) return false;
			if (building.FrameProfile != FrameProfile.Gable && building.FrameProfile != FrameProfile.LeanTo) return false;

			// Slopes must be 0.25 within 0.00001, so 0.2501 fails; FrontRoofSlope is checked only
			// for Gable.
			if (Math.Abs(building.BackRoofSlope - 0.25) > 0.00001) return false;
			if (building.FrameProfile == FrameProfile.Gable && Math.Abs(building.FrontRoofSlope - 0.25) > 0.00001) return false;

			if (building.FrontWall.EaveHeight > 4.87681) return false;
			if (building.BackWall.EaveHeight > 4.87681) return false;

			return true;
		}

		public static bool Qualifies(double groundSnowLoad, double windSpeed, double width)
		{
			if (groundSnowLoad > 48.926875530498734) return false;
			if (windSpeed > 193.12129007376308) return false;
			if (width > 12.19201) return false;

			return true;
		}
	}
}
