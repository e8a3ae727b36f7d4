/*
 * Registered, exported receiver for SMS_RECEIVED broadcasts. Its OnReceive takes no action, so
 * each received-message intent returns at once.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Telephony;

namespace TelleLio.AndroidAdmin.Services
{
    [BroadcastReceiver(Name = "com.selrario.android.BookIt.Services.BISmsService", Enabled = true, Exported = true), IntentFilter(new[] { "android.provider.Telephony.SMS_RECEIVED" })]
    public class BISmsService : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {

        }
    }
}
