using System;
using System.IO;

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
    }
}
