// Namespaces that Helper.cs and UIManager.cs import and take no type from. A namespace reaches
// another assembly only through a type in it, so each holds an internal marker.
namespace TDMaths.Math { internal static class NamespaceMarker { } }
namespace TDMaths.Math.Primitive3D { internal static class NamespaceMarker { } }
namespace TDMaths.Math.Collision3D { internal static class NamespaceMarker { } }
