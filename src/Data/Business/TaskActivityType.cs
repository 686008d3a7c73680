/*
 * Task activity types; only None, at zero, is defined.
 */
namespace ALTENOR.Data.Business
{
    public enum TaskActivityType
    {
        None = 0
    }
}
