// Stand-in for the Universal Image Loader binding (Com.Nostra13.Universalimageloader.Core): no image is fetched; the
// loader records the address each view was asked to show, for the device to read.
using System.Collections.Generic;
using Android.Widget;

namespace Com.Nostra13.Universalimageloader.Core
{
    public class ImageLoader
    {
        public static ImageLoader Instance { get; } = new ImageLoader();

        /// <summary>
        /// The last address given to each view.
        /// </summary>
        public Dictionary<ImageView, string> Displayed { get; } = new Dictionary<ImageView, string>();

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options)
        {
            Displayed[imageView] = uri;
        }
    }
}
