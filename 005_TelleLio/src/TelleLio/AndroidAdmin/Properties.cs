/*
 * Static app settings: the Google sign-in URL scheme, client id and API key, the store listing
 * link, a disabled mode flag and a project id.
 */
namespace TelleLio.AndroidAdmin
{
    public static class Properties
    {
        /// <summary>
        /// These two are mutable static fields, unlike the const members below.
        /// </summary>
        public static string GoogleURLScheme = "com.googleusercontent.apps.GOOGLE_CLIENT_ID_PLACEHOLDER";
        public static string GoogleAuthClientId = "GOOGLE_CLIENT_ID_PLACEHOLDER.apps.googleusercontent.com";
        public const string GoogleAPIKey = "GOOGLE_API_KEY_PLACEHOLDER";
        public const string BusinessAndroidLink = "https://play.google.com/store/apps/details?id=com.selrario.lannenix.android";
        public const bool HasAnarchyMode = false;

        public const string AppCenterProjectId = "APPCENTER_PROJECT_ID_PLACEHOLDER";
    }
}
