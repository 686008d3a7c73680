/*
 * Board event codes 1 to 4 as int constants, not an enum; callers compile the values in.
 */
namespace ALTENOR.Data.Business
{
    public static class JobBoardEventType
    {
        public const int StatusChanged = 1;
        public const int NoteAdded = 2;
        public const int Reordered = 3;
        public const int Reassigned = 4;
    }
}
