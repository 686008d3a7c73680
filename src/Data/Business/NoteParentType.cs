/*
 * Kinds of record a note attaches to, with None at zero.
 */
namespace ALTENOR.Data.Business
{
    public enum NoteParentType
    {
        None = 0,
        Customer = 10,
        Job = 20,
        Personnel = 30,
        Company = 40
    }
}
