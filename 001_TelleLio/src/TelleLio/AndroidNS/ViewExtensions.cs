using System.Threading.Tasks;
using Android.App;
using Android.Graphics.Drawables;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidNS
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Outlines the view in the theme's primary colour; unless pKeepSelectedView is set the
        /// outline goes after three seconds.
        /// </summary>
        public static void ShowSelectedView(this View pView, bool pKeepSelectedView = false)
        {
            var outline = new GradientDrawable();
            outline.SetCornerRadius(20);
            outline.SetStroke(4, BookItApp.Theme.PrimaryColor);
            pView.Background = outline;
            if (!pKeepSelectedView)
            {
                Task.Delay(3000).ContinueWith(t => ((Activity)pView.Context).RunOnUiThread(() => pView.Background = null));
            }
        }

        public static void RemoveSelectedView(this View pView)
        {
            pView.Background = null;
        }
    }

    public static class ListViewExtensions
    {
        /// <summary>The parent that holds the list (the refresh layout's parent when the list sits in one).</summary>
        static ViewGroup Holder(ListView pView) => (ViewGroup)(pView.Parent is SwipeRefreshLayout ? pView.Parent.Parent : pView.Parent);

        /// <summary>Shows a message in place of the list while the list has no rows.</summary>
        public static void ShowEmptyMessage(this ListView pView, string pMessage, bool pCenter = false)
        {
            var parent = Holder(pView);
            var layout = parent.FindViewById<LinearLayout>(Resource.Id.llListEmptyMsg);
            if (layout == null)
            {
                layout = (LinearLayout)LayoutInflater.From(pView.Context).Inflate(Resource.Layout.layout_listview_empty, null, false);
                parent.AddView(layout);
            }
            var text = layout.FindViewById<ThemeTextView>(Resource.Id.tvListEmptyMsg);
            text.Text = pMessage;
            if (pCenter)
            {
                text.Gravity = GravityFlags.Center;
            }
            layout.Visibility = ViewStates.Visible;
            pView.EmptyView = layout;
        }

        public static void HideEmptyMessage(this ListView pView)
        {
            pView.EmptyView = null;
            var layout = Holder(pView).FindViewById<LinearLayout>(Resource.Id.llListEmptyMsg);
            if (layout != null)
            {
                layout.Visibility = ViewStates.Gone;
            }
        }
    }
}
