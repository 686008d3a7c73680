/*
 * Note contact channels stepping by ten from None at zero.
 */
namespace ALTENOR.Data.Business
{
    public enum NoteActionType
    {
        None = 0,
        Email = 10,
        Call = 20,
        Mail = 30,
        Chat = 40,
        Fax = 50
    }
}
