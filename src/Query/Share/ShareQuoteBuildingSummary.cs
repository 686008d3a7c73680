/*
 * Describes a shared quote's building dimensions, roof slope, frame type and area.
 * MeasurementSystem and RoofSlope are strings, so this class does not fix their units or format.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteBuildingSummary
    {
        public string MeasurementSystem { get; set; }
        public double Width { get; set; }
        public double Length { get; set; }
        public double FrontEaveHeight { get; set; }
        public double BackEaveHeight { get; set; }
        public string RoofSlope { get; set; }
        public string FrameType { get; set; }
        public double Area { get; set; }
    }
}
