// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that does no OpenGL.
using WW.Math;

namespace WW.OpenGL
{
    /// <summary>The OpenGL calls the 3D view makes; each one does nothing here.</summary>
    public static class GL
    {
        /// <summary>
        /// Every method in this stub has an empty body, so no blending, clearing, lighting, matrix
        /// or viewport state is ever set, unlike OpenGL, where each of these calls changes the
        /// current context's state.
        /// </summary>
        public static void BlendFunc(BlendingFactorSource source, BlendingFactorDestination destination) { }

        public static void ClearAccum(float red, float green, float blue, float alpha) { }

        public static void ClearColor(float red, float green, float blue, float alpha) { }

        public static void ColorMaterial(ColorMaterialFace face, ColorMaterialParameter parameter) { }

        public static void DepthFunc(ComparisonFunction function) { }

        public static void Disable(Capability capability) { }

        public static void Enable(Capability capability) { }

        public static void Enable(LightName light) { }

        public static void Hint(HintTarget target, HintMode mode) { }

        public static void LineWidth(float width) { }

        public static void PolygonMode(CullFaceMode face, PolygonMode mode) { }

        public static void ShadeModel(ShadingModel model) { }

        public static void TexEnvi(TextureEnvironmentTarget target, TextureEnvironmentParameterName name, TextureEnvironmentMode mode) { }

        public static void Viewport(int x, int y, int width, int height) { }

        public static void Lightfv(LightName light, LightParameter parameter, float[] values) { }

        public static void LightModeli(LightModelParameter parameter, bool value) { }

        public static void LoadIdentity() { }

        public static void LoadMatrixd(ref Matrix4D matrix) { }

        public static void MatrixMode(MatrixMode mode) { }
    }
}
