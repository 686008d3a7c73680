/*
 * General status: None zero, Active ten, Inactive 255.
 */
namespace ALTENOR.Data
{
    public enum StatusType
    {
        None = 0,
        Active = 10,
        Inactive = 255
    }
}
