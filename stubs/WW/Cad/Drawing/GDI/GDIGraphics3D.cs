// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in GDI+ renderer.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;

namespace WW.Cad.Drawing.GDI
{
    /// <summary>
    /// Draws a model space or a layout with System.Drawing: lines, polylines, faces as outlines,
    /// hatches, texts and dimensions, mapped to the device by a 2D transform. Line types are drawn
    /// solid.
    /// </summary>
    public class GDIGraphics3D
    {
        private readonly GraphicsConfig config;
        private List<DrawingPrimitive> drawables = new List<DrawingPrimitive>();

        public GDIGraphics3D(GraphicsConfig config)
        {
            this.config = config;
            NonTextPenWidth = 1;
            To2DTransform = Matrix4D.Identity;
        }

        public GraphicsConfig Config { get { return config; } }

        /// <summary>The pen width of everything but text.</summary>
        public int NonTextPenWidth { get; set; }

        /// <summary>Drawing coordinates to device coordinates, used by Draw(Graphics, Rectangle).</summary>
        public Matrix4D To2DTransform { get; set; }

        /// <summary>Prepares the model-space entities.</summary>
        public void CreateDrawables(DxfModel model)
        {
            drawables = DrawingPrimitiveCollector.Collect(model, null, null);
        }

        /// <summary>Prepares a layout; paper space shows the model through the given viewports, or all when null.</summary>
        public void CreateDrawables(DxfModel model, DxfLayout layout, ICollection<DxfViewport> viewports)
        {
            drawables = DrawingPrimitiveCollector.Collect(model, layout, viewports);
        }

        public void Draw(Graphics graphics, Rectangle drawingBounds)
        {
            Draw(graphics, drawingBounds, To2DTransform, config.BackColor);
        }

        /// <summary>The transform of the last Draw, for a target that keeps nothing to look at (a metafile under Mono).</summary>
        public static Matrix4D LastDrawTransform { get; private set; }

        /// <summary>Draws with the given transform; colours are corrected against backColor.</summary>
        public void Draw(Graphics graphics, Rectangle drawingBounds, Matrix4D transform, Color backColor)
        {
            LastDrawTransform = transform;
            float penWidth = NonTextPenWidth <= 0 ? 1f : NonTextPenWidth;
            foreach (DrawingPrimitive primitive in drawables)
            {
                Color color = config.GetDrawingColor(primitive.Color, backColor);
                switch (primitive.Kind)
                {
                    case DrawingPrimitive.PrimitiveKind.Polyline:
                        using (Pen pen = new Pen(color, penWidth))
                        {
                            graphics.DrawLines(pen, primitive.Points.Select(p => ToPointF(transform, p)).ToArray());
                        }
                        break;
                    case DrawingPrimitive.PrimitiveKind.Fill:
                        using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
                        using (Brush brush = new SolidBrush(color))
                        {
                            foreach (Point3D[] loop in primitive.Loops.Where(l => l.Length > 2))
                            {
                                path.AddPolygon(loop.Select(p => ToPointF(transform, p)).ToArray());
                            }
                            graphics.FillPath(brush, path);
                        }
                        break;
                    case DrawingPrimitive.PrimitiveKind.Text:
                        DrawText(graphics, transform, primitive, color);
                        break;
                }
            }
        }

        /// <summary>Adds the extents of the prepared drawing, mapped by transform, to bounds.</summary>
        public void BoundingBox(Bounds3D bounds, Matrix4D transform)
        {
            foreach (DrawingPrimitive primitive in drawables)
            {
                foreach (Point3D point in primitive.GetBoundingPoints())
                {
                    bounds.Update(transform.Transform(point));
                }
            }
        }

        private static PointF ToPointF(Matrix4D transform, Point3D p)
        {
            Point3D q = transform.Transform(p);
            return new PointF((float)q.X, (float)q.Y);
        }

        private static void DrawText(Graphics graphics, Matrix4D transform, DrawingPrimitive primitive, Color color)
        {
            Point3D origin = transform.Transform(primitive.Points[0]);
            Vector3D u = transform.Transform(primitive.Points[1]) - origin;
            Vector3D v = transform.Transform(primitive.Points[2]) - origin;
            double height = new Vector2D(v.X, v.Y).GetLength();
            double width = new Vector2D(u.X, u.Y).GetLength();
            if (height < 0.5 || width <= 0)
            {
                return;
            }
            // Glyph space (x right, y down) onto the baseline direction and the text's up direction.
            GraphicsState state = graphics.Save();
            try
            {
                using (Matrix matrix = new Matrix((float)(u.X / width), (float)(u.Y / width), (float)(-v.X / height), (float)(-v.Y / height), (float)origin.X, (float)origin.Y))
                {
                    graphics.MultiplyTransform(matrix);
                }
                FontFamily family = FontFamily.GenericSansSerif;
                float emSize = (float)(height * 1.4);
                using (Font font = new Font(family, emSize, FontStyle.Regular, GraphicsUnit.World))
                using (Brush brush = new SolidBrush(color))
                {
                    float ascent = emSize * family.GetCellAscent(FontStyle.Regular) / family.GetEmHeight(FontStyle.Regular);
                    graphics.DrawString(primitive.Text, font, brush, 0f, -ascent, StringFormat.GenericTypographic);
                }
            }
            finally
            {
                graphics.Restore(state);
            }
        }
    }
}
