// Stand-in for HandyControl.Tools (outside code, not served here). Callers import this namespace
// but use none of its members, so it holds only this marker.
namespace HandyControl.Tools
{
    internal static class NamespaceMarker
    {
    }
}
