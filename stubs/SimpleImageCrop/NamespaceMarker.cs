// Stand-in for the SimpleImageCrop binding: the apps import this namespace but use no type from it, so it holds only an internal marker.
namespace SimpleImageCrop
{
    internal static class NamespaceMarker
    {
    }
}
