// Stand-in for the CircleImageView binding: the apps import this namespace but use no type from it, so it holds only an internal marker.
namespace DE.Hdodenhof.CircleImageViewLib
{
    internal static class NamespaceMarker
    {
    }
}
