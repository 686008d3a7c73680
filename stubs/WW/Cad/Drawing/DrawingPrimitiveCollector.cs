// Part of the stand-in for WoutWare CadLib, written from the callers in src/: the plain renderers' entity walker.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;

namespace WW.Cad.Drawing
{
    /// <summary>
    /// Turns the entities of a model space or a paper-space layout into drawing primitives.
    /// Paper space shows the model through each viewport (other than id 1, the sheet itself).
    /// Text widths are estimated (0.75 text heights a character).
    /// </summary>
    internal static class DrawingPrimitiveCollector
    {
        /// <summary>
        /// Every character counts as 0.75 text heights wide, whatever its glyph, so "Hello" at
        /// height 2 spans 5 × 2 × 0.75 = 7.5 units. CadLib lays text out from the glyphs of its SHX
        /// or TrueType font, so the extents found here, and where centred or right-aligned text
        /// lands, can differ from it.
        /// </summary>
        public const double CharacterWidth = 0.75;
        private const double MTextLineSpacing = 5.0 / 3.0;

        public static List<DrawingPrimitive> Collect(DxfModel model, DxfLayout layout, ICollection<DxfViewport> viewports)
        {
            List<DrawingPrimitive> output = new List<DrawingPrimitive>();
            if (layout == null)
            {
                AddEntities(model.Entities, Matrix4D.Identity, Color.Empty, output, 0);
                return output;
            }
            AddEntities(layout.Entities, Matrix4D.Identity, Color.Empty, output, 0);
            DxfModel owner = layout.Model ?? model;
            if (layout.PaperSpace && owner != null)
            {
                foreach (DxfViewport viewport in layout.Viewports.Where(v => v.Id != 1 && (viewports == null || viewports.Contains(v))).ToList())
                {
                    AddEntities(owner.Entities, viewport.GetTransform(), Color.Empty, output, 0);
                }
            }
            return output;
        }

        private static void AddEntities(IEnumerable<DxfEntity> entities, Matrix4D transform, Color inheritedColor, List<DrawingPrimitive> output, int depth)
        {
            foreach (DxfEntity entity in entities)
            {
                AddEntity(entity, transform, inheritedColor, output, depth);
            }
        }

        private static void AddEntity(DxfEntity entity, Matrix4D m, Color inheritedColor, List<DrawingPrimitive> output, int depth)
        {
            // Without a colour of its own an entity takes its layer's; on layer "0" inside a block it takes the insert's.
            Color color = entity.Color;
            if (color.IsEmpty)
            {
                bool onLayer0 = entity.Layer == null || entity.Layer.Name == "0";
                color = onLayer0 && !inheritedColor.IsEmpty ? inheritedColor : entity.Layer != null ? entity.Layer.Color : Color.Empty;
            }
            if (entity is DxfLine line)
            {
                AddPolyline(output, color, m, false, line.Start, line.End);
            }
            else if (entity is DxfLwPolyline lwPolyline)
            {
                AddPolyline(output, color, m, lwPolyline.Closed, lwPolyline.Vertices.Select(v => new Point3D(v.Position.X, v.Position.Y, lwPolyline.Elevation)).ToArray());
            }
            else if (entity is DxfPolyline2D polyline2D)
            {
                AddPolyline(output, color, m, polyline2D.Closed, polyline2D.Vertices.Select(v => (Point3D)v).ToArray());
            }
            else if (entity is DxfPolyline3D polyline3D)
            {
                AddPolyline(output, color, m, polyline3D.Closed, polyline3D.Vertices.Select(v => v.Position).ToArray());
            }
            else if (entity is Dxf3DFace face)
            {
                if (face.Point3 == face.Point4)
                {
                    AddPolyline(output, color, m, true, face.Point1, face.Point2, face.Point3);
                }
                else
                {
                    AddPolyline(output, color, m, true, face.Point1, face.Point2, face.Point3, face.Point4);
                }
            }
            else if (entity is DxfPolyfaceMesh mesh)
            {
                foreach (DxfMeshFace meshFace in mesh.Faces)
                {
                    Color faceColor = meshFace.Color.IsEmpty ? color : meshFace.Color;
                    for (int i = 0; i < meshFace.Corners.Count; i++)
                    {
                        if (meshFace.Corners[i].EdgeVisible)
                        {
                            AddPolyline(output, faceColor, m, false, meshFace.Corners[i].Vertex.Position, meshFace.Corners[(i + 1) % meshFace.Corners.Count].Vertex.Position);
                        }
                    }
                }
            }
            else if (entity is DxfText text)
            {
                AddText(output, color, m, text.Text, text.AnchorPoint, text.Height, text.Rotation, text.HorizontalAlignment, text.VerticalAlignment);
            }
            else if (entity is DxfMText mText)
            {
                AddMText(output, color, m, mText);
            }
            else if (entity is DxfInsert insert)
            {
                if (insert.Block != null && depth < 16)
                {
                    AddEntities(insert.Block.Entities, m * insert.GetTransform(), color, output, depth + 1);
                }
            }
            else if (entity is DxfDimension dimension)
            {
                AddEntities(dimension.CreateGeometry(), m, color, output, depth + 1);
            }
            else if (entity is DxfHatch hatch)
            {
                if (hatch.Pattern == null)
                {
                    List<List<Point2D>> loops = hatch.GetLoops();
                    if (loops.Count > 0)
                    {
                        output.Add(new DrawingPrimitive
                        {
                            Kind = DrawingPrimitive.PrimitiveKind.Fill,
                            Color = color,
                            Loops = loops.Select(loop => loop.Select(p => m.Transform(new Point3D(p.X, p.Y, hatch.Elevation))).ToArray()).ToList()
                        });
                    }
                }
                else
                {
                    foreach (Point2D[] segment in hatch.GetPatternSegments())
                    {
                        AddPolyline(output, color, m, false, new Point3D(segment[0].X, segment[0].Y, hatch.Elevation), new Point3D(segment[1].X, segment[1].Y, hatch.Elevation));
                    }
                }
            }
            else if (entity is DxfViewport viewport)
            {
                double halfWidth = viewport.Size.X * 0.5, halfHeight = viewport.Size.Y * 0.5;
                Point3D c = viewport.Center;
                AddPolyline(output, color, m, true,
                    new Point3D(c.X - halfWidth, c.Y - halfHeight, 0), new Point3D(c.X + halfWidth, c.Y - halfHeight, 0),
                    new Point3D(c.X + halfWidth, c.Y + halfHeight, 0), new Point3D(c.X - halfWidth, c.Y + halfHeight, 0));
            }
        }

