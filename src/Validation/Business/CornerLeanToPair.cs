/*
 * Immutable value pairing two job buildings, held as sidewall and endwall and read back through
 * getters; a default instance holds null for both.
 */
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation.Business
{
	public struct CornerLeanToPair
	{
		private readonly JobBuilding sidewall;
		private readonly JobBuilding endwall;

		public CornerLeanToPair(JobBuilding sidewall, JobBuilding endwall)
		{
			this.sidewall = sidewall;
			this.endwall = endwall;
		}

		public JobBuilding Sidewall
		{
			get { return sidewall; }
		}

		public JobBuilding Endwall
		{
			get { return endwall; }
		}
	}
}
