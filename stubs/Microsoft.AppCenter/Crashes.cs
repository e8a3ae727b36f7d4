// Stand-in for Microsoft.AppCenter.Crashes (package Microsoft.AppCenter.Crashes): errors go to standard error.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Console.Error.WriteLine("Crashes.TrackError: " + exception);
        }
    }
}
