/*
 * Carries a 3D drawing's image bytes, view name and format. ContentType defaults to "image/png"
 * and is set separately from Format.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class Drawing3D
    {
        public byte[] ImageData { get; set; }
        public string ViewName { get; set; }
        public string Format { get; set; }
        public string ContentType { get; set; } = "image/png";
    }
}
