/*
 * Visitor with one Visit overload for AccessoryType and one for LineItem.
 */
namespace ALTENOR.Data.Business
{
    public interface IAccessoryVisitor
    {
        void Visit(AccessoryType accessoryType);

        void Visit(LineItem lineItem);
    }
}
