
/*
 * Holds a nullable ground snow value, a case-study flag and a response string for ISnowResult.
 */
namespace ALTENOR.Query
{
	public class SnowResult : ISnowResult
	{
        public double? GroundSnow { get; set; }        
        public bool IsSnowCaseStudy { get; set; }
        public string SnowLoadResponse { get; set; }		
	}
}
