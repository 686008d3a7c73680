// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in PDF exporter.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WW.Cad.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;

namespace WW.Cad.IO
{
    /// <summary>
    /// Writes a PDF document, one page per DrawPage, with the page's lines, fills and texts
    /// (Helvetica). The transform maps drawing coordinates to PDF points, origin at the bottom
    /// left. The page is white paper, so colours are corrected against white.
    /// </summary>
    public class PdfExporter
    {
        private readonly Stream stream;
        private readonly List<KeyValuePair<string, string>> pages = new List<KeyValuePair<string, string>>();

        public PdfExporter(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>Adds a page of paperSize (hundredths of an inch) showing the layout, or model space when layout is null.</summary>
        public void DrawPage(DxfModel model, GraphicsConfig config, Matrix4D transform, DxfLayout layout, ICollection<DxfViewport> viewports, PaperSize paperSize)
        {
            StringBuilder content = new StringBuilder("0.5 w 1 J 1 j\n");
            foreach (DrawingPrimitive primitive in DrawingPrimitiveCollector.Collect(model, layout, viewports))
            {
                Color color = config.GetDrawingColor(primitive.Color, Color.White);
                string rgb = Number(color.R / 255.0) + " " + Number(color.G / 255.0) + " " + Number(color.B / 255.0);
                switch (primitive.Kind)
                {
                    case DrawingPrimitive.PrimitiveKind.Polyline:
                        content.Append(rgb).Append(" RG\n");
                        AppendPath(content, transform, primitive.Points);
                        content.Append("S\n");
                        break;
                    case DrawingPrimitive.PrimitiveKind.Fill:
                        content.Append(rgb).Append(" rg\n");
                        foreach (Point3D[] loop in primitive.Loops)
                        {
                            AppendPath(content, transform, loop);
                            content.Append("h\n");
                        }
                        content.Append("f*\n");
                        break;
                    case DrawingPrimitive.PrimitiveKind.Text:
                        Point3D origin = transform.Transform(primitive.Points[0]);
                        Vector3D u = transform.Transform(primitive.Points[1]) - origin;
                        Vector3D v = transform.Transform(primitive.Points[2]) - origin;
                        double width = new Vector2D(u.X, u.Y).GetLength();
                        double height = new Vector2D(v.X, v.Y).GetLength();
                        if (width > 0 && height > 0.1)
                        {
                            content.Append(rgb).Append(" rg\nBT /F1 ").Append(Number(height * 1.4)).Append(" Tf ")
                                .Append(string.Join(" ", new[] { u.X / width, u.Y / width, v.X / height, v.Y / height, origin.X, origin.Y }.Select(Number)))
                                .Append(" Tm (").Append(EscapeText(primitive.Text)).Append(") Tj ET\n");
                        }
                        break;
                }
            }
            string mediaBox = "[0 0 " + Number(paperSize.Width * 0.72) + " " + Number(paperSize.Height * 0.72) + "]";
            pages.Add(new KeyValuePair<string, string>(mediaBox, content.ToString()));
        }

        /// <summary>Writes the document to the stream; the stream stays open.</summary>
        public void EndDocument()
        {
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox " + pages[i].Key + " /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + pages[i].Value.Length + " >>\nstream\n" + pages[i].Value + "endstream");
            }
            StringBuilder document = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(document.Length);
                document.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = document.Length;
            document.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                document.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            }
            document.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Every character is below 256, one byte each, so lengths and offsets count bytes.
            byte[] bytes = document.ToString().Select(c => (byte)c).ToArray();
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static void AppendPath(StringBuilder content, Matrix4D transform, Point3D[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                Point3D p = transform.Transform(points[i]);
                content.Append(Number(p.X)).Append(' ').Append(Number(p.Y)).Append(i == 0 ? " m\n" : " l\n");
            }
        }

        private static string EscapeText(string text)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '(' || c == ')')
                {
                    builder.Append('\\').Append(c);
                }
                else
                {
                    builder.Append(c < 32 || c > 255 ? '?' : c);
                }
            }
            return builder.ToString();
        }

        private static string Number(double value)
        {
            return value.ToString("0.####", CultureInfo.InvariantCulture);
        }
    }
}
