/*
 * Prints a block of text as monospaced lines across as many pages as it needs. The constructor
 * splits the text into lines once. Each print run resets a shared line cursor in OnBeginPrint.
 * OnPrintPage then draws lines from that cursor down the page, advances it, and asks for another
 * page while lines remain.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;

namespace ALTENOR.Drawing.Printing
{
    public class TextPrintDocument : PrintDocument
    {
        private string text;
        private string[] lines;
        private int lineNr;

        public TextPrintDocument(string text)
        {
            this.text = text;
            // Listing both separators splits Unix and Windows line ends; StringSplitOptions.None
            // keeps empty lines, so they print as blank rows.
            lines = text.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Resetting here lets the same document print again from the first line.
            lineNr = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            using (Font font = new Font(new FontFamily("Courier new"), 7f))
            {
                PointF location = new PointF(e.MarginBounds.Left, e.MarginBounds.Top);
                while (lineNr < lines.Length)
                {
                    e.Graphics.DrawString(lines[lineNr], font, Brushes.Black, location);
                    location = new PointF(location.X, location.Y + font.Height);
                    lineNr++;
                    // The check comes after drawing, so a page's last line may run past the bottom
                    // margin.
                    if (location.Y > e.MarginBounds.Bottom)
                        break;
                }
            }

            e.HasMorePages = lineNr < lines.Length;
        }
    }
}