        private static void AddPolyline(List<DrawingPrimitive> output, Color color, Matrix4D m, bool closed, params Point3D[] points)
        {
            if (points.Length < 2)
            {
                return;
            }
            IEnumerable<Point3D> all = closed ? points.Concat(new[] { points[0] }) : points;
            output.Add(new DrawingPrimitive
            {
                Kind = DrawingPrimitive.PrimitiveKind.Polyline,
                Color = color,
                Points = all.Select(p => m.Transform(p)).ToArray()
            });
        }

        private static void AddText(List<DrawingPrimitive> output, Color color, Matrix4D m, string text, Point3D anchor, double height,
            double rotation, TextHorizontalAlignment horizontal, TextVerticalAlignment vertical)
        {
            if (string.IsNullOrEmpty(text) || height <= 0)
            {
                return;
            }
            double width = text.Length * height * CharacterWidth;
            double dx = 0, dy = 0;
            switch (horizontal)
            {
                case TextHorizontalAlignment.Center: dx = -0.5 * width; break;
                case TextHorizontalAlignment.Right: dx = -width; break;
                case TextHorizontalAlignment.Middle: dx = -0.5 * width; dy = -0.5 * height; break;
            }
            if (horizontal != TextHorizontalAlignment.Middle)
            {
                switch (vertical)
                {
                    case TextVerticalAlignment.Bottom: dy = 0.3 * height; break;
                    case TextVerticalAlignment.Middle: dy = -0.5 * height; break;
                    case TextVerticalAlignment.Top: dy = -height; break;
                }
            }
            AddTextLine(output, color, m, text, anchor, height, rotation, dx, dy, width);
        }

        private static void AddTextLine(List<DrawingPrimitive> output, Color color, Matrix4D m, string text, Point3D anchor, double height,
            double rotation, double dx, double dy, double width)
        {
            Vector3D direction = new Vector3D(System.Math.Cos(rotation), System.Math.Sin(rotation), 0);
            Vector3D up = new Vector3D(-direction.Y, direction.X, 0);
            Point3D origin = anchor + direction * dx + up * dy;
            output.Add(new DrawingPrimitive
            {
                Kind = DrawingPrimitive.PrimitiveKind.Text,
                Color = color,
                Text = text,
                Points = new[] { m.Transform(origin), m.Transform(origin + direction * width), m.Transform(origin + up * height) }
            });
        }

        private static void AddMText(List<DrawingPrimitive> output, Color color, Matrix4D m, DxfMText mText)
        {
            // Inline formatting codes and brace groups are removed, and their effects (font,
            // height and colour changes) are dropped. CadLib applies such formatting when it draws
            // MText.
            string plain = Regex.Replace(mText.Text ?? string.Empty, @"\\[ACcFfHhQTWpLlOoKk][^;\\{}]*;?|[{}]", string.Empty);
            string[] lines = plain.Replace("\\~", " ").Split(new[] { "\\P", "\n" }, StringSplitOptions.None);
            double h = mText.Height;
            int column = (System.Math.Max(1, mText.AttachmentPoint) - 1) % 3;
            int row = (System.Math.Max(1, mText.AttachmentPoint) - 1) / 3;
            double total = h + (lines.Length - 1) * h * MTextLineSpacing;
            double top = row == 0 ? 0 : row == 1 ? 0.5 * total : total;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                {
                    continue;
                }
                double width = lines[i].Length * h * CharacterWidth;
                double dx = column == 0 ? 0 : column == 1 ? -0.5 * width : -width;
                AddTextLine(output, color, m, lines[i], mText.InsertionPoint, h, mText.Rotation, dx, top - h - i * h * MTextLineSpacing, width);
            }
        }
    }
}
