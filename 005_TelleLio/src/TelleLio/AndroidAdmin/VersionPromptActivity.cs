/*
 * Shows a prompt to update the app, with a button that opens an update link through an ACTION_VIEW
 * intent. OpenActivity starts it in a cleared task and passes the link as an extra; OnCreate
 * styles the views and uses a fixed store address when no link was given. Each OnResume runs a
 * version check on a thread-pool thread and finishes the activity when the response reports
 * Success, so coming back to this screen can dismiss it.
 */
using System;
using System.Threading;
using Android.App;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.Models.Models;
using BookItCore.AppLocalization;
using SharedCore.AuthServices;
using SharedCore.Helpers;
using SharedCore.WebServices;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Activity VersionPromptActivity
    /// </summary>
    /// <seealso cref="BookIt.AndroidAdmin.BaseActivity" />
    [Activity(Label = "Version Update", Theme = "@style/MyAppTheme")]
    public class VersionPromptActivity : BaseActivity
    {
        public static void OpenActivity(Context pCtx, string pLink)
        {
            Intent intent = new Intent(pCtx, typeof(VersionPromptActivity));
            // NewTask together with ClearTask removes the activities already in the task, so Back
            // cannot return to them.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            intent.PutExtra("link", pLink);
            pCtx.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);

            // Set our view from the "main" layout resource
            this.SetContentView(Resource.Layout.layout_version);

            var link = Intent.Extras.GetString("link");

            var tvVersionTitle = FindViewById<ThemeTextView>(Resource.Id.layout_version_title_textview);
            var tvMessage = FindViewById<ThemeTextView>(Resource.Id.layout_version_message_textview);
            var btnUpdate = FindViewById<ThemeTextView>(Resource.Id.layout_version_update_textview);

            tvVersionTitle.Text = Labels.common_version_updateAvailable.ToUpper();
            tvVersionTitle.Type = LabelType.SubtitleText;
            tvMessage.Text = Messages.common_version_updatePrompt;

            btnUpdate.Text = BookItCore.AppLocalization.Labels.common_version_upgradeNow.ToUpper();
            btnUpdate.SetBackgroundColor(Android.Graphics.Color.White);
            GradientDrawable shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetStroke(1, Android.Graphics.Color.Black);
            btnUpdate.SetTextColor(Android.Graphics.Color.Black);
            btnUpdate.Background = shape;
            btnUpdate.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
            // The size is converted from 13dp to pixels and passed with the Px unit, so it is not
            // scaled a second time.
            btnUpdate.SetTextSize(ComplexUnitType.Px, StaticHelper.ConvertDpToPixels(13, this));
            btnUpdate.Clickable = true;
            btnUpdate.Enabled = true;

            if (string.IsNullOrWhiteSpace(link))
            {
                // A null, empty or whitespace link falls back to the fixed store address, so the
                // button always has a target.
                link = @"https://play.google.com/store/apps/details?id=com.selrario.lannenix.android";
            }

            if (!string.IsNullOrEmpty(link))
            {
                btnUpdate.Visibility = ViewStates.Visible;
                btnUpdate.Click += (s, e) =>
                {
                    if (!link.StartsWith("http://") && !link.StartsWith("https://"))
                    {
                        link = "http://" + link;
                    }
                    var intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse(link));
                    StartActivity(intent);
                };
            }
            else
            {
                btnUpdate.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            var auth = new LocalAuth(Android.App.Application.Context.PackageName);

            // DeviceType is filled in before the check when the stored value is empty.
            if (string.IsNullOrEmpty(auth.DeviceType))
            {
                auth.DeviceType = StaticHelper.GetDeviceType();
            }

            // The network check runs off the UI thread; Finish is posted back through
            // RunOnUiThread. A null or failed response leaves the prompt open until the next
            // resume.
            System.Threading.ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var webHandler = new WebHandler();
                var resp = await webHandler.CheckVersion(0, auth, false);

                RunOnUiThread(() =>
                {
                    if (resp != null && resp.Success)
                    {
                        Finish();
                    }
                });
            });

        }
    }
}
