/*
 * Wall liner choices: None, Full or EightFoot, by tens.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum WallLinerType
    {
        [Description("None")]None = 0,
        [Description("Full")]Full = 10,
        [Description("Eight foot")]EightFoot = 20
    }
}
