using System;
using System.IO;
using Android.App;
using TelleLio.AndroidAdmin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// Starts the admin app's Application once on the Android stand-in, with its folders in a temp folder, as the
    /// device program does; each test takes a fresh home (cache files) and account store.
    /// </summary>
    static class Host
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "tellelio-admin-tests-" + Guid.NewGuid().ToString("N"));

        static Host() => TelleLio.Tests.AppHome.StartApp(root, typeof(Resource), typeof(BookItApp));

        public static string PackageName => Application.Context.PackageName;

        /// <summary>A fresh home (cache files, database) and account store.</summary>
        public static void NewHome() => TelleLio.Tests.AppHome.New(root);

        /// <summary>A plain activity alone on the stack, made the app's current activity.</summary>
        public static void StartBlankActivity() => BookItApp.CurrentActivity = TelleLio.Tests.AppHome.StartBlankActivity();
    }
}
