
/*
 * Holds seismic values as settable doubles plus a response string, exposed through ISeismicResult;
 * every double reads 0 until set.
 */
namespace ALTENOR.Query
{
	public class SeismicResult : ISeismicResult
	{
        public double SeismicSa02 { get; set; }
        public double SeismicSa05 { get; set; }
        public double SeismicSa10 { get; set; }
        public double SeismicSa20 { get; set; }
        public double Ss { get; set; }
        public double S1 { get; set; }
        public double Fa { get; set; }
        public double Fv { get; set; }
        public double Sm1 { get; set; }
        public string SeismicLoadResponse { get; set; }		
	}
}
