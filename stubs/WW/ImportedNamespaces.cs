// Part of the stand-in for WoutWare CadLib: namespaces that src/ imports but uses nothing from.
// Each holds one internal marker so that the namespace exists for the `using` lines.
namespace WW.Cad.Model.Grips { internal static class NamespaceMarker { } }
namespace WW.Cad.Model.Groups { internal static class NamespaceMarker { } }
namespace WW.Cad.Model.Tessellation { internal static class NamespaceMarker { } }
namespace WW.Cad.Render { internal static class NamespaceMarker { } }
namespace WW.Cad.Resources { internal static class NamespaceMarker { } }
namespace WW.Cad.Visualization { internal static class NamespaceMarker { } }
namespace WW.Drawing.SVG { internal static class NamespaceMarker { } }
namespace WW.Gdi { internal static class NamespaceMarker { } }
namespace WW.GL { internal static class NamespaceMarker { } }
namespace WW.Math.Collections { internal static class NamespaceMarker { } }
namespace WW.Xml.Serialization { internal static class NamespaceMarker { } }
