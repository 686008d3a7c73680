/*
 * Declares create, read, update and delete calls for libraries and for their files, which are
 * listed by library id. Jobs are linked to libraries through JobSizLibrary records, which are
 * assigned, checked and fetched by job logical id.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR
{
	/// <summary>SizLibrary IPC on BusinessServer.</summary>
	public interface IBusinessServerSizLibrary
	{
		IList<SizLibrary> GetAllLibraries();
		SizLibrary CreateLibrary(SizLibrary library);
		void UpdateLibrary(SizLibrary library);
		void DeleteLibrary(Guid libraryId);

		IList<SizLibraryFile> GetFilesByLibrary(Guid libraryId);
		SizLibraryFile GetLibraryFile(Guid fileId);
		SizLibraryFile AddFile(SizLibraryFile file);
		void UpdateFile(SizLibraryFile file);
		void DeleteFile(Guid fileId);

		JobSizLibrary AssignJobSizLibrary(JobSizLibrary jobSizLibrary);
		Boolean JobSizLibraryExists(Guid jobLogicalId);
		JobSizLibrary GetJobSizLibrary(Guid jobLogicalId);
		SizLibrary GetSizLibrary(Guid libraryId);
	}
}
