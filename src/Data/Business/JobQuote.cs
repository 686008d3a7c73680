/*
 * Holds a job quote's shipping details, attached documents, layers of JobPrices and of project-fee
 * prices, a fast-track quote and a spreadsheet link. Setters refuse changes while the quote is
 * read-only, and SetIsReadOnly can push the flag down to the documents, both layer collections and
 * the fast-track quote. Copies go through a graph-clone context that deep-clones documents and
 * layers but shares shipper locations. The spreadsheet link can be turned into a PDF export link
 * or a published HTML link by pulling the document and sheet ids out of it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class JobQuote : IIdentifiable, ICloneable, IGraphCloneable, IRevisionable
	{
		/// <summary>
		/// Starts a blank quote that keeps only the previous quote's spreadsheet link, if a
		/// previous quote is given; layers, shipping values and documents all start empty.
		/// </summary>
		public static JobQuote CreateNewJobQuote(JobQuote oldJobQuote)
		{
			JobQuote jobQuote = new JobQuote();
			if (oldJobQuote != null) {
				jobQuote.JobSheetQuoteUrl = oldJobQuote.JobSheetQuoteUrl;
			}
			
			return jobQuote;
		}

		#region Properties

		public Guid Id {
			get { return id; }
			set {
				AssertWritable();
				id = value;
			}
		}
		
		public BuildingShipperLocation BuildingShipperLocation {
			get { return buildingShipperLocation; }
			set {
				AssertWritable();
				buildingShipperLocation = value;
			}
		}

		public int BuildingShipperNrOfTrucks {
			get { return buildingShipperNrOfTrucks; }
			set {
				AssertWritable();
				buildingShipperNrOfTrucks = value;
			}
		}

		public int BuildingShipperPrimaryNrOfTrucks {
			get { return buildingShipperPrimaryNrOfTrucks; }
			set {
				AssertWritable();
				buildingShipperPrimaryNrOfTrucks = value;
			}
		}

		public double BuildingShippingDistance {
			get { return buildingShippingDistance; }
			set {
				AssertWritable();
				buildingShippingDistance = value;
			}
		}

		public double BuildingShippingPrimaryDistance {
			get { return buildingShippingPrimaryDistance; }
			set {
				AssertWritable();
				buildingShippingPrimaryDistance = value;
			}
		}
		
		public InsulationShipperLocation InsulationShipperLocation {
			get { return insulationShipperLocation; }
			set {
				AssertWritable();
				insulationShipperLocation = value;
			}
		}
		
		public double InsulationShippingDistance {
			get { return insulationShippingDistance; }
			set {
				AssertWritable();
				insulationShippingDistance = value;
			}
		}

		public double InsulationTotalSqFt {
			get { return insulationTotalSqFt; }
			set {
				AssertWritable();
				insulationTotalSqFt = value;
			}
		}

		public decimal EstimatedInsulationShipping {
			get { return estimatedInsulationShipping; }
			set { estimatedInsulationShipping = value; }
		}

		public double TotalWtLbs {
			get { return totalWtLbs; }
			set {
				AssertWritable();
				totalWtLbs = value;
			}
		}


		public FileNode ApprovalDrawingsDocFile {
			get { return approvalDrawingsDocFile; }
			set {
				AssertWritable();
				approvalDrawingsDocFile = value;
			}
		}
		
		public FileNode PurchaseOrderDocFile {
			get { return purchaseOrderDocFile; }
			set {
				AssertWritable();
				purchaseOrderDocFile = value;
			}
		}
		
		/// <summary>
		/// There is no setter: the collection is created with the quote and replaced only while
		/// copying, so callers change its contents instead.
		/// </summary>
		public JobPricesCollection JobPricesLayers {
			get { return jobPricesLayers; }
		}
		
		public BuildingPricesCollection ProjectFeesPricesLayers
		{
			get { return projectFeesPricesLayers; }
		}

		public JobFastrackQuote JobFastrackQuote
		{
			get { return jobFastrackQuote; }
			set
			{
				AssertWritable();
				jobFastrackQuote = value;
			}
		}

		public string JobSheetQuoteUrl
		{
			get { return jobSheetQuoteUrl; }
			set
			{
				AssertWritable();
				jobSheetQuoteUrl = value;
			}
		}

		public string JobSheetQuoteUrlPdfExport() {
			string regexJobSheetQuoteUrl = "\\/d\\/([^\\/]+)\\/[^\\/]+#gid=(\\d+)";
			string urlTemplatePdfExport = "https://docs.google.com/spreadsheets/d/{0}/export?exportFormat=pdf&format=pdf&size=letter&portrait=true&fitw=true&sheetnames=false&printtitle=false&pagenumbers=false&gridlines=false&fzr=false&gid={1}";
			var m = Regex.Match(jobSheetQuoteUrl, regexJobSheetQuoteUrl);
			if (m.Success) {
				string docId = m.Groups[1].Value;
				string sheetId = m.Groups[2].Value;
				return string.Format(urlTemplatePdfExport, docId, sheetId);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Uses the same pattern, so a link without a #gid= part returns null even though only the
		/// document id goes into the result.
		/// </summary>
		public string JobSheetQuoteUrlHtmlView() {
			string regexJobSheetQuoteUrl = "\\/d\\/([^\\/]+)\\/[^\\/]+#gid=(\\d+)";
			string urlTemplateHtmlView = "https://docs.google.com/spreadsheets/d/{0}/pubhtml";
			var m = Regex.Match(jobSheetQuoteUrl, regexJobSheetQuoteUrl);
			if (m.Success) {
				string docId = m.Groups[1].Value;
				return string.Format(urlTemplateHtmlView, docId);
			} else {
				return null;
			}
		}

		#endregion

		#region JobMarkup

		/// <summary>
		/// Collects each layer's markup in layer order, skipping layers that have none; the list
		/// holds the same markup objects, not copies.
		/// </summary>
		public List<JobMarkup> GetJobMarkupLayers()
		{
			List<JobMarkup> result = new List<JobMarkup>();
			
			foreach (JobPrices item in jobPricesLayers)
			{
				if (item.JobMarkup != null)
				{
					result.Add(item.JobMarkup);
				}
			}
			
			return result;
		}

		#endregion

		#region Equality

		/// <summary>
		/// Two nulls are equal and a single null is not. Scalar, document and location fields are
		/// compared first, with distances and square footage compared approximately. The JobPrices
		/// layers are then compared position by position and must match in count, and the
		/// project-fee layers last. Id is not compared.
		/// </summary>
		public static bool AreValuesEqual(JobQuote a, JobQuote b)
		{
			if (a == null && b == null)
			{
				return true;
			}
			else if (a == null || b == null)
			{
				return false;
			}
			else
			{
				bool result =
					BuildingShipperLocation.AreReferencesEqual(a.BuildingShipperLocation, b.BuildingShipperLocation)
					&& a.BuildingShipperNrOfTrucks == b.BuildingShipperNrOfTrucks
					&& a.BuildingShipperPrimaryNrOfTrucks == b.BuildingShipperPrimaryNrOfTrucks
					&& Comparer.AreApproxEqual(a.BuildingShippingDistance, b.BuildingShippingDistance)
					&& Comparer.AreApproxEqual(a.BuildingShippingPrimaryDistance, b.BuildingShippingPrimaryDistance)
					&& InsulationShipperLocation.AreReferencesEqual(a.InsulationShipperLocation, b.InsulationShipperLocation)
					&& Comparer.AreApproxEqual(a.InsulationShippingDistance, b.InsulationShippingDistance)
					&& Comparer.AreApproxEqual(a.InsulationTotalSqFt, b.InsulationTotalSqFt)
					&& Comparer.ArePricesEqual(a.EstimatedInsulationShipping, b.EstimatedInsulationShipping)
					&& FileNode.AreReferencesEqual(a.ApprovalDrawingsDocFile, b.ApprovalDrawingsDocFile)
					&& FileNode.AreReferencesEqual(a.PurchaseOrderDocFile, b.PurchaseOrderDocFile)
					&& JobFastrackQuote.AreReferencesEqual(a.JobFastrackQuote, b.JobFastrackQuote)
					&& a.JobSheetQuoteUrl == b.JobSheetQuoteUrl;
				
				if (result)
				{
					// The comparison depends on order: the same layers in a different order are
					// unequal.
					if (a.JobPricesLayers.Count == b.JobPricesLayers.Count)
					{
						for (int i = 0; i < a.JobPricesLayers.Count; i++)
						{
							if (! JobPrices.AreValuesEqual(a.JobPricesLayers[i], b.JobPricesLayers[i]))
							{
								result = false;
								
								break;
							}
						}
					}
					else
					{
						result = false;
					}
				}
				
				if (result) {
					result = BuildingPricesCollection.AreValuesEqual(a.projectFeesPricesLayers, b.projectFeesPricesLayers);
				}

				return result;
			}
		}

		#endregion

		#region

		/// <summary>
		/// Called by the guarded setters so that a read-only quote throws NotSupportedException
		/// before any field changes.
		/// </summary>
		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion
		
		#region ICloneable

		/// <summary>
		/// Copies through a fresh GraphCloneContext, so documents and layers are deep-copied and
		/// the copy keeps the same Id.
		/// </summary>
		public object Clone()
		{
			JobQuote result = new JobQuote();
			result.CopyFrom(this);
			return result;
		}

		private void CopyFrom(JobQuote from)
		{
			CopyFrom(new GraphCloneContext(), from);
		}

		#endregion

		#region IGraphCloneable

		/// <summary>
		/// Returns the clone already registered for this quote in the context, or registers a new
		/// one before filling it, so cycles back to this quote resolve to the same copy.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			JobQuote result = (JobQuote) context.GetClone(this);
			if (result == null)
			{
				result = new JobQuote();
				context.RegisterClone(this, result);
				result.CopyFrom(context, this);
			}

			return result;
		}

		/// <summary>
		/// Locations are shared with the source rather than cloned; the fast-track quote is copied
		/// with its Id and read-only state.
		/// Unlike JobPrices, read-only state is copied here.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, JobQuote from)
		{
			id = from.id;
			
			buildingShipperLocation = from.buildingShipperLocation;
			buildingShipperNrOfTrucks = from.buildingShipperNrOfTrucks;
			buildingShipperPrimaryNrOfTrucks = from.buildingShipperPrimaryNrOfTrucks;
			buildingShippingDistance = from.buildingShippingDistance;
			buildingShippingPrimaryDistance = from.buildingShippingPrimaryDistance;
			insulationShipperLocation = from.insulationShipperLocation;
			insulationShippingDistance = from.insulationShippingDistance;
			insulationTotalSqFt = from.insulationTotalSqFt;
			estimatedInsulationShipping = from.estimatedInsulationShipping;
			totalWtLbs = from.totalWtLbs;

			// Documents go through the context, so a file referenced from several places in one
			// graph is cloned once.
			approvalDrawingsDocFile = (FileNode)context.GraphClone(from.approvalDrawingsDocFile);
			purchaseOrderDocFile = (FileNode) context.GraphClone(from.purchaseOrderDocFile);

			jobPricesLayers = (JobPricesCollection) context.GraphClone(from.jobPricesLayers);
			projectFeesPricesLayers = (BuildingPricesCollection)context.GraphClone(from.projectFeesPricesLayers);

			// Clone is called outside the context here, so this copy is not registered for reuse
			// with other references to the same fast-track quote.
			jobFastrackQuote = from.jobFastrackQuote == null ? null : (JobFastrackQuote)from.jobFastrackQuote.Clone();
			if (jobFastrackQuote != null)
			{
				jobFastrackQuote.Id = from.jobFastrackQuote.Id;
				jobFastrackQuote.SetIsReadOnly(from.jobFastrackQuote.IsReadOnly, false);
			}
			jobSheetQuoteUrl = from.jobSheetQuoteUrl;

			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region IRevisionable

		private bool isReadOnly;

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Returns the previous flag. With applyToChildren set, the flag goes to each document that
		/// is present, to both layer collections and to the fast-track quote; shipper locations are
		/// not touched.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			
			if (applyToChildren)
			{
				if (approvalDrawingsDocFile != null) approvalDrawingsDocFile.SetIsReadOnly(isReadOnly, applyToChildren);
				if (purchaseOrderDocFile != null) purchaseOrderDocFile.SetIsReadOnly(isReadOnly, applyToChildren);
				jobPricesLayers.SetIsReadOnly(isReadOnly, applyToChildren);
				projectFeesPricesLayers.SetIsReadOnly(isReadOnly, applyToChildren);
				
				if (jobFastrackQuote != null) jobFastrackQuote.SetIsReadOnly(isReadOnly, applyToChildren);
			}

			return wasReadOnly;
		}

		/// <summary>
		/// CopyFrom carries over the source's read-only flag, so the following SetIsReadOnly(false,
		/// true) is what unlocks the revision and everything under it.
		/// </summary>
		public IRevisionable CreateNewRevision()
		{
			JobQuote result = new JobQuote();
			result.CopyFrom(this);
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion
		
		private Guid id = Guid.Empty;
		
		/// <summary>
		/// Both layer collections are created with the quote, so a new quote has empty layers
		/// rather than null ones.
		/// </summary>
		private JobPricesCollection jobPricesLayers = new JobPricesCollection();
		private BuildingPricesCollection projectFeesPricesLayers = new BuildingPricesCollection();
		
		private BuildingShipperLocation buildingShipperLocation;
		private int buildingShipperNrOfTrucks;
		private int buildingShipperPrimaryNrOfTrucks;
		private double buildingShippingDistance;
		private double buildingShippingPrimaryDistance;
		private InsulationShipperLocation insulationShipperLocation;
		private double insulationShippingDistance;
		private double insulationTotalSqFt;
		private decimal estimatedInsulationShipping;
		private FileNode approvalDrawingsDocFile;
		private double totalWtLbs;
		private double insulationTotalWtKg;
		private FileNode purchaseOrderDocFile;

		private JobFastrackQuote jobFastrackQuote;

		private string jobSheetQuoteUrl;
	}
}
