/*
 * Read-only seismic result with nine double parameters and the raw response text. The doubles are
 * not nullable, so they cannot report a missing value as null.
 */
namespace ALTENOR.Query
{
    public interface ISeismicResult
    {
        double SeismicSa02 { get; }
        double SeismicSa05 { get; }
        double SeismicSa10 { get; }
        double SeismicSa20 { get; }
        double Ss { get; }
        double S1 { get; }
        double Fa { get; }
        double Fv { get; }
        double Sm1 { get; }

        string SeismicLoadResponse { get; }
    }
}
