/*
 * Builds a multipart boundary from dashes followed by the current local time's ticks in
 * hexadecimal.
 */
using System.Net.Http;
using System;
using System.Net.Http.Headers;

namespace SharedCore.WebServices
{
    public class MultipartFormBuilder
    {
        public static string CreateFormDataBoundary()
            => "---------------------------" + DateTime.Now.Ticks.ToString("x");
    }
}
