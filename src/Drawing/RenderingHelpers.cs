/*
 * Renders a textured 3D scene offscreen with OpenGL, reads it back as bitmaps, and supplies a few
 * 2D polyline and polygon helpers. GeoUtil derives a camera: the model-view helper centres the
 * bounds and moves them back by twice their diagonal, and the projection helper builds a frustum
 * sized from that diagonal and the viewport aspect. GLDrawing puts a rendering context on a GDI
 * bitmap and sets GL state. Its Update rebuilds the drawables, including per-entity textures taken
 * from EntityRenderInfo, and Draw renders one view. CreateBitmaps calls Draw once per model-view
 * matrix and copies each frame. OpenGLInitializer runs the one-time window-context setup under a
 * lock and logs the outcome.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Dxf;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Cad.Drawing;
using WW.Cad.Model.Objects;
using WW.OpenGL;
using WW.OpenGL.Win;
using WW.Math.Geometry;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ALTENOR.Drawing
{
    /// <summary>
    /// Immutable pairing of an entity with its texture and texture mapping. GLDrawing.Update passes
    /// U, V and Origin to AddTexture together with the texture's RGBA bytes and bitmap size.
    /// </summary>
    public class EntityRenderInfo
    {
        private DxfEntity entity;
        private Texture texture;
        private Vector3D u;
        private Vector3D v;
        private Point3D origin;

        public EntityRenderInfo(DxfEntity entity, Texture texture, Vector3D u, Vector3D v, Point3D origin)
        {
            this.entity = entity;
            this.texture = texture;
            this.u = u;
            this.v = v;
            this.origin = origin;
        }

        public DxfEntity Entity { get { return this.entity; } }
        public Texture Texture { get { return this.texture; } }
        public Vector3D U { get { return this.u; } }
        public Vector3D V { get { return this.v; } }
        public Point3D Origin { get { return this.origin; } }
    }

    public static class GeoUtil
    {
        /// <summary>
        /// Shifts every segment sideways by offset and joins neighbouring shifted segments at the
        /// intersection of their lines. For (0,0),(10,0),(10,10) with offset 1 the result is
        /// (0,-1),(11,-1),(11,10). Input with fewer than two points gives an empty polyline,
        /// because the loop never runs.
        /// </summary>
        public static Polyline2D OffsetPolyline(Polyline2D polyline, double offset)
        {
            Line2D? previousLine = null;

            Polyline2D offsetPolyline = new Polyline2D();
            for (int i = 1; i < polyline.Count; i++)
            {
                Point2D previousPoint = polyline[i - 1];
                Point2D currentPoint = polyline[i];

                Vector2D direction = (currentPoint - previousPoint).GetUnit();
                // The unit direction turned a quarter turn clockwise, so a positive offset moves
                // to the right of travel: direction (1,0) gives normal (0,-1).
                Vector2D orthVec2D = new Vector2D(direction.Y, -direction.X);
                Vector2D translation = orthVec2D * offset;

                Line2D currentLine = new Line2D(previousPoint + translation, direction);
                // Only the first segment contributes its shifted start point; every later corner
                // comes from a line intersection.
                if (previousLine == null)
                {
                    offsetPolyline.Add(currentLine.Origin);
                }
                else
                {
                    Point2D? intersection = Line2D.GetIntersection(currentLine, previousLine.Value);
                    // When no intersection is returned, that corner adds no vertex, so the output
                    // can have fewer points than the input.
                    if (intersection != null)
                    {
                        offsetPolyline.Add(intersection.Value);
                    }
                }

                // The last segment also contributes its shifted end point, since no following line
                // intersects it.
                if (i == (polyline.Count - 1))
                {
                    offsetPolyline.Add(currentPoint + translation);
                }

                previousLine = currentLine;
            }

            return offsetPolyline;
        }

        /// <summary>
        /// Maps each contour point through roofTransform as a 3D point at Z = 0 and keeps only the
        /// X and Y of the result.
        /// </summary>
        public static Polyline2D TransformRoofContour(Polyline2D roofContour, Matrix4D roofTransform)
        {
            Polyline2D polyline = new Polyline2D();
            foreach (Point2D roofPoint in roofContour)
            {
                Point3D p = roofTransform.Transform(new Point3D(roofPoint.X, roofPoint.Y, 0.0));
                polyline.Add(new Point2D(p.X, p.Y));
            }

            // Reverses the order when the first point lies right of the last, so the ends run from
            // smaller to larger X; equal X leaves the order as it is.
            if (polyline[0].X > polyline[polyline.Count - 1].X)
            {
                polyline.Reverse();
            }

            return polyline;
        }

        /// <summary>
        /// The camera distance is twice the bounds diagonal, and the clip planes sit at 0.4 and 1.6
        /// times that distance. For a diagonal of 10: distance 20, front 8, back 32. The matrix
        /// combines modelTransform, a shift of the bounds centre to the origin and a push of 20
        /// along -Z. The outputs feed GetStandardPerspectiveProjectionTransform.
        /// </summary>
        public static Matrix4D GetStandardModelViewTransform(Matrix4D modelTransform, Bounds3D bounds, out double cameraDistance, out double frontClip, out double backClip)
        {
            Vector3D boundsDelta = bounds.Delta;
            double maxDimension = boundsDelta.GetLength();
            cameraDistance = 2 * maxDimension;
            frontClip = 0.4 * cameraDistance;
            backClip = 1.6 * cameraDistance;
            Matrix4D modelViewTransform = Transformation4D.Translation(0, 0, -cameraDistance) * Transformation4D.Translation(-(Vector3D)bounds.Center) * modelTransform;
            return modelViewTransform;
        }

        /// <summary>
        /// The shorter viewport side gets the bounds diagonal and the longer side is scaled by the
        /// aspect ratio. For a diagonal of 10 and an 800 by 600 viewport: width 10 * 800 / 600 =
        /// 13.33, height 10. Equal sides take the else branch.
        /// </summary>
        public static Size2D Get3DViewingFrontPlaneSize(Bounds3D bounds, double width, double height)
        {
            double frontPlaneWidth, frontPlaneHeight;
            Vector3D size = bounds.Delta;
            double maxSize = size.GetLength();
            if (height > width)
            {
                frontPlaneWidth = maxSize;
                frontPlaneHeight = maxSize * height / width;
            }
            else
            {
                frontPlaneWidth = maxSize * width / height;
                frontPlaneHeight = maxSize;
            }

            return new Size2D(frontPlaneWidth, frontPlaneHeight);
        }

        /// <summary>
        /// Builds a perspective matrix whose window has the front-plane size at cameraDistance, so
        /// a region the size of the bounds diagonal at the scene's depth fills the shorter viewport
        /// side. Continuing the example (distance 20, plane 13.33 by 10): fx = 20 / 6.67 = 3 and fy
        /// = 20 / 5 = 4.
        /// </summary>
        public static Matrix4D GetStandardPerspectiveProjectionTransform(Bounds3D bounds, double cameraDistance, double frontClip, double backClip, double width, double height)
        {
            Size2D modelRenderingPlane = Get3DViewingFrontPlaneSize(bounds, width, height);
            double frontPlaneWidth = modelRenderingPlane.X;
            double frontPlaneHeight = modelRenderingPlane.Y;

            double halfWidth = 0.5 * frontPlaneWidth;
            double halfHeight = 0.5 * frontPlaneHeight;
            double fx = cameraDistance / halfWidth;
            double fy = cameraDistance / halfHeight;
            // With a = 1/(front - back), b and c map eye depth -frontClip to -1 and -backClip to
            // +1 after division by w = -z. For front 8 and back 32: a = -1/24, b = -1.667, c =
            // -21.33.
            double a = 1.0 / (frontClip - backClip);
            double b = (backClip + frontClip) * a;
            double c = 2 * backClip * frontClip * a;

            Matrix4D projectionTransform = new Matrix4D(fx, 0, 0, 0, 0, fy, 0, 0, 0, 0, b, c, 0, 0, -1, 0);
            return projectionTransform;
        }

        /// <summary>
        /// Merges contiguous polygon segments if they are parallel
        /// </summary>
        public static Polygon2D MergeParallelSegments(Polygon2D polygon)
        {
            // Tolerance passed to Vector2D.AreApproxEqual when comparing unit tangents of
            // neighbouring edges.
            double parallelismEpsilon = 0.001;

            Polygon2D parallelSegmentsMerged = new Polygon2D(polygon.Count);
            // A polygon of two or fewer points has no interior corner to test and is copied
            // unchanged.
            if (polygon.Count <= 2)
            {
                parallelSegmentsMerged.AddRange(polygon);
            }
            else
            {
                // first vertex goes in as is
                Point2D firstVertex = polygon[0];
                // The first vertex is always kept, even when it lies on a straight run; only
                // vertices 1 to Count-1 can be dropped.
                parallelSegmentsMerged.Add(firstVertex);
                Point2D previousVertex = polygon[1];
                Vector2D previousTangent = (previousVertex - firstVertex).GetUnit();
                for (int i = 2; i < polygon.Count; i++)
                {
                    Point2D vertex = polygon[i];
                    Vector2D tangent = (vertex - previousVertex).GetUnit();
                    // A vertex is kept only where the direction changes. Example
                    // (0,0),(5,0),(10,0),(10,10),(0,10): at i = 2 both tangents are (1,0), so
                    // (5,0) is dropped; (10,0) and (10,10) are kept. Opposite tangents, as at a
                    // U-turn, count as a change.
                    if (!Vector2D.AreApproxEqual(previousTangent, tangent, parallelismEpsilon))
                        parallelSegmentsMerged.Add(previousVertex);

                    previousTangent = tangent;
                    previousVertex = vertex;
                }

                // The last vertex is tested against the closing edge back to the first vertex,
                // because the polygon is treated as closed. In the example, (0,-1) differs from
                // (-1,0), so (0,10) is kept.
                Vector2D lastToFirstTanget = (firstVertex - previousVertex).GetUnit();
                if (!Vector2D.AreApproxEqual(previousTangent, lastToFirstTanget, parallelismEpsilon))
                    parallelSegmentsMerged.Add(previousVertex);
            }

            return parallelSegmentsMerged;
        }
    }

    /// <summary>
    /// Wraps a GLGraphics3D and the GL state used to draw a scene into its rendering context. The
    /// call order is Initialize, then Update, then any number of Draw calls.
    /// </summary>
    public class GLDrawing : IDisposable
    {
        /// <summary>
        /// Frees the GDI bitmap handle that the bitmap rendering context draws into; CreateBitmaps
        /// calls it once it is done reading frames.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        

        GLGraphics3D glGraphics = new GLGraphics3D();
        /// <summary>
        /// When set, overrides the scene's background colour in SetupOpenGL; null means the scene
        /// option is used.
        /// </summary>
        System.Drawing.Color? backColor = null;

        public GLDrawing()
        {
            this.glGraphics.AntiAliasingDegree = 2;
        }

        ~GLDrawing()
        {
            // Releases the wrapped graphics when the object is collected without Dispose having
            // been called.
            this.Dispose();
        }

        public GLGraphics3D GLGraphics { get { return this.glGraphics; } }

        public System.Drawing.Color? BackColor { get { return backColor; } set { backColor = value; } }

        public void Initialize(RenderingContext renderingContext)
        {
            this.glGraphics.Initialize(renderingContext);
        }

        /// <summary>
        /// Does nothing until Initialize has supplied a rendering context. Otherwise it resets GL
        /// state and rebuilds all drawables from the scene, so changes to the scene show only after
        /// another Update.
        /// </summary>
        public void Update(SceneDrawing sceneDrawing, Bounds3D bounds)
        {
            if (this.glGraphics.RenderingContext != null)
            {
                SetupOpenGL(sceneDrawing, bounds);

                // Textures are registered between BeginDrawableCreation and CreateDrawables so the
                // drawables built for those entities can use them; the previous drawables are
                // cleared first.
                this.glGraphics.BeginDrawableCreation();
                this.glGraphics.ClearDrawables();
                if (sceneDrawing.RenderingOptions.LightingEnabled)
                    GL.Enable(Capability.Lighting);
                else
                    GL.Disable(Capability.Lighting);

                this.glGraphics.LightEnabled = sceneDrawing.RenderingOptions.LightingEnabled;

                foreach (EntityRenderInfo entityRenderInfo in sceneDrawing.EntityRenderInfoList)
                {
                    Texture texture = entityRenderInfo.Texture;
                    // Each entity's texture is handed over as raw RGBA bytes with its bitmap's
                    // pixel width and height, plus the U, V and origin vectors that place it on
                    // the entity.
                    this.glGraphics.AddTexture(entityRenderInfo.Entity, texture.RgbaBytes, texture.Bitmap.Width,
                        texture.Bitmap.Height, entityRenderInfo.U, entityRenderInfo.V, entityRenderInfo.Origin);
                }

                this.glGraphics.CreateDrawables(sceneDrawing.Model, Matrix4D.Identity, false);
                this.glGraphics.EndDrawableCreation();
            }
        }

        /// <summary>
        /// Makes the context current, then loads both matrices as given; nothing here combines
        /// them, so callers pass the model-view and projection pair from GeoUtil. Wireframe
        /// switches both faces to outline mode and otherwise fills them.
        /// </summary>
        public void Draw(Matrix4D modelViewTransform, Matrix4D projectionTransform, int width, int height, bool wireframe)
        {
            this.glGraphics.RenderingContext.MakeCurrent();

            GL.MatrixMode(MatrixMode.ModelView);
            GL.LoadMatrixd(ref modelViewTransform);

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrixd(ref projectionTransform);

            if (wireframe)
            {
                GL.PolygonMode(CullFaceMode.FrontAndBack, PolygonMode.Line);
            }
            else
            {
                GL.PolygonMode(CullFaceMode.FrontAndBack, PolygonMode.Fill);
            }

            // No threading, because if this happens to be called on a separate thread, there's no RenderingContext.
            GL.Viewport(0, 0, width, height);
            this.glGraphics.Paint(width, height);
        }

        /// <summary>
        /// Sets up an offscreen 24-bit bitmap with no alpha channel and returns a ready GLDrawing;
        /// bitmapHandle receives the GDI bitmap the frames are drawn into. The caller must delete
        /// that handle, as CreateBitmaps does.
        /// </summary>
        public static GLDrawing CreateGLDrawingOnBitmap(SceneDrawing sceneDrawing, Bounds3D bounds, int width, int height, out IntPtr bitmapHandle)
        {
            bitmapHandle = IntPtr.Zero;
            GLDrawing glDrawing = new GLDrawing();
            PixelFormatDescriptor pixelFormatDescriptor = PixelFormatDescriptor.RGBA;
            // Adds drawing to a bitmap on top of the RGBA preset, since the target is a memory
            // bitmap rather than a window.
            pixelFormatDescriptor.Flags |= PFD.Flags.DrawToBitmap;
            pixelFormatDescriptor.ColorBits = 24;
            pixelFormatDescriptor.AlphaBits = 0;
            RenderingContext renderingContext = RenderingContext.FromBitmapInfo(new BitmapInfo
            {
                Size = 40,
                BitCount = 24,
                Planes = 1,
                Width = width,
                Height = height
            }, pixelFormatDescriptor, out bitmapHandle);
            glDrawing.GLGraphics.AntiAliasingEnabled = true;
            glDrawing.GLGraphics.AntiAliasingDegree = 2;
            glDrawing.BackColor = System.Drawing.Color.Transparent;
            // Initialize comes before Update, because Update skips all work while the rendering
            // context is null.
            glDrawing.Initialize(renderingContext);
            glDrawing.Update(sceneDrawing, bounds);
            return glDrawing;
        }

        /// <summary>
        /// Renders one image per model-view matrix, all sharing one projection and one context. The
        /// result array has as many entries as modelViewTransforms, and the order is kept.
        /// </summary>
        public static Bitmap[] CreateBitmaps(SceneDrawing sceneDrawing, Bounds3D bounds, int width, int height, Matrix4D[] modelViewTransforms, Matrix4D projectionTransform)
        {
            int numTransforms = modelViewTransforms.Length;
            Bitmap[] bitmaps= new Bitmap[numTransforms];
            IntPtr bitmapHandle = IntPtr.Zero;
            try
            {
                using (GLDrawing glDrawing = CreateGLDrawingOnBitmap(sceneDrawing, bounds, width, height, out bitmapHandle))
                {
                    for (int i = 0; i < numTransforms; i++)
                    {
                        glDrawing.Draw(modelViewTransforms[i], projectionTransform, width, height, false);
                        // FromHbitmap reads the current frame, and the new Bitmap copy is what
                        // gets kept, so each array entry holds its own pixels while the next Draw
                        // overwrites the shared GDI bitmap.
                        using (Bitmap bitmapFromGL = System.Drawing.Image.FromHbitmap(bitmapHandle))
                        {
                            bitmaps[i] = new Bitmap(bitmapFromGL);
                        }
                    }
                }
            }
            finally
            {
                // bitmapHandle is an out parameter, so a handle assigned before a later failure
                // inside CreateGLDrawingOnBitmap still reaches this point and is deleted.
                if (bitmapHandle != IntPtr.Zero)
                    DeleteObject(bitmapHandle);
            }

            return bitmaps;
        }
        
        /// <summary>
        /// Shows a borderless 1 by 1 form and creates a window-based rendering context on it, then
        /// disposes both right away; nothing is returned. Exceptions propagate to the caller, which
        /// is OpenGLInitializer.EnsureInitialized.
        /// </summary>
        public static void InitOpenGLForBitmapRendering()
        {
            Form form = new Form();
            form.FormBorderStyle = FormBorderStyle.None;
            form.Width = 1;
            form.Height = 1;
            form.Show();

            PixelFormatDescriptor pixelFormatDescriptor = PixelFormatDescriptor.RGBA;
            pixelFormatDescriptor.Flags |= PFD.Flags.DrawToWindow;
            pixelFormatDescriptor.ColorBits = 24;
            pixelFormatDescriptor.AlphaBits = 0;
            RenderingContext renderingContext = RenderingContext.FromWindowHandle(form.Handle, pixelFormatDescriptor);
            renderingContext.Dispose();
            form.Dispose();
        }

        private void SetupOpenGL(SceneDrawing sceneDrawing, Bounds3D bounds)
        {
            // Channels are divided by 255 to turn byte values into the 0 to 1 range GL expects;
            // for example, (255,128,0,255) becomes (1, 0.502, 0, 1).
            System.Drawing.Color backgroundColor = (backColor == null) ? sceneDrawing.RenderingOptions.BackgroundColor : (System.Drawing.Color)backColor;
            GL.ClearColor(backgroundColor.R / (float)255, backgroundColor.G / (float)255, backgroundColor.B / (float)255, backgroundColor.A / (float)255);
            GL.ClearAccum(0, 0, 0, 0);
            GL.Enable(Capability.DepthTest);
            GL.DepthFunc(ComparisonFunction.LEQUAL);
            GL.Disable(Capability.CullFace);
            GL.Enable(Capability.ColorMaterial);
            GL.ColorMaterial(ColorMaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);
            GL.LightModeli(LightModelParameter.LightModelAmbient, true);
            GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
            GL.ShadeModel(ShadingModel.Smooth);
            GL.LineWidth(1.5f);
            GL.MatrixMode(MatrixMode.ModelView);
            // The model-view matrix is reset to identity before the light is placed, so GL stores
            // the light position in eye coordinates, fixed relative to the camera.
            GL.LoadIdentity();
            double maxSize = bounds.Delta.GetLength();
            // The diffuse light sits above and in front, at twice the bounds diagonal on Y and on
            // Z.
            AddLight(LightName.Light1, new Point3D(0, maxSize * 2, maxSize * 2));

            // Ambient Light
            float ambientIntensity = 0.4f;
            // A separate light adds only ambient intensity 0.4, so surfaces facing away from the
            // diffuse light are still visible.
            GL.Lightfv(LightName.Light3, LightParameter.Ambient, new float[] { ambientIntensity, ambientIntensity, ambientIntensity, ambientIntensity });
            GL.Enable(LightName.Light3);

            GL.Enable(Capability.Blend);
            GL.BlendFunc(BlendingFactorSource.SrcAlpha, BlendingFactorDestination.OneMinusSrcAlpha);

            // Face culling is disabled above, so back faces are drawn, and two-sided lighting
            // lights them as well. Modulate multiplies texture colours by the lit surface colour.
            GL.LightModeli(LightModelParameter.LightModelTwoSide, true);
            GL.TexEnvi(TextureEnvironmentTarget.TextureEnvironment, TextureEnvironmentParameterName.TextureEnvMode, TextureEnvironmentMode.Modulate);
        }

        /// <summary>
        /// Positional light (w = 1) with diffuse 0.6 and zero specular, so surfaces get no
        /// highlights.
        /// </summary>
        private static void AddLight(LightName light, Point3D lightPosition)
        {
            float lightIntensity = 0.6f;
            GL.Lightfv(light, LightParameter.Diffuse, new float[] { lightIntensity, lightIntensity, lightIntensity, lightIntensity });
            GL.Lightfv(light, LightParameter.Specular, new float[] { 0, 0, 0, 0 });
            GL.Lightfv(light, LightParameter.Position, new float[] { (float)lightPosition.X, (float)lightPosition.Y, (float)lightPosition.Z, 1 });
            GL.Enable(light);
        }

        /// <summary>
        /// Nulls the field after disposing, so repeated calls, including the one from the
        /// finalizer, do nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.glGraphics != null)
            {
                this.glGraphics.Dispose();
                this.glGraphics = null;
            }
        }
    }

    /// <summary>
    /// Thread-safe singleton for OpenGL initialization.
    /// Ensures OpenGL is initialized exactly once per process (AppDomain),
    /// which is required for bitmap rendering operations.
    /// </summary>
    public static class OpenGLInitializer
    {
        /// <summary>
        /// Set only after InitOpenGLForBitmapRendering returns without throwing; a failure leaves
        /// it false so a later call tries again.
        /// </summary>
        private static bool _isInitialized = false;
        private static readonly object _lock = new object();
        private static Exception _initializationException = null;

        /// <summary>
        /// Gets whether OpenGL has been successfully initialized
        /// </summary>
        public static bool IsInitialized
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// Gets the initialization exception if initialization failed
        /// </summary>
        public static Exception InitializationException
        {
            get { return _initializationException; }
        }

        /// <summary>
        /// Ensures OpenGL is initialized. Safe to call multiple times - initialization
        /// will only occur once. Thread-safe using double-check locking pattern.
        /// </summary>
        /// <returns>True if initialization succeeded, false if it failed</returns>
        public static bool EnsureInitialized()
        {
            // Fast path: already initialized
            if (_isInitialized)
                return true;

            // Slow path: need to initialize
            lock (_lock)
            {
                // Double-check inside lock
                if (_isInitialized)
                    return true;

                try
                {
                    WriteEventLog("OpenGL singleton initialization starting", System.Diagnostics.EventLogEntryType.Information);

                    // This performs the actual WGL context initialization
                    ALTENOR.Drawing.GLDrawing.InitOpenGLForBitmapRendering();

                    _isInitialized = true;
                    _initializationException = null;

                    WriteEventLog("OpenGL singleton initialization completed successfully", System.Diagnostics.EventLogEntryType.Information);

                    return true;
                }
                catch (Exception ex)
                {
                    // Keeps the last failure for InitializationException; a later success clears
                    // it.
                    _initializationException = ex;

                    WriteEventLog(
                        $"OpenGL singleton initialization failed: {ex.GetType().Name} - {ex.Message}",
                        System.Diagnostics.EventLogEntryType.Error);

                    return false;
                }
            }
        }

        /// <summary>
        /// Resets the initializer state. FOR TESTING ONLY.
        /// WARNING: This does not actually dispose the WGL context, just resets
        /// the initialized flag. Use only in test environments.
        /// </summary>
        internal static void Reset()
        {
            lock (_lock)
            {
                _isInitialized = false;
                _initializationException = null;
            }
        }

        /// <summary>
        /// Creates the event source in the Application log if it is missing, then writes the entry.
        /// Any exception, such as missing rights to create a source, is swallowed, so logging never
        /// changes the result of initialization.
        /// </summary>
        private static void WriteEventLog(string message, System.Diagnostics.EventLogEntryType type)
        {
            try
            {
                if (!System.Diagnostics.EventLog.SourceExists("IQS Application"))
                {
                    System.Diagnostics.EventLog.CreateEventSource("IQS Application", "Application");
                }
                System.Diagnostics.EventLog.WriteEntry("IQS Application", message, type);
            }
            catch { /* Suppress logging errors - best effort */ }
        }
    }
}
