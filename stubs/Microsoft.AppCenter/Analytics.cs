// Stand-in for Microsoft.AppCenter.Analytics (package Microsoft.AppCenter.Analytics): events go to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        /// <summary>
        /// Events are only written to standard error here, unlike App Center, which queues them for
        /// upload to its service.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties)
        {
            var details = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Console.Error.WriteLine("Analytics.TrackEvent: " + name + details);
        }
    }
}
