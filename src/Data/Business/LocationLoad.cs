/*
 * Stores wind, snow and seismic load values for a location, along with the standards version, risk
 * level and site class they were computed for and the raw response string from each lookup. The
 * class implements the three result interfaces itself, and FromRequest merges a request and
 * separate wind, snow and seismic results into one new record.
 */
namespace ALTENOR.Data.Business {
    using ALTENOR.Query;
    using System;

    [Serializable]
    public class LocationLoad : IIdentifiable, IWindResult, ISnowResult, ISeismicResult {
        public Guid Id { get; set; } = Guid.Empty;
        public Guid? ZipCodeId { get; set; } = null;
        public Guid? AddressId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// A new instance defaults to ASCE710, risk level 2 and site class D; FromRequest
        /// overwrites all three from the request.
        /// </summary>
        public ASCEStandardsVersion StandardsVersion { get; set; } = ASCEStandardsVersion.ASCE710;
        public int RiskLevel { get; set; } = 2;
        public SeismicSiteClass SeismicSiteClass { get; set; } = SeismicSiteClass.D;
        public double? WindSpeed { get; set; }
        public bool IsSpecialWindZone { get; set; }
        public string Elevation { get; set; }
        public bool IsHurricaneWindDebrisZone { get; set; }
        public bool IsHurricaneWindDebris1MileZone { get; set; }
        public double? GroundSnow { get; set; }
        public bool IsSnowCaseStudy { get; set; }
        public double SeismicSa02 { get; set; }
        public double SeismicSa05 { get; set; }
        public double SeismicSa10 { get; set; }
        public double SeismicSa20 { get; set; }
        public double Ss { get; set; }
        public double S1 { get; set; }
        public double Fa { get; set; }
        public double Fv { get; set; }
        public double Sm1 { get; set; }
        public double? WindServiceability10Yr { get; set; }
        public DateTime FetchedAt { get; set; }
        public string WindLoadResponse { get; set; }
        public string SnowLoadResponse { get; set; }
        public string SeismicLoadResponse { get; set; }

        /// <summary>
        /// lat and lon arrive as float and widen to double, so a latitude passed as 40.1234567f is
        /// stored as the nearest float value, not as that decimal exactly.
        /// </summary>
        public static LocationLoad FromRequest(LocationLoadRequest req, float lat, float lon, IWindResult wind, ISnowResult snow, ISeismicResult seismic) {
            // Id stays Guid.Empty and ZipCodeId null, AddressId is set to Guid.Empty rather than
            // null, and FetchedAt is not assigned, so it stays DateTime.MinValue; a null req,
            // wind, snow or seismic throws NullReferenceException.
            LocationLoad item = new LocationLoad {
                Id = Guid.Empty,
                ZipCodeId = null,
                AddressId = Guid.Empty,
                Latitude = lat,
                Longitude = lon,
                StandardsVersion = req.StandardsVersion,
                RiskLevel = req.RiskLevel,
                SeismicSiteClass = req.SeismicSiteClass,
                WindSpeed = wind.WindSpeed,
                IsSpecialWindZone = wind.IsSpecialWindZone,
                Elevation = wind.Elevation,
                IsHurricaneWindDebrisZone = wind.IsHurricaneWindDebrisZone,
                IsHurricaneWindDebris1MileZone = wind.IsHurricaneWindDebris1MileZone,
                GroundSnow = snow.GroundSnow,
                IsSnowCaseStudy = snow.IsSnowCaseStudy,
                SeismicSa02 = seismic.SeismicSa02,
                SeismicSa05 = seismic.SeismicSa05,
                SeismicSa10 = seismic.SeismicSa10,
                SeismicSa20 = seismic.SeismicSa20,
                Ss = seismic.Ss,
                S1 = seismic.S1,
                Fa = seismic.Fa,
                Fv = seismic.Fv,
                Sm1 = seismic.Sm1,
                WindServiceability10Yr = wind.WindServiceability10Yr,
                WindLoadResponse = wind.WindLoadResponse,
                SnowLoadResponse = snow.SnowLoadResponse,
                SeismicLoadResponse = seismic.SeismicLoadResponse
            };
            return item;
        }
    }
}
