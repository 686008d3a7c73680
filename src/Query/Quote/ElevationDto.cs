/*
 * Carries one elevation file with its name, bytes, width and height. WallName is another name for
 * ElevationName: both read and write the same value, so setting either changes the other.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class ElevationDto
    {
        public string ElevationName { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string WallName { get => ElevationName; set => ElevationName = value; }
        public string ContentType { get; set; } = "application/pdf";
    }
}
