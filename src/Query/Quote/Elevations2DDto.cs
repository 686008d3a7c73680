/*
 * Holds a set of elevation files alongside an error message string.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class Elevations2DDto
    {
        public ElevationDto[] Elevations { get; set; }
        public string ErrorMessage { get; set; }
    }
}
