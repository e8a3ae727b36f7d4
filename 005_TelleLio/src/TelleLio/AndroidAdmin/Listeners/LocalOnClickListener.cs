/*
 * Forwards each view click to the HandleOnClick delegate, which must be set first because it is
 * called without a null check.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace TelleLio.AndroidAdmin.Listeners {
    public class LocalOnClickListener : Java.Lang.Object, View.IOnClickListener {
        public System.Action HandleOnClick { get; set; }

        public void OnClick(View v) {
            HandleOnClick();
        }
    }
}
