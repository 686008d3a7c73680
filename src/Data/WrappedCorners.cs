/*
 * Flags set of wrapped building corners with one bit each, so values combine: FswLew | BswRew is
 * 9.
 */
using System;
using System.ComponentModel;

namespace ALTENOR.Data
{
    [Flags]
    public enum WrappedCorners : byte
    {
        /// <summary>
        /// Zero is the empty set.
        /// </summary>
        [Description("None")]None = 0,
        [Description("Front sidewall / left endwall")]FswLew = 1, 
        [Description("Front sidewall / right endwall")]FswRew = 2, 
        [Description("Back sidewall / left endwall")]BswLew = 4, 
        [Description("Back sidewall / right endwall")]BswRew = 8
    }
}
