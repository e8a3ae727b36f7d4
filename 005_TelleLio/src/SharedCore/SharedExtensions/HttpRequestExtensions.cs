/*
 * Stores a per-request timeout in the HttpRequestMessage property bag and reads it back. Any later
 * code holding the same request can recover the timeout that was set on it.
 */
using System;
using System.Net.Http;

namespace SharedCore.SharedExtensions
{
    public static class HttpRequestExtensions
    {
        static String TimeoutPropertyKey = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Passing null stores a null entry rather than removing the key, and GetTimeout then
            // returns null.
            request.Properties[TimeoutPropertyKey] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            object value;
            // A boxed nullable TimeSpan that has a value is a plain boxed TimeSpan, so it passes
            // this check. A missing key, a null value or any other type yields null.
            if (request.Properties.TryGetValue(TimeoutPropertyKey, out value) &&
                value is TimeSpan)
            {
                TimeSpan timeout = (TimeSpan)value;
                return timeout;
            }

            return null;
        }
    }
}
