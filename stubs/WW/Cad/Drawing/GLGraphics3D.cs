// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that renders nothing.
using System;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.OpenGL.Win;

namespace WW.Cad.Drawing
{
    /// <summary>
    /// Stands in for the OpenGL renderer: it keeps its settings and the rendering context, and
    /// draws nothing, so the bitmaps it is asked for keep their initial pixels.
    /// </summary>
    public class GLGraphics3D : IDisposable
    {
        public GLGraphics3D()
        {
        }

        public int AntiAliasingDegree { get; set; }

        public bool AntiAliasingEnabled { get; set; }

        public bool LightEnabled { get; set; }

        public RenderingContext RenderingContext { get; private set; }

        public void Initialize(RenderingContext renderingContext)
        {
            RenderingContext = renderingContext;
        }

        public void BeginDrawableCreation()
        {
        }

        public void ClearDrawables()
        {
        }

        public void EndDrawableCreation()
        {
        }

        public void AddTexture(DxfEntity entity, byte[] rgba, int width, int height, Vector3D u, Vector3D v, Point3D origin)
        {
        }

        public void CreateDrawables(DxfModel model, Matrix4D transform, bool clearDrawables)
        {
        }

        public void Paint(int width, int height)
        {
        }

        public void Dispose()
        {
        }
    }
}
