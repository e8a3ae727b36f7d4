/*
 * Turns the device's default Java locale into one of two Canadian culture names, and looks up an
 * Android string resource by its name at runtime. The two static methods are independent and hold
 * no state.
 */
using System;

using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Plugin.Connectivity;
using SharedCore.Models.Base;

using Android.Locations;
using Android.Support.V4.App;
using Java.Lang;
using Android.Support.V4.Content;
using Exception = System.Exception;
using SharedCore.Services;
using Android.Content;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Animation;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Java.Util;
using Android.Net;
using System.Text;
using System.Net.Http;
using Android.Support.V4.View.Accessibility;
using Android.Graphics.Drawables.Shapes;
using Java.IO;
using Android.Support.V4.Widget;

namespace SharedCore.Helpers
{
    public class LanguageHelper
    {
        public static string GetDeviceLanguage()
        {
            // Any language other than English or French falls back to this value; for example,
            // "es" returns "en-CA".
            string lang = "en-CA";
            // Only the language part is read, so the region is ignored: a "fr_FR" locale still
            // yields "fr-CA".
            string code = Java.Util.Locale.Default.Language;
            if (code.Equals("en"))
            {
                lang = "en-CA";
            }
            else if (code.Equals("fr"))
            {
                lang = "fr-CA";
            }
            return lang;
        }
        public static string GetStringShared(string code, object context)
        {
            string descr = "";

            // A null context returns the empty string; otherwise the cast below requires an
            // Activity and throws InvalidCastException for any other type.
            if (context != null)
            {
                var mainActivity = (Activity)context;
                // GetIdentifier returns 0 for a name not found in the app's package, and GetString
                // then throws Resources.NotFoundException.
                descr = mainActivity.Resources.GetString(mainActivity.Resources.GetIdentifier(code, "string", mainActivity.PackageName));
            }
            return descr;
        }
    }
}
