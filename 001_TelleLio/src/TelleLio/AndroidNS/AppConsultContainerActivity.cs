/*
 * Opens a screen for a single consultation that OpenActivity passes as JSON. OnCreate deserialises
 * it and, when one is present, places an AppConsultFragment in the container, then styles the
 * toolbar with the current theme.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using Newtonsoft.Json;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Shows one in-app consultation (its AppConsultFragment in fl_details_container), titled with
    /// the service's name. The consultation travels as JSON in the intent.
    /// </summary>
    [Activity(Label = "Consultation Details", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, Theme = "@style/MyAppTheme")]
    public class AppConsultContainerActivity : BaseActivity
    {
        /// <summary>
        /// Public, and stays null when no consultation arrived.
        /// </summary>
        public AppConsultFragment mPage;

        public static void OpenActivity(Context pCtx, BIServiceConsultation pItem)
        {
            var intent = new Intent(pCtx, typeof(AppConsultContainerActivity));
            // Serialising a null item gives the text "null", which OnCreate checks for.
            intent.PutExtra("consult", JsonConvert.SerializeObject(pItem));
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.AppContainerLayout);

            var consultStr = Intent.GetStringExtra("consult");
            BIServiceConsultation consult = null;
            // Both a missing extra and a serialised null leave consult null. In that case no
            // fragment is added and the screen shows only its toolbar.
            if (!string.IsNullOrEmpty(consultStr) && consultStr != "null")
            {
                consult = JsonConvert.DeserializeObject<BIServiceConsultation>(consultStr);
            }

            if (consult != null)
            {
                mPage = new AppConsultFragment(consult);
                // Tagged "Consult" so the fragment can be found by tag.
                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fl_details_container, mPage, "Consult").Commit();
            }

            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            var tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvNavTitle);
            tvNavTitle.Type = LabelType.Subtitle;
            // Falls back to the generic consultation label when there is no item or no service.
            tvNavTitle.Text = consult?.Service != null ? consult.Service.ServiceName : AppLocalization.Labels.menu_consultation;
            FindViewById<ImageView>(Resource.Id.btnBack).Click += (s, e) => Finish();
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
        }
    }
}
