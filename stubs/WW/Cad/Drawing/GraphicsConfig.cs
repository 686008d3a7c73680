// Part of the stand-in for WoutWare CadLib, written from the callers in src/: settings of its plain renderers.
using System.Drawing;

namespace WW.Cad.Drawing
{
    /// <summary>Background colour and colour handling of a renderer.</summary>
    public class GraphicsConfig
    {
        public GraphicsConfig(Color backColor)
        {
            BackColor = backColor;
            DisplayLineWeight = true;
        }

        /// <summary>A white background without colour correction.</summary>
        public static GraphicsConfig WhiteBackground
        {
            get { return new GraphicsConfig(Color.White); }
        }

        /// <summary>A white background with colour correction.</summary>
        public static GraphicsConfig WhiteBackgroundCorrectForBackColor
        {
            get { return new GraphicsConfig(Color.White) { CorrectColorForBackgroundColor = true }; }
        }

        public Color BackColor { get; set; }

        /// <summary>Whether an entity colour equal to the background is shown in the contrasting colour.</summary>
        public bool CorrectColorForBackgroundColor { get; set; }

        public bool DisplayLineWeight { get; set; }

        /// <summary>
        /// The colour to draw with. Empty (by layer "0") and white (DXF colour 7) are the
        /// foreground: black on a light background, white on a dark one.
        /// </summary>
        internal Color GetDrawingColor(Color color, Color backColor)
        {
            Color foreground = backColor.GetBrightness() > 0.5f ? Color.Black : Color.White;
            if (color.IsEmpty || color.ToArgb() == Color.White.ToArgb())
            {
                return foreground;
            }
            if (CorrectColorForBackgroundColor && (color.ToArgb() & 0xFFFFFF) == (backColor.ToArgb() & 0xFFFFFF))
            {
                return foreground;
            }
            return color;
        }
    }
}
