using System.Collections.Generic;
using Android.App;
using Android.Graphics;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// The pictures of one post in its row's carousel; the row sizes the pager (height, width).
    /// </summary>
    public class MediaPagerAdapter : BitmapImageAdapter
    {
        public MediaPagerAdapter(Activity pContext, List<Bitmap> pBitmaps, string pTitle, int pHeight, int pWidth) : base(pContext, pBitmaps)
        {
        }
    }
}
