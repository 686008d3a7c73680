/*
 * Read-only snow result; GroundSnow is nullable, so the value may be absent.
 */
namespace ALTENOR.Query
{
	public interface ISnowResult
	{
        double? GroundSnow { get; }
        bool IsSnowCaseStudy { get; }
        string SnowLoadResponse { get; }
	}
}
