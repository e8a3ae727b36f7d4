using System;
using System.IO;
using Android.App;
using Android.Content;

namespace TelleLio.Tests
{
    /// <summary>
    /// A fresh private folder for the app under test, as the device program gives it. Android keeps Personal and
    /// LocalApplicationData in one files folder; here Personal is $HOME/Documents (when it exists), so
    /// XDG_DATA_HOME points there too. The database opens in the home of its first use.
    /// </summary>
    static class AppHome
    {
        public static void New(string root)
        {
            string home = Path.Combine(root, Guid.NewGuid().ToString("N"));
            string files = Path.Combine(home, "Documents");
            Directory.CreateDirectory(files);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", files);
            Xamarin.Auth.AccountStore.Folder = Path.Combine(home, "accounts");
        }

        /// <summary>Starts the app's Application on the Android stand-in with its folders under root, as the device program does.</summary>
        public static void StartApp(string root, Type resource, Type application)
        {
            New(root);
            AndroidHost.DataDir = Path.Combine(root, "data");
            AndroidHost.ResourceType = resource;
            AndroidHost.ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");
            AndroidHost.Start(AndroidHost.CreateApplication(application), typeof(Activity));
            AndroidHost.WaitForIdle();
        }

        /// <summary>A plain activity alone on the stack; the caller makes it the app's current activity.</summary>
        public static Activity StartBlankActivity()
        {
            var intent = new Intent(Application.Context, typeof(Activity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            Application.Context.StartActivity(intent);
            AndroidHost.WaitForIdle();
            return AndroidHost.CurrentActivity;
        }
    }
}
