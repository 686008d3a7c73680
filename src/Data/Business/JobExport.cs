/*
 * Records one export of a job's drawings: who exported it, when, what and where, with the same
 * copy, clone and Id-equality helpers as other business objects.
 */
using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Used to record job drawings exports
	/// </summary>
    [Serializable]
    public class JobExport : ICloneable, IGraphCloneable, IIdentifiable
	{
		public Guid Id { get; set; }
		public Guid JobLogicalId { get; set; }
		public DateTime ExportDate { get; set; }
		public string Description { get; set; }
		public string ExportLocation { get; set; }
		public string ExporterName { get; set; }

		public JobExport()
		{
			// Defaults to the current UTC time; CopyFrom overwrites it with the source's date.
			ExportDate = DateTime.UtcNow;
		}

		public void CopyFrom(JobExport from)
		{
			Id = from.Id;
			JobLogicalId = from.JobLogicalId;
			ExportDate = from.ExportDate;
			Description = from.Description;
			ExportLocation = from.ExportLocation;
			ExporterName = from.ExporterName;
		}
		/// <summary>
		/// Both null counts as equal, exactly one null as not equal, otherwise only the Ids are
		/// compared.
		/// </summary>
		public static bool AreReferencesEqual(JobExport a, JobExport b)
		{
			if (a == null && b == null) {
				return (true);
			}
			if (a == null || b == null) {
				return (false);
			}
			bool equals = (a.Id == b.Id);
			return (equals);
		}
		public object Clone()
		{
			JobExport clone = new JobExport();
            clone.CopyFrom(this);
			return (clone);
		}
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			// Reuses the clone already registered for this export in the context; a new clone is
			// registered before CopyFrom fills it.
			JobExport clone = (JobExport)context.GetClone(this);
			if (clone == null) {
				clone = new JobExport();
				context.RegisterClone(this, clone);
				clone.CopyFrom(this);
			}
			return (clone);
		}
		public override string ToString()
		{
			// Date in the current culture's short format, exporter and description on the first
			// line, then the export location after a CRLF.
			return (string.Format("{0} - {1} - {2}\r\n{3}", ExportDate.ToShortDateString(), ExporterName, Description, ExportLocation));
		}
	}
}
