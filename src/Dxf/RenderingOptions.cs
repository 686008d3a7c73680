/*
 * Carries three settings for drawing the 3D scene: background colour, lighting, and whether
 * columns are shown as lines. Defaults are used when no job presentation exists.
 */
using System.Drawing;
using ALTENOR.Presentation;

namespace ALTENOR.Dxf
{
    public class RenderingOptions
    {
        public RenderingOptions()
        {
            // Defaults are a dark grey background (80, 80, 80), lighting on, and columns not shown
            // as lines.
            BackgroundColor = Color.FromArgb(80, 80, 80);
            LightingEnabled = true;
            ShowColumnsAsLines = false;
        }

        public RenderingOptions(Color backgroundColor, bool lightingEnabled, bool showColumnsAsLines)
        {
            BackgroundColor = backgroundColor;
            LightingEnabled = lightingEnabled;
            ShowColumnsAsLines = showColumnsAsLines;
        }

        public Color BackgroundColor { get; set; }

        public bool LightingEnabled { get; set; }

        public bool ShowColumnsAsLines { get; set; }

        public static RenderingOptions FromJobPresentation(JobPresentation jobPresentation)
        {
            // A null presentation yields the defaults instead of throwing. SceneDrawing's
            // JobPresentation constructor depends on this.
            if (jobPresentation == null)
            {
                return new RenderingOptions();
            }
            else
            {
                return new RenderingOptions(jobPresentation.BackgroundColor, jobPresentation.LightingEnabled, jobPresentation.ShowColumnsAsLines);
            }
        }
    }
}
