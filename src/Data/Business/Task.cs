using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A note or a task attached to a customer, job, person or company; its activities, followers
	/// and status are the TaskActivity, TaskFollower and TaskStatus beside it.
	/// </summary>
	[Serializable]
	public class Task
	{
	}
}
