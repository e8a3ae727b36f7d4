using Android.App;
using Android.Content;
using Java.Util;
using System;
using System.Text;

namespace SharedCore.Helpers
{
    /// <summary>
    /// Core language class for getting the language associated with the app
    /// and reading localized string resources.
    /// </summary>
    public class LanguageHelper
    {
        /// <summary>
        /// This method will return the device language or default language (en-CA).
        /// </summary>
        /// <returns>The language as a culture string ("en-CA" or "fr-CA")</returns>
        public static string GetDeviceLanguage()
        {
            string lang = "en-CA";
            // Locale.Default is the process default locale, read fresh on each call.
            Locale currentLang = Locale.Default;
            string language = currentLang.Language;

            // Only the language part of the locale is checked, so any English or French region
            // maps to the Canadian code, and every other language keeps the en-CA default.
            if (language.Equals("en"))
            {
                lang = "en-CA";
            }
            else if (language.Equals("fr"))
            {
                lang = "fr-CA";
            }
            return lang;
        }

        /// <summary>
        /// This method will return the value of a string resource looked up
        /// by its name through the given Activity.
        /// </summary>
        /// <param name="code">the String resource to acquire from strings.xml</param>
        /// <param name="context">the Activity to do this action from</param>
        /// <returns>The resource's text, or an empty string if no context is given</returns>
        public static string GetStringShared(string code, object context)
        {
            // The empty string is returned only when context is null.
            string response = "";

            if (context != null)
            {
                // The cast requires an Activity; any other non-null object throws
                // InvalidCastException rather than returning an empty string.
                Activity localContext = (Activity)context;

                // Resolve the resource ID by name within the app's package
                // and read the string through the Activity's resources.
                response = localContext.Resources.GetString(localContext.Resources.GetIdentifier(code, "string", localContext.PackageName));
            }
            return response;
        }
    }

}
