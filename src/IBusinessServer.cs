/*
 * Declares the server calls a client makes for companies, jobs, files, quotes, users and related
 * data. Most calls take a session id byte array as their first argument, the same type that Login
 * returns through its out parameter. The recent-item, favorite, word document, DXF, zip code and
 * location-load calls take no session id. Several calls return more than one result through out
 * parameters instead of a return value.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Query;
using ALTENOR.Query.Quote;
using ALTENOR.Query.Share;
using System;

namespace ALTENOR
{
	public interface IBusinessServer
	{
		#region Companies

		List<CompanySummary> GetCompanyChildSummaries(byte[] sessionId, Guid companyId);
		List<FileNode> GetCompanyPOTemplates(Byte[] sessionId, Guid companyId);

		#endregion

		#region Job Export

		List<JobExport> GetJobExportList(Byte[] sessionId, Guid jobLogicalId);
		JobExport SaveJobExport(Byte[] sessionId, JobExport jobExport);

		#endregion

		#region Personnel

		/// <summary>
		/// Returns both the personnel list and the child company list through out parameters.
		/// </summary>
		void GetCompanyPersonnelSummaryList(byte[] sessionId, out List<PersonSummary> personnel, out List<CompanySummary> childCompanies);
		#endregion

		#region Customer
		List<Customer> FindDuplicateCustomers(Byte[] sessionId, CustomerSearchParameters customerSearchParameters);
		#endregion

		#region Recent Items

		RecentItemCollection GetRecentItemCollection(Guid personnelLogicalId);
		/// <summary>
		/// Takes the new item alongside the current collection and returns a collection.
		/// </summary>
		RecentItemCollection SaveRecentItemCollection(RecentItem recentItem, RecentItemCollection recentItemCollection);

		#endregion

		#region Favorites

		FavoriteJobList GetFavoriteJobList(Guid personnelLogicalId);
		FavoriteJobList SaveFavoriteJobList(FavoriteJob favoriteJob, FavoriteJobList favoriteJobList);

		#endregion

		#region Job

		/// <summary>
		/// The two overloads differ only in the type of the third parameter: a Boolean sets the
		/// file-content flag, and an Int32 gives a revision number.
		/// </summary>
		Job GetJobByLogicalId(Byte[] sessionId, Guid logicalId, Boolean loadFileContents);
		Job GetJobByLogicalId(Byte[] sessionId, Guid logicalId, Int32 revision);
		/// <summary>
		/// Job numbers are looked up within a dealer code, and the four-argument overload adds a
		/// revision.
		/// </summary>
		Job GetJobByJobNumber(Byte[] sessionId, String dealerCode, String jobNumber);
		Job GetJobByJobNumber(Byte[] sessionId, String dealerCode, String jobNumber, Int32 revision);
		Job GetJobById(Byte[] sessionId, Guid id, Boolean loadFileContents);
		Job SaveJob(Byte[] sessionId, Job job);
		List<JobSummary> SearchJobs(Byte[] sessionId, JobSearchParameters searchParameters);

		#endregion

		#region FileNode

		FileNode GetBomSheetFileForJob(byte[] sessionId, Guid jobId);
		FileNode GenerateDesLoadFileNode(Byte[] sessionId, Guid jobLogicalId, Guid jobBuildingId);

		#endregion

		#region Word Docs
		ProcessWordDocResponse ProcessWordDocumentUsingJobData(ProcessWordDocRequest request);
		#endregion

		#region DXF
		DxfExportResponse DxfExport(DxfExportRequest request);
		#endregion

		#region Quote
		CombinedQuoteResponse GenerateCombinedQuote(Byte[] sessionId, CombinedQuoteRequest request);
		#endregion

		#region Share Quote
		ShareQuoteLink GetShareQuoteLink(Byte[] sessionId, Guid jobLogicalId);
		#endregion

		#region Job Accounting
		JobAccounting GetJobAccounting(byte[] sessionId, Guid logicalId);
		#endregion

		#region Job Purchase Order Documents

		FileNode GetJobPurchaseOrderDocFile(Byte[] sessionId, Guid jobId);
		FileNode GetJobParentPurchaseOrderDocFile(byte[] sessionId, Guid jobId, Guid companyId);

		#endregion

		#region Building

		FileNode GetJobBuildingDesignDirectory(Byte[] sessionId, Guid jobId, Guid jobBuildingId);
		/// <summary>
		/// This overload adds a vendor id to the job and building ids.
		/// </summary>
		FileNode GetJobBuildingDesignDirectory(byte[] sessionId, Guid jobId, Guid jobBuildingId, Guid vendorLogicalId);
		List<LineItem> GetLineItemsForJobLogicalId(Byte[] sessionId, Guid jobLogicalId);
		#endregion

		#region Users
		// Returns the Person and the various sets of server data in response to a standard message.
		void GetUserServerData(byte[] sessionId, out Person user, out ServerData serverData, out UserServerData userServerData);
		/// <summary>
		/// Returns the session id and its expiration time through out parameters; the password
		/// arrives as a hash byte array, not as plain text.
		/// </summary>
		void Login(Boolean isIqsLogin, String dealerCode, String userName, Byte[] passwordHash, out Byte[] sessionId, out DateTime expirationTime);
		/// <summary>
		/// Takes the same session id that Login handed out.
		/// </summary>
		void Logout(Byte[] sessionId);
		#endregion

		#region Zip Code
		ZipCode GetZipCode(string zip);
		#endregion
		#region My Tool Box

		void SaveNote(Byte[] sessionId, Task note);

		#endregion

		#region Drawings

		/// <summary>
		/// Takes the job and personnel objects themselves rather than their ids.
		/// </summary>
		void RequestProposalDrawings(byte[] sessionId, Job job, PersonnelT personnel);

		#endregion
		LocationLoadResponse GetLocationLoad(LocationLoadRequest req);
	}
}
