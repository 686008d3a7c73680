/*
 * Describes one rendered 3D view image with its size and the azimuth and elevation of the view.
 * ImageFormat defaults to "PNG" and ContentType to "image/png" separately, so changing one does
 * not update the other.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class ViewImageDto
    {
        public string ViewName { get; set; }
        public byte[] ImageData { get; set; }
        public string ImageFormat { get; set; } = "PNG";
        public int Width { get; set; }
        public int Height { get; set; }
        public double Azimuth { get; set; }
        public double Elevation { get; set; }
        public string ContentType { get; set; } = "image/png";
    }
}
