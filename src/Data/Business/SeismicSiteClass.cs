/*
 * Serializable byte site classes A to E whose values 60 to 100 match SeismicZone's A to E members.
 */
using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public enum SeismicSiteClass: byte
    {
        [Description("A")]A = 60,
        [Description("B")]B = 70,
        [Description("C")]C = 80,
        [Description("D")]D = 90,
        [Description("E")]E = 100,
    }
}
