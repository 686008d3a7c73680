/*
 * Builds a flat, serializable report row for one job quote. The plain constructor leaves every
 * field at its default. The Job constructor gathers identifiers, names, site location, PO amount,
 * total area, material weight and a building summary from the job graph. The two-argument
 * constructor runs that and then marks fast-track descriptions.
 */
using System; 

namespace ALTENOR.Data.Business {    

	[Serializable]
	public class QuoteReport : IIdentifiable {
	
		#region Identity Roles
		private Guid id;
		public Guid Id {
			get { return id; }
			set { id = value; }
		} 		
		#endregion Identity Roles
		private Guid jobLogicalId;
		public Guid JobLogicalId {
			get { return jobLogicalId; }
			set { jobLogicalId = value; }
		} 		
		private Guid companyLogicalId;
		public Guid CompanyLogicalId {
			get { return companyLogicalId; }
			set { companyLogicalId = value; }
		} 		
		private Guid authorLogicalId;
		public Guid AuthorLogicalId {
			get { return authorLogicalId; }
			set { authorLogicalId = value; }
		} 		
		private DateTime createDate;
		public DateTime CreateDate {
			get { return createDate; }
			set { createDate = value; }
		} 		
		private DateTime quoteDate;
		public DateTime QuoteDate {
			get { return quoteDate; }
			set { quoteDate = value; }
		} 		
		private string jobNumber;
		public string JobNumber {
			get { return jobNumber; }
			set { jobNumber = value; }
		} 		
		private string customerName;
		public string CustomerName {
			get { return customerName; }
			set { customerName = value; }
		} 		
		private string currentLeadStatus;
		public string CurrentLeadStatus {
			get { return currentLeadStatus; }
			set { currentLeadStatus = value; }
		} 		
		private string authorName;
		public string AuthorName {
			get { return authorName; }
			set { authorName = value; }
		} 		
		private string location;
		public string Location {
			get { return location; }
			set { location = value; }
		} 		
		private string zipCode;
		public string ZipCode {
			get { return zipCode; }
			set { zipCode = value; }
		} 		
		private decimal pOAmount;
		public decimal POAmount {
			get { return pOAmount; }
			set { pOAmount = value; }
		} 		
		private double sqFt;
		public double SqFt {
			get { return sqFt; }
			set { sqFt = value; }
		} 		
		private double totalWtLbs;
		public double TotalWtLbs {
			get { return totalWtLbs; }
			set { totalWtLbs = value; }
		} 		
		private string buildingDescription;
		public string BuildingDescription {
			get { return buildingDescription; }
			set { buildingDescription = value; }
		}

        public QuoteReport() { }

        /// <summary>
        /// The job must have a salesperson with an employer, a modifying person, and a customer
        /// with a lead, since these are dereferenced without null checks.
        /// </summary>
        public QuoteReport(Job job) {

            this.JobLogicalId = job.LogicalId;
            this.CompanyLogicalId = job.SalesPerson.Employer.LogicalId;
            this.AuthorLogicalId = job.ModifiedByPerson.LogicalId;
            // CreateDate keeps the full UTC time, while QuoteDate keeps only the UTC date.
            this.CreateDate = DateTime.UtcNow;
            this.QuoteDate = DateTime.UtcNow.Date;
            this.JobNumber = job.JobNumber;
            this.AuthorName = ALTENOR.Presentation.StringUtil.GetFullName(job.ModifiedByPerson.FirstName, job.ModifiedByPerson.LastName);
            this.CustomerName = ALTENOR.Presentation.StringUtil.GetFullName(job.Customer.FirstName, job.Customer.LastName);
            this.CurrentLeadStatus = job.Customer.Lead.LeadStatus.ToString();

            // Site location is optional: without a site person or address, Location and ZipCode
            // stay null.
            if (job.SitePerson != null && job.SitePerson.Address != null) {

                this.Location = ALTENOR.Presentation.StringUtil.GetCityState(job.SitePerson.Address.City, job.SitePerson.Address.State);
                this.ZipCode = job.SitePerson.Address.ZipCode;
            }

            // Fast-track jobs take the quote's Total. Other jobs read TotalAmount back from a
            // JobAccounting that starts at 1 and is run through ChangeSoldJob; any exception on
            // that path sets POAmount to 0.
            if (job.JobType == JobType.Fastrack) {
                this.POAmount = job.JobQuote.JobFastrackQuote.Total;
            } else {
                try {
                    JobAccounting jobAccounting = new JobAccounting();
                    jobAccounting.TotalAmount = 1;
                    jobAccounting.ChangeSoldJob(job);
                    this.POAmount = jobAccounting.TotalAmount;
                } catch {
                    this.POAmount = 0;
                }
            }

            // Sums Width times Length over buildings that have a Building and scales the sum by
            // 10.76391041670972; one 10 by 20 building gives 200, stored as about 2152.78.
            double area = 0.0;
            foreach (JobBuilding jBuilding in job.Buildings) {
                if (jBuilding.Building != null) {
                    area = area + (jBuilding.Building.Width * jBuilding.Building.Length);
                }
            }
            this.SqFt = area * 10.76391041670972;
            // Indexes the first entry of job.Buildings, so the job needs at least one building
            // here.
            this.BuildingDescription = ALTENOR.Presentation.BuildingUtil.GetBuildingSummary(job.Buildings[0].Building, new UnitConverterProvider()) + ALTENOR.Presentation.BuildingUtil.GetAdditionalBuildingsSuffix(job.Buildings.Count);
            
            // Adds the TotalWeight of each building that has materials, computed for
            // job.CurrentVendor, then multiplies by 2.20, so a total of 1000 is stored as 2200.
            double totalWeight = 0;
            foreach (JobBuilding building in job.Buildings) {
                if (building.BuildingMaterials != null) {
                    totalWeight += building.GetBuildingMaterialsTotal(job.CurrentVendor).TotalWeight;
                }
            }
            this.TotalWtLbs = totalWeight * 2.20;
                       
        }

        /// <summary>
        /// Runs the Job constructor first, then prefixes "FT " to the building description when
        /// fastTrack is true.
        /// </summary>
        public QuoteReport(Job job, bool fastTrack)
            : this(job) {
            if (fastTrack) {
                this.BuildingDescription = "FT " + this.BuildingDescription;
            }

        }
        
	}
}
