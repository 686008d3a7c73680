/*
 * Saves a job; the flag asks for a save even when read-only. Returns a bool.
 */
namespace ALTENOR.Data.Business
{
    public interface IJobSaver
    {
        bool SaveJob(bool forceSaveEvenIfReadOnly);
    }
}
