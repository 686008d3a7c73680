/*
 * Company departments numbered by tens, with None as the zero default.
 */
namespace ALTENOR.Data.Business
{
    public enum Department
    {
        None = 0,

        Sales = 10,

        Detailing = 20,

        Ordering = 30,

        CustomerService = 40,

        IT = 50
    }
}
