/*
 * Byte-backed panel sidedness with display text: None 0, SingleSided 1, DoubleSided 2.
 */
using System.ComponentModel;

namespace ALTENOR.Data
{
    public enum PanelType : byte
    {
        [Description("None")]None = 0,
        [Description("Single sided")]SingleSided = 1,
        [Description("Double sided")]DoubleSided = 2
    }
}
