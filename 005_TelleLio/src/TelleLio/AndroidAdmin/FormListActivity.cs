/*
 * Shows the forms of one client. OpenActivity passes the client id and name as extras. OnCreate
 * reads them and sets up the toolbar with the forms label and a back button that finishes the
 * activity. OnResume places a FormsFragment for that client into the main container. An exception
 * while placing it is logged, reported to App Center and shown as an alert.
 */
using System;
using System.Collections.Generic;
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
    [Android.App.Activity(Label = "Form List", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, Theme = "@style/MyAppTheme")]
    public class FormListActivity : BaseActivity
    {
        ThemeTextView tvNavTitle;
        /// <summary>
        /// Defaults to 0 when the "clientId" extra is missing; the value is handed to FormsFragment
        /// unchanged.
        /// </summary>
        public long mClientId;
        /// <summary>
        /// May be null if the extra was not supplied; it is passed on to FormsFragment as is.
        /// </summary>
        public string mClientName;

        public static void OpenActivity(Context pCtx, long pClientId, string pClientName)
        {
            Intent intent = new Intent(pCtx, typeof(FormListActivity));
            intent.PutExtra("clientId", pClientId);
            intent.PutExtra("clientName", pClientName);
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);

            SetContentView(Resource.Layout.FormListLayout);
            ThemeHelper.ThemeSetting theme = BookItApp.Theme;
            mClientId = Intent.GetLongExtra("clientId", 0);
            mClientName = Intent.GetStringExtra("clientName");

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";

            tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvNavTitle);
            tvNavTitle.Type = LabelType.Subtitle;
            tvNavTitle.Text = Labels.form_forms;

            ImageView btnBack = FindViewById<ImageView>(Resource.Id.btnBack);
            btnBack.Clickable = true;
            btnBack.Enabled = true;
            // The back arrow in the custom toolbar ends this activity, returning to whatever
            // started it.
            btnBack.Click += (s, e) =>
            {
                Finish();
                return;
            };
            
            
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar, false);
        }

        /// <summary>
        /// Each resume builds a new FormsFragment and replaces the one in the container, so
        /// returning to this screen always shows a newly created fragment.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            
            try
            {
                FragmentManager mFragMgr = SupportFragmentManager;
                FragmentTransaction mTransaction = mFragMgr.BeginTransaction();
                mTransaction.Replace(Resource.Id.fl_main_container, new FormsFragment(mClientId, mClientName), "Main");
                // CommitAllowingStateLoss avoids the exception a plain Commit throws once state
                // has been saved; the transaction runs later, so the catch only sees errors from
                // creating and queuing it.
                mTransaction.CommitAllowingStateLoss();

            }
            catch (Exception pEx)
            {
                Console.WriteLine(pEx);
                Crashes.TrackError(pEx);
                this.Alert("Could not open list", "Please try again later or contact support@vendor.example if the issue persists.");
            }
        }

        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
