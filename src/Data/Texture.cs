/*
 * Pairs a bitmap with a Size2D that is stored separately from the bitmap's pixel dimensions.
 * RgbaBytes converts the bitmap into a flat RGBA byte array on first read and keeps that array for
 * later reads.
 */
using System.ComponentModel;
using System.Drawing;
using WW.Math;
using ALTENOR.ComponentModel;
using ICSharpCode.SharpZipLib.Zip;

namespace ALTENOR.Data
{
    /// <summary>
    /// Use TypeConverter attribute to prevent exceptions = see comments to ExpandableObject.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Texture
    {

        #region Member Variables

        private Bitmap bitmap;
        private byte[] rgbaBytes;
        private Size2D size;

        #endregion //Member Variables

        #region Constructors
        public Texture(Bitmap bitmap, Size2D size)
        {
            this.bitmap = bitmap;
            this.size = size;
        }

        #endregion //Constructors

        #region Public Methods and Properties

        public Bitmap Bitmap
        {
            get { return bitmap; }
            set { bitmap = value; }
        }

        public Size2D Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// The array is row-major, with the top row first and four bytes per pixel in R, G, B, A
        /// order. For pixel x=3, y=2 in a bitmap 10 pixels wide, the index is (2*10+3)*4 = 92.
        /// Reading each pixel with GetPixel makes the first call cost grow with the pixel count.
        /// </summary>
        public byte[] RgbaBytes
        {
            get
            {
                if (rgbaBytes == null)
                {
                    rgbaBytes = new byte[bitmap.Width * bitmap.Height * 4];
                    for (int i = 0; i < bitmap.Height; i++)
                    {
                        for (int j = 0; j < bitmap.Width; j++)
                        {
                            int index = (i * bitmap.Width + j) * 4;
                            Color color = bitmap.GetPixel(j, i);
                            rgbaBytes[index] = color.R;
                            rgbaBytes[index + 1] = color.G;
                            rgbaBytes[index + 2] = color.B;
                            rgbaBytes[index + 3] = color.A;
                        }
                    }
                }

                return rgbaBytes;
            }
        }
        


        #endregion //Public Methods

    }
}
