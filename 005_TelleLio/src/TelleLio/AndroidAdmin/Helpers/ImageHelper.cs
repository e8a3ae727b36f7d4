/*
 * Converts images between Base64 strings and Android Bitmap or Drawable objects, and turns a
 * drawable resource into a Base64 JPEG string by decoding it and reusing the Bitmap encoder.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

using System.IO;

namespace TelleLio.AndroidAdmin.Helpers
{
    public class ImageHelper
    {
        public static Bitmap convert(string base64Str)
        {
            // Flag 0 is Base64.Default. BitmapFactory returns null when the bytes are not a
            // decodable image.
            byte[] decodedBytes = Base64.Decode(base64Str, 0);
            return BitmapFactory.DecodeByteArray(decodedBytes, 0, decodedBytes.Length);
        }

        public static Drawable convertToDrawable(string base64Str)
        {
            var decodedBytes = Base64.Decode(base64Str, 0);
            return new BitmapDrawable(BitmapFactory.DecodeByteArray(decodedBytes, 0, decodedBytes.Length));
        }

        public static string convert(Bitmap bitmap)
        {
            var myString = "";
            using (MemoryStream stream = new MemoryStream())
            {
                // Encoded as JPEG at quality 100, so any alpha channel is lost.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                myString = Base64.EncodeToString(stream.ToArray(), Base64Flags.Default);
            }

            return myString;
        }

        public static string GetDrawableBase64(int drawableId, Context c)
        {
            // The decoded Bitmap is disposed once its Base64 string has been produced.
            using (var drawable = BitmapFactory.DecodeResource(c.Resources, drawableId))
            {
                return convert(drawable);
            }
        }
    }
}
