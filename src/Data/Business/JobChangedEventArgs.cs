/*
 * Event data for a change of Job value, with the old and new values passed to the generic
 * ValueChangedEventArgs base.
 */
namespace ALTENOR.Data.Business
{
	public partial class JobChangedEventArgs : ValueChangedEventArgs<Job>
	{
		public JobChangedEventArgs(Job oldValue, Job newValue) : base(oldValue, newValue)
		{
		}
	}
}
