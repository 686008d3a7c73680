/*
 * Byte-backed seismic zones. Numbered zones 0 to 4 use values 0 to 50, and lettered zones A to E
 * use 60 to 100, matching SeismicSiteClass. NotApplicable is 255, the byte maximum.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum SeismicZone : byte
    {
        [Description("0")]Zero = 0,
        [Description("1")]One = 10,
        [Description("2A")]TwoA = 20,
        [Description("2B")]TwoB = 30,
        [Description("3")]Three = 40,
        [Description("4")]Four = 50,
        [Description("A")]A = 60,
        [Description("B")]B = 70,
        [Description("C")]C = 80,
        [Description("D")]D = 90,
        [Description("E")]E = 100,
        [Description("N.A.")]NotApplicable = 255
    }
}
