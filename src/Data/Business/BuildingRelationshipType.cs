/*
 * Building relationship kinds with implicit values 0, 1, 2, so Main is the default.
 */
namespace ALTENOR.Data.Business
{
    public enum BuildingRelationshipType
    {
        Main,
        LeanTo,
        Attached
    }
}
