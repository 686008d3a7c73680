/*
 * Byte-backed lead sources numbered 0 to 5 with display Descriptions; UserDefined is zero and so
 * the default value.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum LeadSourceType : byte
    {
        [Description("User defined")]UserDefined = 0,
        [Description("Phone")]Phone = 1,
        [Description("Web")]Web = 2,
        [Description("Walk-in")]WalkIn = 3,
        [Description("External sales")]ExternalSales = 4,
        [Description("IQS Retail")]IQSRetail = 5
    }
}
