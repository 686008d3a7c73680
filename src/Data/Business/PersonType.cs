/*
 * Byte-backed person kinds: None 0, Personnel 1, Customer 2.
 */
namespace ALTENOR.Data.Business
{
    public enum PersonType: byte
    {
        None = 0,
        Personnel = 1,
        Customer = 2
    }
}
