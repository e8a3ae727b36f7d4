using System;
using Android.Graphics;

namespace TelleLio.AndroidNS.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Scales a bitmap to fit within the given size, keeping its proportions; a bitmap that
        /// already fits is returned as it is.
        /// </summary>
        public static Bitmap ScaleDownBitmap(Bitmap pBitmap, int pMaxWidth, int pMaxHeight)
        {
            float ratio = Math.Min((float)pMaxWidth / pBitmap.Width, (float)pMaxHeight / pBitmap.Height);
            if (ratio >= 1)
            {
                return pBitmap;
            }
            return Bitmap.CreateScaledBitmap(pBitmap, (int)Math.Round(ratio * pBitmap.Width), (int)Math.Round(ratio * pBitmap.Height), true);
        }
    }
}
