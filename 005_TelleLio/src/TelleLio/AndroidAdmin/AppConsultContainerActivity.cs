/*
 * Hosts one consultation in a details screen. OpenActivity serializes a BIServiceConsultation to
 * JSON in the intent, and OnCreate deserializes it, places an AppConsultFragment built from it
 * into the container and titles the toolbar with the service name. Without a usable consultation
 * the container stays empty and the title falls back to the generic consultation label. OnResume
 * passes the resume on to the fragment, so it only acts when OnCreate created one.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Models;
using TelleLio.NotificationModels.FormattedNotification.Models;
using Newtonsoft.Json;
using SharedCore.Domain;
using TelleLio.AndroidAdmin.Fragments;
using SharedCore.WebServices;
using static TelleLio.AndroidAdmin.Helpers.NotificationTapHandler;
using static SharedCore.Helpers.TimeFormat;
using Xamarin.Forms;
using BookItCore.AppLocalization;
using Microsoft.AppCenter.Crashes;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TelleLio.AndroidAdmin
{
    [Android.App.Activity(Label = "Consultation Details", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, Theme = "@style/MyAppTheme")]
    public class AppConsultContainerActivity : BaseActivity
    {
        /// <summary>
        /// Null until OnCreate finds a consultation; OnResume relies on its null-conditional call
        /// for that case.
        /// </summary>
        public AppConsultFragment mPage;

        /// <summary>
        /// The whole object travels as a JSON string extra under the key "consult", which OnCreate
        /// reads back under the same key.
        /// </summary>
        public static void OpenActivity(Context pCtx, BIServiceConsultation pItem)
        {
            Intent intent = new Intent(pCtx, typeof(AppConsultContainerActivity));
            intent.PutExtra("consult", JsonConvert.SerializeObject(pItem));
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);

            SetContentView(Resource.Layout.AppContainerLayout);

            string consultStr = Intent.GetStringExtra("consult");
            BIServiceConsultation consult = null;
            // JsonConvert.SerializeObject(null) yields the text "null", so a null item passed to
            // OpenActivity is treated like a missing extra instead of being deserialized.
            if (!string.IsNullOrEmpty(consultStr) && consultStr != "null")
            {
                consult = JsonConvert.DeserializeObject<BIServiceConsultation>(consultStr);
            }

            if (consult != null)
            {
                FragmentManager mFragMgr = SupportFragmentManager;
                FragmentTransaction mTransaction = mFragMgr.BeginTransaction();
                mPage = new AppConsultFragment(consult);

                // Replace with the tag "Consult" swaps out whatever the container holds; a plain
                // Commit is acceptable here because OnCreate runs before any state is saved.
                mTransaction.Replace(Resource.Id.fl_details_container, mPage, "Consult");
                mTransaction.Commit();
            }

            ThemeHelper.ThemeSetting theme = BookItApp.Theme;
            
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";

            ThemeTextView tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvNavTitle);
            tvNavTitle.Type = LabelType.Subtitle;
            tvNavTitle.Text = Labels.menu_consultation;
            // Service is read without a null check, so a consultation that arrives must carry its
            // service.
            if (consult != null)
            {
                tvNavTitle.Text = consult.Service.ServiceName;
            }

            ImageView btnBack = FindViewById<ImageView>(Resource.Id.btnBack);
            btnBack.Clickable = true;
            btnBack.Enabled = true;
            btnBack.Click += (s, e) =>
            {
                Finish();
                return;
            };
            
            
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            mPage?.OnResume();
        }
    }
}
