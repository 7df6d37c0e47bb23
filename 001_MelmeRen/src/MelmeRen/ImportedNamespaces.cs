// Namespaces of the maker's libraries that the game's files import but use nothing from; a namespace
// exists only with a type in it.
namespace PNet
{
    internal static class NamespaceMarker { }
}

namespace IF2
{
    internal static class NamespaceMarker { }
}

namespace ProtocolCommon
{
    internal static class NamespaceMarker { }
}

namespace BowlingClient.ChangeLocal
{
    internal static class NamespaceMarker { }
}

namespace com.facebook.CustomGame.unity
{
    internal static class NamespaceMarker { }
}
