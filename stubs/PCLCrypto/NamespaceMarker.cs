// Stand-in for the PCLCrypto package: the apps import this namespace but use no type from it, so it holds only an internal marker.
namespace PCLCrypto
{
    internal static class NamespaceMarker
    {
    }
}
