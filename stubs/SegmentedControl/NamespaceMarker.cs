// Stand-in for the SegmentedControl binding: the apps import this namespace but use no type from it, so it holds only an internal marker.
namespace Com.Xamarin.Widgets.SegmentedControl
{
    internal static class NamespaceMarker
    {
    }
}
