/*
 * Highlights a view with a rounded background tinted in the theme's primary color. Unless told to
 * keep it, the highlight is cleared after three seconds on the UI thread.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;

namespace TelleLio.AndroidAdmin
{
    public static class ViewExtensions
    {
        public static void ShowSelectedView(this View pView, bool pKeepSelectedView = false)
        {
            // Mutate gives this view its own drawable state, so the tint does not spread to other
            // users of the same resource.
            var tempDrawable = pView.Context.GetDrawable(Resource.Drawable.RoundedCornersFunnel).Mutate();
            tempDrawable.SetColorFilter(BookItApp.Theme.PrimaryColor, Android.Graphics.PorterDuff.Mode.SrcIn);
            pView.Background = tempDrawable;
            if (!pKeepSelectedView)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    await Task.Delay(3000);
                    Activity activity = (Activity)pView.Context;
                    activity.RunOnUiThread(() =>
                    {
                        pView.Background = null;
                    });
                });
            }
        }

        public static void RemoveSelectedView(this View pView)
        {
            pView.Background = null;
        }
    }
}
