using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using BookItCore.AppLocalization;
using SharedCore;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The terms and conditions page of the booking portal.
    /// </summary>
    [Activity(Label = "Terms", Theme = "@style/MyAppTheme")]
    public class TermsActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_web_page);

            var title = FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Labels.common_termsAndConditions;
            FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { Finish(); };

            FindViewById<WebView>(Resource.Id.wvPage).LoadUrl(SharedConfig.PortalEndpoint + "Terms");
        }
    }
}
