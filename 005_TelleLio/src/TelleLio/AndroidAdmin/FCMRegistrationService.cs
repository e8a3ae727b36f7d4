/*
 * Runs as an Android intent service that, for each handled intent, reads the current Firebase
 * instance ID token while holding a lock and stops early when the token is null or empty. Any
 * exception is caught and written to the debug log under the service tag.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Firebase.Iid;

namespace TelleLio.AndroidAdmin
{
    [Service]
    public class FCMRegistrationService : IntentService
    {
        /// <summary>
        /// Static, so every instance of the service shares this one lock and token reads never
        /// overlap.
        /// </summary>
        static object locker = new object();
        const string Tag = "FCMRegistrationService";

        protected override void OnHandleIntent(Android.Content.Intent intent)
        {
            try
            {
                lock (locker)
                {
                    var instanceID = FirebaseInstanceId.Instance;
                    var token = instanceID.Token;

                    if (string.IsNullOrEmpty(token))
                        return;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(Tag, ex.Message);
            }
        }
    }
}
