using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR
{
	/// <summary>Job Prep form endpoints on BusinessServer.</summary>
	public interface IBusinessServerJobPrep
	{
		/// <summary>
		/// notifySalesperson controls whether the salesperson is told about the new form.
		/// </summary>
		JobPrepForm CreateJobPrepForm(Guid jobLogicalId, Guid? actorLogicalId, string actorFullName, bool notifySalesperson);
		JobPrepForm GetJobPrepFormByJobLogicalId(Guid jobLogicalId);
		JobPrepForm SaveJobPrepForm(JobPrepForm form, Guid? actorLogicalId, string actorFullName);
		/// <summary>
		/// Submits by job logical id rather than by a form instance.
		/// </summary>
		JobPrepForm SubmitJobPrepForm(Guid jobLogicalId, Guid? actorLogicalId, string actorFullName);
		/// <summary>
		/// Changes one status-list item and records the actor.
		/// </summary>
		JobPrepFormListItem UpdateJobPrepListItem(JobPrepFormListItem item, Guid? actorLogicalId, string actorFullName);

		/// <summary>Pending Job Prep forms for the given sales person.</summary>
		IList<JobPrepFormPendingItem> GetPendingJobPrepForms(Guid salesPersonLogicalId);

		/// <summary>Status-list items still open for the given job.</summary>
		IList<JobPrepFormListItem> GetOpenJobPrepRfis(Guid jobLogicalId);

		/// <summary>True if this customer has at least one other Job in the given
		/// <paramref name="jobStatusRange"/> (excluding <paramref name="excludeJobLogicalId"/>).</summary>
		bool CustomerHasOtherJobs(Guid customerLogicalId, Guid excludeJobLogicalId, ALTENOR.Data.Business.JobStatusRange jobStatusRange);
	}
}
