/*
 * Read-only wind result with nullable speed and serviceability values, two hurricane debris zone
 * flags, elevation text and response text.
 */
namespace ALTENOR.Query
{
	public interface IWindResult
	{
        double? WindSpeed { get; }
        bool IsSpecialWindZone { get; }
        string Elevation { get; }

        bool IsHurricaneWindDebrisZone { get; }
        bool IsHurricaneWindDebris1MileZone { get; }

        double? WindServiceability10Yr { get; }
        string WindLoadResponse { get; }
	}
}
