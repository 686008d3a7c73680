using System.Collections.Generic;

namespace ALTENOR.Data
{
	/// <summary>
	/// The seismic zones each building code uses: the UBC uses zones 0 to 4, the other codes use
	/// seismic design categories A to E. The first zone listed is the default.
	/// </summary>
	public static class SeismicZoneUtil
	{
		/// <summary>
		/// Gets the zones of a building code; an unknown code has none.
		/// </summary>
		public static List<SeismicZone> GetSeismicZones(BuildingCode buildingCode)
		{
			switch (buildingCode)
			{
				case BuildingCode.Unknown:
					return new List<SeismicZone>();
				case BuildingCode.UBC97:
					return new List<SeismicZone> { SeismicZone.Zero, SeismicZone.One, SeismicZone.TwoA, SeismicZone.TwoB, SeismicZone.Three, SeismicZone.Four };
				default:
					return new List<SeismicZone> { SeismicZone.A, SeismicZone.B, SeismicZone.C, SeismicZone.D, SeismicZone.E };
			}
		}

		/// <summary>
		/// Determines whether the zone belongs to the building code. For a code without zones only
		/// <see cref="SeismicZone.NotApplicable"/> fits.
		/// </summary>
		public static bool IsSeismicZoneForBuildingCode(SeismicZone seismicZone, BuildingCode buildingCode)
		{
			List<SeismicZone> seismicZones = GetSeismicZones(buildingCode);
			if (seismicZones.Count == 0)
				return seismicZone == SeismicZone.NotApplicable;
			return seismicZones.Contains(seismicZone);
		}
	}
}
