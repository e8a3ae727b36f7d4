/*
 * Helpers for files picked through Android content Uris: one derives a file name from the Uri's
 * last path segment, and the other reads the whole content into a byte array.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using System;
using System.IO;
using Android.Net;
using Android.Widget;

namespace TelleLio.AndroidAdmin.Helpers
{
    public class FileHelper
    {
        /// <summary>
        /// Returns the text after the last '/' of the Uri's last path segment, the segment itself
        /// when it has no '/', or an empty string when it is null or empty. The segment is decoded,
        /// so an encoded one such as 'primary%3ADownload%2Fa.pdf' yields 'a.pdf'.
        /// </summary>
        public static string GetFileNameFromUri(global::Android.Net.Uri uri)
        {
            string fileName = "";
            string path = uri.LastPathSegment;
            if (path != null && path.Length > 0)
            {
                if (path.Contains("/"))
                {
                    var parts = path.Split('/');
                    fileName = parts[parts.Length - 1];
                }
                else
                {
                    fileName = path;
                }
            }
            else
            {
                fileName = "";
            }
            return fileName;
        }

        public static byte[] GetBytesForFileUri(global::Android.Content.Context ctx, global::Android.Net.Uri uri)
        {
            byte[] b = null;
            try
            {
                // Reads the entire content into memory. Any failure to open or read shows a short
                // toast and returns null.
                using (Stream stream = ctx.ContentResolver.OpenInputStream(uri))
                {
                    b = getBytes(stream);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                Toast.MakeText(ctx, "Failed to process file", ToastLength.Short).Show();
            }

            return b;
        }

        private static byte[] getBytes(Stream inputStream)
        {
            // Copies in 16 KB chunks until Read returns 0, so the content length need not be known
            // in advance.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int bytesRead;
                while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, bytesRead);
                }
                return ms.ToArray();
            }
        }
    }
}
