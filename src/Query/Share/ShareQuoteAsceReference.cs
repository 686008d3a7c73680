/*
 * Carries site reference values for a shared quote: wind, snow, seismic values, risk level,
 * elevation, hurricane debris flags and coordinates.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteAsceReference
    {
        /// <summary>
        /// WindSpeed and GroundSnowLoad use System.Nullable&lt;System.Double&gt;, which is the same
        /// as double?, so only these two can be absent; the seismic values read 0 when unset.
        /// </summary>
        public System.Nullable<System.Double> WindSpeed { get; set; }
        public bool IsSpecialWindZone { get; set; }
        public System.Nullable<System.Double> GroundSnowLoad { get; set; }
        public bool IsSnowCaseStudy { get; set; }
        public double SeismicSs { get; set; }
        public double SeismicSa05 { get; set; }
        public double SeismicS1 { get; set; }
        public double SeismicSa20 { get; set; }
        public int RiskLevel { get; set; }
        public string SeismicSiteClass { get; set; }
        public string Elevation { get; set; }
        public bool IsHurricaneWindDebrisZone { get; set; }
        public bool IsHurricaneWindDebris1MileZone { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
