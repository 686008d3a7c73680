/*
 * Accessory contract: identity through IIdentifiable, settable code, name, description and cost,
 * and visitor dispatch through Accept.
 */
namespace ALTENOR.Data.Business
{
    public interface IAccessory : IIdentifiable
    {
        string Code { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        decimal Cost { get; set; }

        void Accept(IAccessoryVisitor visitor);
    }
}
