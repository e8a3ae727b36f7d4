/*
 * Shows a list of bitmaps as full-size pages in a ViewPager, opening at a chosen page. The
 * constructor stores the photos and the start position. OnCreate keeps the instance across
 * configuration changes. OnViewCreated then builds the pager from the stored photos.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Adapters;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class PreviewPhotosFragment : Android.Support.V4.App.Fragment
    {
        private int mShowPosition;
        public List<Bitmap> mPhotos = new List<Bitmap>();
        public PreviewPhotosFragment()
        {
        }
        /// <summary>
        /// pShowPosition defaults to 0, the first photo. The list is kept by reference, so later
        /// changes to the caller's list reach the fragment.
        /// </summary>
        public PreviewPhotosFragment(List<Bitmap> pPhotos, int pShowPosition = 0)
        {
            mPhotos = pPhotos;
            mShowPosition = pShowPosition;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Keep this instance, with its photos and position, across configuration changes.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_room_photos_view, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // With an empty list the pager is left without an adapter and shows nothing.
            if (mPhotos.Count > 0)
            {
                // The pager is looked up through the host Activity's views, not through the view
                // passed in.
                var vpRoomPreview = ((Activity)Activity).FindViewById<ViewPager>(Resource.Id.vpPreview);
                vpRoomPreview.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                vpRoomPreview.Adapter = new BitmapImageAdapter(Activity, mPhotos);
                // Passing false jumps to the page without a scroll animation. For example,
                // position 2 opens on the third photo.
                vpRoomPreview.SetCurrentItem(mShowPosition, false);
            }
        }
    }
}
