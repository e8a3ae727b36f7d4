/*
 * Lists blog posts through PostListFragment by supplying its gallery type, server post type, title
 * and adapter, keeping each server post unchanged. It also wires the tap that opens a post.
 */
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;
using SharedCore.Enums;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// The blog posts as rows; a tap opens the post (BlogInfoFragment, the post as JSON under "post").
    /// </summary>
    public class BlogFragment : PostListFragment<BIPost>
    {
        /// <summary>
        /// The parameterless constructor builds the list without a toolbar.
        /// </summary>
        public BlogFragment() : this(false) { }

        public BlogFragment(bool pShowToolbar) : base(pShowToolbar) { }

        protected override PostTypeEnum GalleryType => PostTypeEnum.Blog;
        protected override int ServerPostType => 3;
        protected override string Title => BookItCore.AppLocalization.Labels.menu_blog;
        protected override BIPost FromPost(BIPost pPost) => pPost;

        protected override BaseAdapter CreateAdapter()
        {
            // The tap handler is attached here because the base class calls CreateAdapter only
            // after mListView has been assigned.
            mListView.ItemClick += (s, e) =>
            {
                var bundle = new Bundle();
                bundle.PutString("post", JsonConvert.SerializeObject(mItems[e.Position]));
                // Inside HomeActivity the post opens as one of that activity's pages. Anywhere
                // else, this fragment's container is replaced by BlogInfoFragment and the change
                // goes on the back stack, so Back returns to the list.
                if (mActivity is HomeActivity home)
                {
                    home.SetCurrentPage(NavigationHelper.PAGE_BLOG_INFO, bundle);
                }
                else
                {
                    FragmentManager.BeginTransaction()
                        .Replace(Id, new BlogInfoFragment { Arguments = bundle })
                        .AddToBackStack("blogInfo")
                        .Commit();
                }
            };
            return new PostHistoryAdapter(mActivity, mItems);
        }
    }
}
