using System;
using System.Drawing;
using System.Resources;
using WW.Math;

namespace ALTENOR.Data
{
	/// <summary>
	/// A sheeting or trim colour with its catalogue abbreviation. The texture used in 3D views is the
	/// colour's bitmap from ColorBitmaps (named after the colour without spaces), or a plain bitmap
	/// of the colour when there is none.
	/// </summary>
	[Serializable]
	public class BuildingColor : NamedColor
	{
		public static readonly BuildingColor Galvalume = new BuildingColor("Galvalume", "GV", Color.FromArgb(190, 194, 197));

		/// <summary>
		/// Placeholder until a colour has been chosen.
		/// </summary>
		public static readonly BuildingColor NeedColor = new BuildingColor("Need color", "NC", Color.White);

		/// <summary>
		/// One texture tile covers a 3 ft panel width.
		/// </summary>
		private const double TextureSize = 0.9144;

		private string abbreviation;

		[NonSerialized]
		private Texture texture;

		public BuildingColor(string name, string abbreviation, Color color)
			: base(name, color)
		{
			this.abbreviation = abbreviation;
		}

		public string Abbreviation
		{
			get { return abbreviation; }
		}

		/// <summary>
		/// Made on first use and kept.
		/// </summary>
		public Texture Texture
		{
			get
			{
				if (texture == null)
				{
					Bitmap bitmap = Name == null ? null : GetColorBitmap(Name.Replace(" ", string.Empty));
					if (bitmap == null)
					{
						bitmap = new Bitmap(1, 1);
						bitmap.SetPixel(0, 0, Color);
					}
					texture = new Texture(bitmap, new Size2D(TextureSize, TextureSize));
				}
				return texture;
			}
		}

		/// <summary>
		/// Returns null when the bitmap, or the whole ColorBitmaps resource, is not there.
		/// </summary>
		private static Bitmap GetColorBitmap(string bitmapName)
		{
			try
			{
				return ColorBitmaps.ResourceManager.GetObject(bitmapName, ColorBitmaps.Culture) as Bitmap;
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
