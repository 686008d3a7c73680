/*
 * Plain holder for one geocoding result: float coordinates, a formatted address, a place
 * identifier, a partial-match flag and the raw response text.
 */
namespace ALTENOR.Query
{
    public class GeocodeResult
    {
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public string FormattedAddress { get; set; }
        public string PlaceId { get; set; }
        public bool IsPartialMatch { get; set; }
        public string RawResponse { get; set; }

        public GeocodeResult()
        {
        }
    }
}
