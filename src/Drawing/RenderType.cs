/*
 * Rendering back ends with implicit values; GDI is zero and so the default.
 */
namespace ALTENOR.Drawing
{
	public enum RenderType
	{
		GDI,
		DirectX,
		OpenGL
	}
}
