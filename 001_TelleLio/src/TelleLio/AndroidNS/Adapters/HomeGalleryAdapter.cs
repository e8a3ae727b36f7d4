/*
 * Supplies ViewPager pages for posts that are copied into a list at construction. InstantiateItem
 * inflates each page, fills it and adds it to the container. It returns the page view itself as
 * the page key, which IsViewFromObject and DestroyItem rely on.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;
using SharedCore.Domain;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// A home carousel of the latest posts (promos, photos, videos or blogs): each page shows the
    /// post's first picture and title; a tap opens the list of that kind of post.
    /// </summary>
    public class HomeGalleryAdapter : PagerAdapter
    {
        Activity mContext;
        /// <summary>
        /// Public and read by Count. After changing it, callers must call NotifyDataSetChanged so
        /// the pager sees the new count.
        /// </summary>
        public List<BIBasePost> mItems;

        public HomeGalleryAdapter(Activity pContext, IEnumerable<BIBasePost> pItems)
        {
            mContext = pContext;
            mItems = pItems.ToList();
        }

        public override int Count => mItems.Count;

        /// <summary>
        /// This works because InstantiateItem returns the inflated view as its key.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        // Pages are rebuilt on NotifyDataSetChanged, so pictures that arrive later are shown.
        public override int GetItemPosition(Java.Lang.Object @object) => PositionNone;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var post = mItems[position];
            var view = mContext.LayoutInflater.Inflate(Resource.Layout.item_home_gallery, container, false);

            // Takes the first resource that has data. With no Resources, or none loaded yet, the
            // image is cleared, and a later redraw can fill it in.
            var picture = post.Resources?.FirstOrDefault(r => r.FileData != null);
            view.FindViewById<ImageView>(Resource.Id.ivGalleryImage)
                .SetImageBitmap(picture == null ? null : BitmapFactory.DecodeByteArray(picture.FileData, 0, picture.FileData.Length));

            var tvTitle = view.FindViewById<ThemeTextView>(Resource.Id.tvGalleryTitle);
            tvTitle.Type = LabelType.SubtitleText;
            // Blog posts and any other post type fall back to LockDescription for the title.
            tvTitle.Text = post switch
            {
                BIPromo promo => promo.PromoTitle,
                BIPhoto photo => photo.PhotoTitle,
                BIVideo video => video.VideoTitle,
                _ => post.LockDescription
            };

            int page = post switch
            {
                BIPromo _ => NavigationHelper.PAGE_PROMOS,
                BIPhoto _ => NavigationHelper.PAGE_PHOTOS,
                BIVideo _ => NavigationHelper.PAGE_VIDEOS,
                _ => NavigationHelper.PAGE_BLOG
            };
            // Navigates only when the host is a HomeActivity. In any other host the tap does
            // nothing.
            view.Click += (s, e) => (mContext as HomeActivity)?.SetCurrentPage(page, null);

            container.AddView(view);
            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // The key is the page view itself, so it can be removed directly.
            container.RemoveView((View)@object);
        }
    }
}
