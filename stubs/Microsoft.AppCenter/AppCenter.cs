// Stand-in for Microsoft.AppCenter (package Microsoft.AppCenter): starting the SDK only notes it in standard error.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.Error.WriteLine("AppCenter.Start: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}
