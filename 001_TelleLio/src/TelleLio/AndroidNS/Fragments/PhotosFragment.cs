/*
 * Lists photo posts through PostListFragment. It supplies the photo gallery type and title, wraps
 * each server post in a BIPhoto, and shows the photos with PhotosAdapter, which also receives the
 * refresh control.
 */
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Enums;

namespace TelleLio.AndroidNS.fragments
{
    public class PhotosFragment : PostListFragment<BIPhoto>
    {
        public PhotosFragment() : this(false) { }

        public PhotosFragment(bool pShowToolbar) : base(pShowToolbar) { }

        protected override PostTypeEnum GalleryType => PostTypeEnum.Photo;
        protected override int ServerPostType => 1;
        protected override string Title => BookItCore.AppLocalization.Labels.menu_photos;
        protected override BIPhoto FromPost(BIPost pPost) => new BIPhoto(pPost);
        protected override BaseAdapter CreateAdapter() => new PhotosAdapter(mActivity, this, mItems, mRefreshControl);
    }
}
