/*
 * Lists promotion posts by filling in PostListFragment's hooks: the gallery type, the server post
 * type number, the title, the BIPost-to-BIPromo conversion and the PromosAdapter. The
 * parameterless constructor shows no toolbar.
 */
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Enums;

namespace TelleLio.AndroidNS.fragments
{
    public class PromosFragment : PostListFragment<BIPromo>
    {
        public PromosFragment() : this(false) { }

        public PromosFragment(bool pShowToolbar) : base(pShowToolbar) { }

        protected override PostTypeEnum GalleryType => PostTypeEnum.Promo;
        protected override int ServerPostType => 4;
        protected override string Title => BookItCore.AppLocalization.Labels.menu_promos;
        protected override BIPromo FromPost(BIPost pPost) => new BIPromo(pPost);
        protected override BaseAdapter CreateAdapter() => new PromosAdapter(mActivity, this, mItems, mRefreshControl);
    }
}
