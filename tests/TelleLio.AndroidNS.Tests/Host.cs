using System;
using System.IO;
using System.Reflection;
using Android.App;
using SharedCore.AuthServices;
using SharedCore.Domain;
using TelleLio.AndroidNS;
using Xamarin.Auth;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// Starts the customer app's Application once on the Android stand-in, with its folders in a temp folder, as
    /// the device program does; each test takes a fresh home (cache files), account store and signed-in session.
    /// </summary>
    static class Host
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "tellelio-customer-tests-" + Guid.NewGuid().ToString("N"));

        static Host() => TelleLio.Tests.AppHome.StartApp(root, typeof(Resource), typeof(BookItApp));

        /// <summary>A fresh home (cache files, database) and account store.</summary>
        public static void NewHome() => TelleLio.Tests.AppHome.New(root);

        /// <summary>A fresh home and a signed-in client of a company that takes bookings and payments.</summary>
        public static void SignIn(long companyId = 1, long userId = 10)
        {
            NewHome();
            BookItApp.Auth = new LocalAuth((Account)null) { CompanyId = companyId, UserId = userId };
            BookItApp.CurrentCompany = new APPCompany { CompanyId = companyId, AllowClientBooking = true, IsPaymentEnabled = true };
            BookItApp.CurrentUser = new APPUser { UserId = userId, CompanyId = companyId };
        }

        /// <summary>A plain activity alone on the stack, made the app's current activity.</summary>
        public static Activity StartBlankActivity() => BookItApp.CurrentActivity = TelleLio.Tests.AppHome.StartBlankActivity();

        /// <summary>Calls a rule the app keeps private (a method) or reads/sets a private field.</summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
