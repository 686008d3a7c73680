/*
 * One read-only UnitConverter per measure, nine in all: small, normal and big distance, area,
 * angle, weight, big weight, weight per area, and speed.
 */
namespace ALTENOR.Data
{
    public interface IUnitConverterProvider
    {
        UnitConverter SmallDistanceUnitConverter { get; }

        UnitConverter DistanceUnitConverter { get; }

        UnitConverter AreaUnitConverter { get; }

        UnitConverter BigDistanceUnitConverter { get; }

        UnitConverter AngleUnitConverter { get; }

        UnitConverter WeightUnitConverter { get; }

        UnitConverter BigWeightUnitConverter { get; }

        UnitConverter WeightPerAreaUnitConverter { get; }

        UnitConverter SpeedConverter { get; }
    }
}
