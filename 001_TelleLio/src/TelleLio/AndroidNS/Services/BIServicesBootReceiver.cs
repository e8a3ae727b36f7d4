/*
 * Starts BIMessagingService once the device has finished booting; any exception is printed and not
 * rethrown.
 */
using Android.App;
using Android.Content;
using TelleLio.AndroidNS.Services;

namespace TelleLio.AndroidNS.Services
{
    [BroadcastReceiver(Name = "com.selrario.android.BookIt.Services.BIServicesBootReceiver")]
    [IntentFilter(new[] { Android.Content.Intent.ActionBootCompleted })]
    public class BIServicesBootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // The action is checked so that only the boot-completed broadcast starts the
                // service.
                if (Android.Content.Intent.ActionBootCompleted.Equals(intent.Action))
                {
                    // An explicit intent naming the service type, so only that service is started.
                    Intent startServiceIntent = new Intent(context, typeof(BIMessagingService));
                    context.StartService(startServiceIntent);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}
