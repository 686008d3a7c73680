/*
 * A visitor that decides whether a visited person may act for a company. Only a PersonnelT visit
 * can grant it, and only when the company is non-null and IsThisOrParent(personnel.Employer)
 * holds. Each visit overwrites Authorized.
 */
namespace ALTENOR.Data.Business {
	public class CompanyAuthorizationChecker : IPersonVisitor {
		private bool authorized;
		private CompanyT companyToBeAuthorized;
		public CompanyAuthorizationChecker(CompanyT companyToBeAuthorized) {
			this.companyToBeAuthorized = companyToBeAuthorized;
		}
		public bool Authorized {
			get { return authorized; }
		}
		public void Visit(Person person) {
			authorized = false;
		}
		public void Visit(PersonnelT personnel) {
			authorized = companyToBeAuthorized != null && companyToBeAuthorized.IsThisOrParent(personnel.Employer);
		}
		public void Visit(Customer customer) {
			authorized = false;
		}
	}
}
