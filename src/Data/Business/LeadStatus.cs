/*
 * Lead states from None (0) to Inactive (80), with Temporary set apart at 255.
 */
namespace ALTENOR.Data.Business
{
    public enum LeadStatus
    {
        None = 0,
        New = 5,
        Contacting = 10,
        Quoting = 15,
        Quoted = 20,
        Closing = 30,
        Sold = 50,
        InvalidInfo = 60,
        Duplicate = 70,
        Cold = 75,
        Inactive = 80,
        Temporary = 255
    }
}
