/*
 * Byte-backed unit systems; Metric is zero and so the default.
 */
namespace ALTENOR.Data
{
    public enum MeasurementsSystem : byte { Metric, Imperial }
}
