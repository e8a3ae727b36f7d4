/*
 * Reads a packaged asset file completely into one string through the context's AssetManager and
 * returns that text.
 */
using System.IO;
using Android.Content;
using Android.Graphics;
using TelleLio.AndroidNS.backend;
using SharedCore.Domain;
using SharedCore.WebServices;
using Xamarin.Auth;

namespace TelleLio.AndroidNS.Helpers
{
	public class AssetHelper
	{
        public static string ReadFile(string fileName, Context ctx)
        {
            string result = "";
            // The using block disposes the reader and the asset stream it wraps before the text is
            // returned.
            using (StreamReader sr = new StreamReader(ctx.Assets.Open(fileName)))
            {
                result = sr.ReadToEnd();
            }
            return result;
        }
    }
}
