/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * The app imports these namespaces of the library but uses nothing from them, so each holds only
 * an internal marker that makes the namespace exist.
 */
namespace Torlavex.Tools { internal static class NamespaceMarker { } }

namespace Torlavex.Defines { internal static class NamespaceMarker { } }

namespace Torlavex.Common.Helpers { internal static class NamespaceMarker { } }

namespace Torlavex.Models.Account { internal static class NamespaceMarker { } }

namespace Torlavex.Models.Device { internal static class NamespaceMarker { } }

namespace Torlavex.Models.Dtos { internal static class NamespaceMarker { } }

namespace Torlavex.Models.Helpers { internal static class NamespaceMarker { } }

namespace Torlavex.Models.Pay { internal static class NamespaceMarker { } }

namespace Torlavex.Models.Products { internal static class NamespaceMarker { } }
