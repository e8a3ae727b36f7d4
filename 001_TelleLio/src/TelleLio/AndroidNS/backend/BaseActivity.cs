/*
 * Base activity that tracks the visible screen in BookItApp.CurrentActivity, which the messaging
 * service reads to decide whether to suppress notifications. Narrow screens are locked to
 * portrait. On the first resume, it handles any notification payload carried by the launching
 * intent. Subclasses must call RegisterSubclass, because OnResume copies the stored subclass into
 * CurrentActivity, and that value stays null if RegisterSubclass was never called.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Newtonsoft.Json;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS.backend
{
    [Activity(Label = "BaseActivity", Theme = "@style/MyAppTheme")]
    public class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// The derived activity passed to RegisterSubclass; it is reassigned to CurrentActivity on
        /// every resume.
        /// </summary>
        private Android.App.Activity Subclass;
        
        protected void CheckIntent()
        {
            // Only intents flagged with fireNotificationAction are handled. Their notificationData
            // extra holds a JSON list of SerializableKVP, which is converted to a dictionary for
            // NotificationHelper.
            if (Intent.Extras != null && Intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
            {
                try
                {
                    var kvps = JsonConvert.DeserializeObject<List<SerializableKVP>>(Intent.GetStringExtra(NotificationHandlerKeys.notificationData));
                    var notificationData = SerializableKVP.ToDictionary(kvps);
                    // Perform notification actions, if any
                    NotificationHelper.TryHandleNotification(this, notificationData);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Set after the first OnResume, so the launch intent is handled once per instance even
        /// though OnResume runs on every return.
        /// </summary>
        private bool BaseInitLoadDone;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the atLeastNormalScreenWidth resource is false, the screen is locked to
            // portrait.
            if (!Resources.GetBoolean(Resource.Boolean.atLeastNormalScreenWidth))
            {
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
        }

        protected void RegisterSubclass(Activity pActivity)
        {
            // Sets CurrentActivity right away, before the first OnResume runs.
            BookItApp.CurrentActivity = pActivity;
            Subclass = pActivity;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reassigned on every resume, so returning to this screen makes it current again after
            // another activity replaced it.
            BookItApp.CurrentActivity = Subclass;
            if (!BaseInitLoadDone)
            {
                CheckIntent();
                BaseInitLoadDone = true;
            }
        }

        /// <summary>
        /// Only forwards the permission result to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

    }
}
