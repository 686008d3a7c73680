/*
 * Physical quantity kinds, implicitly 0 to 9, with None first.
 */
namespace ALTENOR.Data
{
    public enum Quantity
    {
        None,
        Angle,
        Length,
        Area,
        Volume,
        Mass,
        Time,
        Speed,
        Length4,
        MassPerLength
    }
}
