/*
 * Plain serializable data holder that pairs a job, identified by id and number, with an optional
 * shared directory id and a file node.
 */
using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Stellt Ordner->Jobzuordnungen zur Verfügung.
	/// </summary>
	[Serializable]
	public class JobSharedDirectoryInfo
	{
		private string _jobNumber;
		/// <summary>
		/// Nullable, so a record can carry no shared directory id at all.
		/// </summary>
		private Guid? _sharedDirectoryId;
		private Guid _jobId;
		private FileNode _fileNode;

		public Guid JobId {
			get { return _jobId; }
			set { _jobId = value; }
		}

		public Guid? SharedDirectoryId {
			get { return _sharedDirectoryId; }
			set { _sharedDirectoryId = value; }
		}

		public string JobNumber {
			get { return _jobNumber; }
			set { _jobNumber = value; }
		}

		public FileNode FileNode {
			get { return _fileNode; }
			set { _fileNode = value; }
		}
	}
}
