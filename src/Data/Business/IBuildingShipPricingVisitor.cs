/*
 * Visitor with one Visit overload for each of the two ship pricing classes.
 */
namespace ALTENOR.Data.Business
{
    public interface IBuildingShipPricingVisitor
    {
        void Visit(BuildingShipPricingWestCoast pricing);

        void Visit(BuildingShipper pricing);
    }
}
