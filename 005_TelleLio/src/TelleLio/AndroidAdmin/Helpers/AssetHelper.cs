/*
 * Reads a bundled asset, named by its path within the app's assets, into one string through the
 * context's asset manager.
 */
using Android.Content;
using Android.Content.Res;
using System.IO;

namespace TelleLio.AndroidAdmin.Helpers {
    public class AssetHelper {
        public static string ReadFile(string fileName, Context ctx) {
            string ret = "";
            
            // The using block disposes the reader, and with it the asset stream it wraps.
            using (StreamReader stream = new StreamReader(ctx.Assets.Open(fileName))) {
                ret = stream.ReadToEnd();
            }

            return ret;
        }
    }
}
