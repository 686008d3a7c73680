/*
 * Lists wall and roof insulation prices at three, four and six inches, and the chosen thickness
 * for each.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuoteInsulationOptions
    {
        public decimal ThreeInchWallPrice { get; set; }
        public decimal FourInchWallPrice { get; set; }
        public decimal SixInchWallPrice { get; set; }
        public decimal ThreeInchRoofPrice { get; set; }
        public decimal FourInchRoofPrice { get; set; }
        public decimal SixInchRoofPrice { get; set; }
        /// <summary>
        /// The selections are plain ints, so nothing here limits them to the three priced
        /// thicknesses.
        /// </summary>
        public int SelectedWallInsulationInches { get; set; }
        public int SelectedRoofInsulationInches { get; set; }
    }
}
