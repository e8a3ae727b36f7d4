/*
 * Pages a list of bitmaps in a ViewPager, one inflated gallery page per bitmap. InstantiateItem
 * adds the page to the container and returns the page view itself as its key. IsViewFromObject and
 * DestroyItem rely on that key being the page's root view, which they cast to LinearLayout.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace TelleLio.AndroidAdmin.Adapters
{
    public class BitmapImageAdapter : PagerAdapter
    {
        Activity mContext;

        LayoutInflater mInflater;

        List<Bitmap> mResourceBitmaps;

        public BitmapImageAdapter(Activity pContext, List<Bitmap> pResources)
        {
            mContext = pContext;
            mInflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
            mResourceBitmaps = pResources;
        }

        public override int Count => mResourceBitmaps.Count;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // A reference comparison; the cast fails if the page layout's root is not a
            // LinearLayout.
            return view == (LinearLayout)@object;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            Bitmap tBitmap = mResourceBitmaps[position];

            View tView = mInflater.Inflate(Resource.Layout.item_vp_gallery, container, false);

            ImageView ivImage = tView.FindViewById<ImageView>(Resource.Id.ivImage);

            // Clearing the image first leaves the page blank when the list entry is null.
            ivImage.SetImageBitmap(null);

            if (tBitmap != null)
            {
                ivImage.SetImageBitmap(tBitmap);
            }

            container.AddView(tView);

            return tView;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object view)
        {
            container.RemoveView((LinearLayout)view);
        }
    }
}
