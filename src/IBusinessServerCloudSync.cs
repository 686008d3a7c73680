/*
 * Declares folder and file calls for cloud sync, none of which take a session id. Folders are
 * found by id or by job logical id. Files are found by id, by a batch of ids or by folder id, with
 * a separate lookup for soft-deleted files by path, name and folder.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR
{
	/// <summary>Cloud folder/file sync endpoints on BusinessServer.</summary>
	public interface IBusinessServerCloudSync
	{
		CloudFolder GetFolder(Guid id);
		CloudFolder GetFolderByJobLogicalId(Guid jobLogicalId);
		IList<FolderJobInfo> GetFoldersWithJobInfo();
		SoldType GetSoldType(Guid jobLogicalId);
		CloudFolder CreateFolder(CloudFolder folder);
		void DeleteFolderPermanently(Guid folderId);
		CloudFolder ChangeFolderOwnedBy(CloudFolder folder);
		CloudFile GetFile(Guid id);
		IList<CloudFile> GetFiles(IEnumerable<Guid> fileIds);
		CloudFile CreateFile(CloudFile file);
		CloudFile ChangeFile(CloudFile file);
		void DeleteFile(CloudFile file, Guid modifiedBy);
		CloudFile GetSoftDeletedFileByNameAndFolder(string path, string name, Guid folderId);
		Person GetPersonLockingFolder(Guid folderId);
		IList<CloudFile> GetFilesByFolderId(Guid folderId);
		IList<CloudFile> GetFilesByFolderIdIncludingDeleted(Guid folderId);
	}
}
