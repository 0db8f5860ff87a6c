// Stand-in for namespaces the game imports with `using` but takes nothing from. A namespace reaches another
// assembly only through a type in it, so each holds one internal placeholder type.
namespace Assets.Scripts { internal static class NamespacePlaceholder { } }
namespace E7.Serialization { internal static class NamespacePlaceholder { } }
namespace PListCreator { internal static class NamespacePlaceholder { } }
namespace TMPro { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Assertions { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Rendering { internal static class NamespacePlaceholder { } }
namespace UnityEngine.SceneManagement { internal static class NamespacePlaceholder { } }
