/*
 * Acts as the app's launcher screen. It initializes Xamarin.Forms, Firebase and App Center,
 * applies the theme background, checks for Google Play Services and creates the notification
 * channels. A thread-pool worker then loads the signed-in user's company and user data, posts
 * navigation to the UI thread and finally syncs local data in the background. Navigation goes to
 * HomeActivity, carrying any notification extras, when both the stored preference and LocalAuth
 * report a login, and to LoginActivity otherwise.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using Firebase;
using Firebase.Iid;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// NoHistory removes this activity from the back stack once the next activity starts, so back
    /// navigation never returns to the splash.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/MyTheme.Splash", NoHistory = true)]
    public class SplashActivity : Activity
    {
        internal static readonly int NOTIFICATION_ID = 100;
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.activity_splash);

            try
            {
                // Any exception from this setup, the theme work or the worker hand-off is caught
                // by the outer catch and sent to Crashes.TrackError rather than crashing the
                // launch.
                Xamarin.Forms.Forms.Init(this, null);
                FirebaseApp.InitializeApp(this);
                AppCenter.Start("APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

                // The same LocalAuth instance is read on the worker thread, inside the UI-thread
                // callback and again during the sync.
                var auth = new LocalAuth(this.PackageName);
                TelleLioApp.ShouldHoldNotications = true;

                // Set theme objects
                var themeObject = TelleLioApp.Theme;

                var linearLayout = FindViewById<LinearLayout>(Resource.Id.splashscreen_layout);
                // With a background image, the layout is made transparent so that the window's
                // background drawable shows through; otherwise the layout gets a solid theme
                // color.
                if (themeObject.HasLoginBackgroundImage)
                {
                    linearLayout.SetBackgroundColor(Color.Transparent);
                    var backgroundImageId = Resource.Drawable.TelleLioImage;
                    Window.SetBackgroundDrawable(Android.Support.V4.Content.ContextCompat.GetDrawable(this, backgroundImageId));
                }
                else
                {
                    linearLayout.SetBackgroundColor(themeObject.LoginBackgroundColor);
                }

                // The result is ignored, so OnCreate continues even when the check fails or the
                // method calls Finish.
                IsPlayServicesAvailable();
                CreateNotificationChannel();

                // Data loading runs off the UI thread; only starting the next activity is posted
                // back to it.
                System.Threading.ThreadPool.QueueUserWorkItem(async (state) =>
                {
                    var userIsLoggedIn = StaticPreferences.IsUserLoggedIn(this);
                    // Company and user data are loaded only when the preference flag, LocalAuth
                    // and positive user and company ids all indicate a signed-in user.
                    if (auth != null & userIsLoggedIn && auth.IsLoggedIn() && auth.UserId > 0 && auth.CompanyId > 0)
                    {
                        try
                        {
                            // Load company and user data
                            TelleLioApp.CurrentCompany = await DataHelper.GetCompany(auth);
                            // Both awaits finish before RunOnUiThread is queued, so HomeActivity
                            // starts after the current company and user are set, unless one of the
                            // calls threw.
                            TelleLioApp.CurrentUser = await DataHelper.GetLocalUserData(auth);
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                    }

                    RunOnUiThread(() =>
                    {
                        Intent intentActivity = new Intent(this, typeof(LoginActivity));

                        // This check does not require positive ids. For example, a login with
                        // UserId 0 still opens HomeActivity, but without loaded company or user
                        // data.
                        if (auth.IsLoggedIn() & userIsLoggedIn)
                        {
                            intentActivity = new Intent(this, typeof(HomeActivity));
                            // Firing Action if notification was initiated this Activity
                            if (Intent.Extras != null)
                            {
                                // Every extra on the launching intent, such as the payload of a
                                // tapped notification, is copied into a string dictionary.
                                var data = new Dictionary<string, string>();
                                foreach (string key in Intent.Extras.KeySet())
                                {
                                    // A null value is copied as null.
                                    data.Add(key, Intent.Extras.Get(key)?.ToString());
                                }

                                try
                                {
                                    // A missing notificationData extra gives null, so the copied
                                    // extras are passed on instead.
                                    var jsonString = Intent.GetStringExtra(NotificationHandlerKeys.notificationData) ?? JsonConvert.SerializeObject(SerializableKVP.ListFromDictionary(data));
                                    // Both extras are set together, so HomeActivity receives the
                                    // flag together with a JSON payload.
                                    intentActivity.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
                                    intentActivity.PutExtra(NotificationHandlerKeys.notificationData, jsonString);
                                }
                                catch (Exception ex)
                                {
                                    intentActivity.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
                                    // If building the key-value list or serializing it fails, the
                                    // plain dictionary is serialized instead.
                                    intentActivity.PutExtra(NotificationHandlerKeys.notificationData, JsonConvert.SerializeObject(data));
                                }
                            }
                        }

                        StartActivity(intentActivity);
                    });

                    // Re-checks the same login condition, so the sync runs only when the data load
                    // above was also attempted.
                    if (auth != null & userIsLoggedIn && auth.IsLoggedIn() && auth.UserId > 0 && auth.CompanyId > 0)
                    {
                        // Runs on the worker thread after the UI hand-off; nothing waits for it,
                        // so errors here are only reported.
                        try
                        {
                            await DataHelper.SyncLocalData(auth, true);
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                    }
                });

                var box = GetDrawable(Resource.Drawable.boxy);
                // SrcIn keeps the drawable's alpha but replaces its colors with white.
                box.SetColorFilter(new PorterDuffColorFilter(Color.White, PorterDuff.Mode.SrcIn));

                // Log token
                System.Console.WriteLine("Firebase InstanceID token: " + FirebaseInstanceId.Instance.Token);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Left empty so that the back button does nothing while the splash is showing.
        /// </summary>
        public override void OnBackPressed()
        {

        }

        /// <summary>
        /// Method to get if google play services is on device as required by Xamarin.Firebase.Messaging
        /// </summary>
        /// <returns></returns>
        public bool IsPlayServicesAvailable()
        {
            // Returns ConnectionResult.Success when Play Services is present and usable.
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                // Errors the user can resolve are only logged; the activity keeps running and the
                // method returns false.
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    System.Console.WriteLine("Google play ==== " + Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorString(resultCode));
                }
                else
                {
                    System.Console.WriteLine("Google play ==== This device is not supported");
                    // On a device that cannot be supported, the splash is closed. The remaining
                    // OnCreate steps still run after this method returns.
                    Finish();
                }
                return false;
            }
            else
            {
                System.Console.WriteLine("Google play ==== Google Play Services is available.");
                return true;
            }
        }

        /// <summary>
        /// Notification channels for oreos and above
        /// </summary>
        void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 upward, so older versions skip channel
            // setup.
            if ((int)Android.OS.Build.VERSION.SdkInt < 26)
            {
                return;
            }

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            // This runs on every launch. For a channel ID that already exists, Android keeps the
            // user's settings and only updates the name and description.
            NotificationChannel channelMisc = new NotificationChannel("MISC", "Misc. Notifications", NotificationImportance.High){
                Description = "Reminders, Loyalty, Package expiry, etc."
            };
            notificationManager.CreateNotificationChannel(channelMisc);

            NotificationChannel channelAppt = new NotificationChannel("APPT", "Appointment Notifications", NotificationImportance.High)
            {
                Description = "Notifications regarding appointments and appointment requests."
            };
            // Each channel ID (MISC, APPT, CONSULT, CHAT) is a separate entry that the user can
            // control in system settings, and all four are created with high importance.
            notificationManager.CreateNotificationChannel(channelAppt);

            NotificationChannel channelConsult = new NotificationChannel("CONSULT", "Consultation Notifications", NotificationImportance.High)
            {
                Description = "Notifications regarding in-app consultations."
            };
            notificationManager.CreateNotificationChannel(channelConsult);

            NotificationChannel channelChat = new NotificationChannel("CHAT", "Chat Notifications", NotificationImportance.High)
            {
                Description = "Notifications from chats within the app."
            };
            notificationManager.CreateNotificationChannel(channelChat);
        }
    }
}
