// Stand-in for the Universal Image Loader binding under its other namespace names: the apps import these namespaces
// but use no type from them, so each holds only an internal marker.
namespace UniversalImageLoader.Core
{
    internal static class NamespaceMarker
    {
    }
}

namespace UniversalImageLoaderBinding
{
    internal static class NamespaceMarker
    {
    }
}

namespace UniversalImageLoaderBinding.Core
{
    internal static class NamespaceMarker
    {
    }
}
