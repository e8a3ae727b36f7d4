/*
 * OnCreate only registers the notification channels. The routing happens in OnResume, which awaits
 * the locally stored company and user before it opens Home. NoHistory keeps the splash off the
 * back stack, and the ClearTask and NewTask flags make the chosen screen the root of a fresh task.
 * So back from Home or the login screen does not return here.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using SharedCore;
using SharedCore.Helpers;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// The launcher: creates the notification channels, then opens Home for a signed-in user
    /// (with the session read from the local store) or the landing/login screen otherwise. A
    /// notification tap that started the app is handed on to Home.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/MyTheme.Splash")]
    public class SplashScreen : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            CreateNotificationChannels();
        }

        /// <summary>
        /// Because this is async void, base.OnResume and the checks run at once, and StartActivity
        /// runs only after both local reads complete.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            var auth = BookItApp.Auth;
            Intent next;
            // The stored preference and the auth state must both say signed in. If either is
            // false, the user goes to the landing or login screen.
            if (StaticPreferences.IsUserLoggedIn(this) && auth.IsLoggedIn())
            {
                BookItApp.CurrentCompany = await DataHelper.GetLocalCompanyData(auth);
                BookItApp.CurrentUser = await DataHelper.GetLocalUserData(auth);
                DataHelper.SyncLocalData(auth, false);
                // The discarded task lets the chat hub connect in the background while Home opens.
                _ = Task.Run(BookItApp.ConnectToChatHub);
                next = new Intent(this, typeof(HomeActivity));
                // Only the notification flag and its data string are copied on. Other extras of
                // the launching intent are not passed to Home.
                if (Intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
                {
                    next.PutExtra(NotificationHandlerKeys.fireNotificationAction, true);
                    next.PutExtra(NotificationHandlerKeys.notificationData, Intent.GetStringExtra(NotificationHandlerKeys.notificationData));
                }
            }
            else
            {
                // Branded builds open the landing screen and other builds go straight to login.
                next = new Intent(this, SharedConfig.AppType == AppType.Branded ? typeof(LandingActivity) : typeof(LoginActivity));
            }
            next.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(next);
        }

        void CreateNotificationChannels()
        {
            // Three channels are created at high importance and the miscellaneous one at default.
            // Android keeps a channel's importance once it exists, so repeat launches do not reset
            // what the user changed.
            var manager = (NotificationManager)GetSystemService(NotificationService);
            manager.CreateNotificationChannel(new NotificationChannel(NotificationHelper.CHANNEL_APPTS, "Appointments", NotificationImportance.High));
            manager.CreateNotificationChannel(new NotificationChannel(NotificationHelper.CHANNEL_CONSULT, "Consultations", NotificationImportance.High));
            manager.CreateNotificationChannel(new NotificationChannel(NotificationHelper.CHANNEL_CHAT, "Messages", NotificationImportance.High));
            manager.CreateNotificationChannel(new NotificationChannel(NotificationHelper.CHANNEL_MISC, "Other", NotificationImportance.Default));
        }
    }
}
