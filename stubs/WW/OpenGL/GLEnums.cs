// Part of the stand-in for WoutWare CadLib, written from the callers in src/: a plain stand-in that does no OpenGL.

namespace WW.OpenGL
{
    public enum MatrixMode { ModelView = 0x1700, Projection = 0x1701 }

    public enum LightName { Light1 = 0x4001, Light3 = 0x4003 }

    public enum LightParameter { Ambient = 0x1200, Diffuse = 0x1201, Specular = 0x1202, Position = 0x1203 }

    public enum PolygonMode { Line = 0x1B01, Fill = 0x1B02 }

    public enum CullFaceMode { FrontAndBack = 0x0408 }

    public enum Capability { CullFace = 0x0B44, Lighting = 0x0B50, ColorMaterial = 0x0B57, DepthTest = 0x0B71, Blend = 0x0BE2 }

    public enum ComparisonFunction { LEQUAL = 0x0203 }

    public enum ColorMaterialFace { FrontAndBack = 0x0408 }

    public enum ColorMaterialParameter { AmbientAndDiffuse = 0x1602 }

    public enum LightModelParameter { LightModelTwoSide = 0x0B52, LightModelAmbient = 0x0B53 }

    public enum HintTarget { PerspectiveCorrectionHint = 0x0C50 }

    public enum HintMode { Nicest = 0x1102 }

    public enum ShadingModel { Smooth = 0x1D01 }

    public enum BlendingFactorSource { SrcAlpha = 0x0302 }

    public enum BlendingFactorDestination { OneMinusSrcAlpha = 0x0303 }

    public enum TextureEnvironmentTarget { TextureEnvironment = 0x2300 }

    public enum TextureEnvironmentParameterName { TextureEnvMode = 0x2200 }

    public enum TextureEnvironmentMode { Modulate = 0x2100 }
}
