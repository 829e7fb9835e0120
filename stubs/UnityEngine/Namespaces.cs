// Stand-in for Unity namespaces that the game imports but uses nothing from (Unity engine and its packages).
namespace UnityEngine.Audio { internal static class NamespaceAnchor { } }
namespace UnityEngine.Serialization { internal static class NamespaceAnchor { } }
namespace UnityEngine.Video { internal static class NamespaceAnchor { } }
namespace UnityEngine.Rendering { internal static class NamespaceAnchor { } }
namespace UnityEngine.Purchasing { internal static class NamespaceAnchor { } }
namespace UnityEngine.Assertions { internal static class NamespaceAnchor { } }
