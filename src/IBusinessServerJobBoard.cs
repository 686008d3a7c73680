using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR
{
	/// <summary>
	/// Job board tracking with an audit trail. Changes take the optional actor described below.
	/// </summary>
	public interface IBusinessServerJobBoard
	{
		// actorLogicalId + actorFullName capture who made this change for the
		// JobBoardLog audit row. Pass them through from the front end's current
		// user; pass null/empty for system-driven changes. Both are optional.
		JobBoard CreateJobBoard(JobBoard jobBoard, Guid? actorLogicalId, string actorFullName);
		JobBoard ChangeJobBoard(JobBoard jobBoard, Guid? actorLogicalId, string actorFullName);
		JobBoard GetJobBoard(Guid id);
		IList<JobBoard> GetJobBoards();
		IList<JobBoardListItem> GetJobBoardList();
		JobBoard GetJobBoardByFolderId(Guid folderId);
		// Newest JobBoard row for a job.
		JobBoard GetJobBoardByJobLogicalId(Guid jobLogicalId);

		// Audit trail for the given job board.
		IList<JobBoardLog> GetJobBoardLogs(Guid jobBoardId);

		/// <summary>
		/// Returns null when no value is available for the given status pair.
		/// </summary>
		Nullable<double> GetJobBoardAverageTransitionTime(Int32 fromStatus, Int32 toStatus);

		IList<JobBoardDetailedListItem> GetJobBoardDetailedList();

		IList<JobBoardStatusDefault> GetJobBoardStatusDefaults();

		/// <summary>
		/// orderedIds gives the new queue order for a single assignee.
		/// </summary>
		void ReorderJobBoardQueue(Guid assignedTo, IList<Guid> orderedIds, Guid? actorLogicalId, string actorFullName);

		// ----- JobBoardNote (chat thread per Job Board) -----

		/// <summary>Append a new note to a job board's chat thread. Returns the new row's Id.</summary>
		Guid CreateJobBoardNote(JobBoardNote note);

		/// <summary>Returns the JobBoardNote rows for the given job board.</summary>
		IList<JobBoardNote> GetJobBoardNotes(Guid jobBoardId);

		/// <summary>Bulk-fetch notes for a set of job boards in one round trip.</summary>
		IList<JobBoardNote> GetJobBoardNotesBatch(IList<Guid> jobBoardIds);

		/// <summary>
		/// State lookups keyed by job number rather than logical id.
		/// </summary>
		IList<OmsEngineeringState> GetOmsEngineeringStates(IList<String> jobNumbers);

		/// <summary>
		/// Moves the board to the first queue position.
		/// </summary>
		void BumpJobBoardToTopOfQueue(Guid jobBoardId);
	}
}
