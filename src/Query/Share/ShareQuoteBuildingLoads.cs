/*
 * Holds a shared quote's building code and design loads, with the site reference values nested in
 * AsceReference.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteBuildingLoads
    {
        public string BuildingCode { get; set; }
        /// <summary>
        /// Unlike the nullable wind and snow values in ShareQuoteAsceReference, these are plain
        /// doubles and read 0 when unset.
        /// </summary>
        public double WindSpeed { get; set; }
        public string WindExposure { get; set; }
        public double GroundSnowLoad { get; set; }
        public double DeadLoad { get; set; }
        public double LiveLoad { get; set; }
        public double CollateralLoad { get; set; }
        public string SeismicZone { get; set; }
        public double SeismicCoefficient { get; set; }
        public ShareQuoteAsceReference AsceReference { get; set; }
    }
}
