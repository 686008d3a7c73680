/*
 * Sales split choices. Each value is the primary's percent, such as Split25 = 25 for "25/75".
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum SplitSalesPersonAmount
    {
        None = 0,

        /// <summary>
        /// Split0 has value 1, not 0, which None holds; its SplitAttribute carries the 0.
        /// </summary>
        [Description("0/100 - All to split")]
        [SplitAttribute(0)]Split0 = 1,

        [Description("25/75")]Split25 = 25,

        [Description("40/60")]Split40 = 40,

        [Description("50/50")]Split50 = 50,

        [Description("60/40")]Split60 = 60,

        [Description("75/25")]Split75 = 75,

        [Description("100/0 - All to primary")]Split100 = 100
        
    }
}
