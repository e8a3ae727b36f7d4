/*
 * Starts BIMessagingService after the device finishes booting. Intents with any other action are
 * ignored, and exceptions from starting the service are written to the console.
 */
using System;
using Android.App;
using Android.Content;

namespace TelleLio.AndroidAdmin.Services
{
    [BroadcastReceiver(Name = "com.selrario.android.BookIt.Services.BIServicesBootReceiver"), IntentFilter(new[]
    {
        "android.intent.action.BOOT_COMPLETED"
    })]

    public class BIServicesBootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // Rechecks the action because the receiver can be invoked with any intent sent to
                // it explicitly.
                if (Intent.ActionBootCompleted.Equals(intent.Action))
                {
                    var service = new Intent(context, typeof(BIMessagingService));
                    context.StartService(service);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}
