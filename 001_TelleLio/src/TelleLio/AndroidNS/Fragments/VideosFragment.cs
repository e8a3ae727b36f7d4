/*
 * Lists video posts by filling in PostListFragment's hooks: the gallery type, the server post type
 * number, the title, the BIPost-to-BIVideo conversion and the VideosAdapter. The parameterless
 * constructor shows no toolbar.
 */
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Enums;

namespace TelleLio.AndroidNS.fragments
{
    public class VideosFragment : PostListFragment<BIVideo>
    {
        public VideosFragment() : this(false) { }

        public VideosFragment(bool pShowToolbar) : base(pShowToolbar) { }

        protected override PostTypeEnum GalleryType => PostTypeEnum.Video;
        protected override int ServerPostType => 2;
        protected override string Title => BookItCore.AppLocalization.Labels.menu_videos;
        protected override BIVideo FromPost(BIPost pPost) => new BIVideo(pPost);
        protected override BaseAdapter CreateAdapter() => new VideosAdapter(mActivity, this, mItems, mRefreshControl);
    }
}
