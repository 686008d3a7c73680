/*
 * Prices a shared quote's optional extras, mostly as a decimal price next to a flag or selection
 * showing whether the extra is taken.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteOptionalItems
    {
        public decimal GuttersAndDownspoutsPrice { get; set; }
        public bool GuttersIncluded { get; set; }
        public decimal EightFootWallLinerPrice { get; set; }
        public decimal FullWallLinerPrice { get; set; }
        public decimal RoofLinerPrice { get; set; }
        /// <summary>
        /// Liner choices are strings, while gutters, galvanizing and the roof color upgrade use
        /// boolean flags.
        /// </summary>
        public string WallLinerSelected { get; set; }
        public string RoofLinerSelected { get; set; }
        public decimal PrimaryFramesGalvanizedPrice { get; set; }
        public decimal SecondaryFramesGalvanizedPrice { get; set; }
        public bool PrimaryFramesGalvanized { get; set; }
        public bool SecondaryFramesGalvanized { get; set; }
        /// <summary>
        /// CoverTrimPrice and ErectionCost have no matching flag.
        /// </summary>
        public decimal CoverTrimPrice { get; set; }
        public decimal ErectionCost { get; set; }
        public decimal RoofColorUpgradePrice { get; set; }
        public bool RoofColorUpgradeIncluded { get; set; }
    }
}
