/*
 * Shipper pricing basis: Distance (0, the default) or FlatRate (10).
 */
namespace ALTENOR.Data.Business
{
    public enum BuildingShipperType
    {
        Distance = 0,
        FlatRate = 10
    }
}
