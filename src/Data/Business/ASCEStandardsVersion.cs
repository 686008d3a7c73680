/*
 * Serializable ASCE 7 editions whose values read as the edition, such as 716 for "7-16".
 */
using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public enum ASCEStandardsVersion
    {
        [Description("7-10")]ASCE710 = 710,
        [Description("7-16")]ASCE716 = 716,
        [Description("7-22")]ASCE722 = 722
    }
}
