/*
 * Byte-backed frame profiles with display text; Gable is zero and the default, then by tens.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum FrameProfile : byte
    {
        [Description("Gable")]Gable = 0,
        [Description("Single slope")]SingleSlope = 10,
        [Description("Asymmetrical")]Asymmetrical = 20,
        [Description("Lean-to")]LeanTo = 30
    }
}
