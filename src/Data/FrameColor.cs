/*
 * Holds four preset framing finishes as shared static instances, each pairing a display name with
 * a drawing colour.
 */
using System;
using System.Drawing;

namespace ALTENOR.Data
{
	/// <summary>
	/// The finish of the primary or secondary framing.
	/// </summary>
	[Serializable]
	public class FrameColor : NamedColor
	{
		public static readonly FrameColor Galvanized = new FrameColor("Galvanized", Color.FromArgb(192, 196, 200));
		public static readonly FrameColor Gray = new FrameColor("Gray", Color.FromArgb(128, 128, 128));
		public static readonly FrameColor GrayPrimed = new FrameColor("Gray primed", Color.FromArgb(160, 160, 160));
		public static readonly FrameColor Red = new FrameColor("Red oxide", Color.FromArgb(140, 50, 30));

		/// <summary>
		/// Public, so custom finishes can be made; one equals a preset only when name and colour
		/// match.
		/// </summary>
		public FrameColor(string name, Color color)
			: base(name, color)
		{
		}
	}
}
