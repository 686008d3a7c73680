/*
 * Panel gauges whose values are the gauge numbers, 24 and 26.
 */
namespace ALTENOR.Data
{
    public enum PanelGauge : byte
    {
        Gauge24 = 24,
        Gauge26 = 26
    }
}
