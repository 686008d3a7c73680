
/*
 * Holds wind results for IWindResult: zone flags, elevation, a response string, and WindSpeed and
 * WindServiceability10Yr, which are nullable so either can be absent.
 */
namespace ALTENOR.Query
{
	public class WindResult : IWindResult
	{
        public double? WindSpeed { get; set; }
        public bool IsSpecialWindZone { get; set; }
        public string Elevation { get; set; }
        public bool IsHurricaneWindDebrisZone { get; set; }
        public bool IsHurricaneWindDebris1MileZone { get; set; }
        public double? WindServiceability10Yr { get; set; }
        public string WindLoadResponse { get; set; }        
	}
}
