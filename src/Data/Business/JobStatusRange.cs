/*
 * A range of JobStatus values whose FromString turns null or empty text into null and otherwise
 * passes a new JobStatusRange to the generic EnumRange parser, casting its result back.
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class JobStatusRange : EnumRange<JobStatus>
	{
		public JobStatusRange() : base()
		{
		}

		public JobStatusRange(JobStatus inMin, JobStatus inMax)
			: base(inMin, inMax)
		{
		}

		public static JobStatusRange FromString(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return null;
			}
			else
			{
				JobStatusRange range = new JobStatusRange();
				return (JobStatusRange) EnumRange<JobStatus>.FromString(range, value);
			}
		}
	}
}
