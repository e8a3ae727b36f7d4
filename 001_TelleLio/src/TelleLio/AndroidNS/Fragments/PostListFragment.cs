/*
 * Base for the paged post screens. Subclasses supply the post type, title, a conversion from
 * BIPost and an adapter, and this class does the loading. OnCreateView builds the views and calls
 * CreateAdapter, and OnViewCreated loads page 0. Pull to refresh also reloads page 0, while the
 * scroll handler asks for the page after mCurrentPage. LoadPage puts each page into mItems on the
 * UI thread, then fetches the resources of each media post in turn, refreshing the rows as each
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// A paged list of one post type (server pages of published posts), with pull to refresh and
    /// the next page loaded when the last row shows. Media posts then get their resources
    /// (pictures) one post at a time. Opening the list marks the gallery as seen.
    /// </summary>
    public abstract class PostListFragment<TPost> : Android.Support.V4.App.Fragment where TPost : class
    {
        /// <summary>
        /// This status value is handed to GetMorePosts with every page request.
        /// </summary>
        const int PUBLISHED_POSTS = 2;

        /// <summary>
        /// Set in OnCreate, which runs before OnCreateView, so subclasses can use it inside
        /// CreateAdapter.
        /// </summary>
        protected Activity mActivity;
        protected List<TPost> mItems = new List<TPost>();
        protected ListView mListView;
        protected SwipeRefreshLayout mRefreshControl;
        BaseAdapter mAdapter;
        /// <summary>
        /// Index of the last page loaded. Scrolling asks for mCurrentPage + 1.
        /// </summary>
        int mCurrentPage;
        /// <summary>
        /// Set when a page comes back empty. Only a later load that returns posts clears it, such
        /// as a reload of page 0.
        /// </summary>
        bool mEndOfPosts;
        bool mIsLoadingMore;
        readonly bool mShowToolbar;

        protected PostListFragment(bool pShowToolbar)
        {
            mShowToolbar = pShowToolbar;
        }

        protected abstract PostTypeEnum GalleryType { get; }
        protected abstract int ServerPostType { get; }
        protected abstract string Title { get; }
        protected abstract TPost FromPost(BIPost pPost);
        protected abstract BaseAdapter CreateAdapter();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mActivity = Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_posts, container, false);

            var toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.Visibility = mShowToolbar ? ViewStates.Visible : ViewStates.Gone;
            var title = view.FindViewById<ThemeTextView>(Resource.Id.txtTitle);
            title.Type = LabelType.Subtitle;
            title.Text = Title;
            view.FindViewById<ImageView>(Resource.Id.btnBack).Click += delegate { mActivity.OnBackPressed(); };

            mRefreshControl = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlPosts);
            mRefreshControl.Refresh += delegate { LoadPage(0); };

            mListView = view.FindViewById<ListView>(Resource.Id.lvPosts);
            // CreateAdapter is called only after mListView and mRefreshControl are assigned,
            // because subclasses use both.
            mAdapter = CreateAdapter();
            mListView.Adapter = mAdapter;
            mListView.ScrollChange += delegate
            {
                // Example: with 40 posts loaded and a last visible position of 39, 39 + 1 >= 40,
                // so the next page is requested.
                if (mItems.Count > 0 && !mEndOfPosts && !mIsLoadingMore && mListView.LastVisiblePosition + 1 >= mItems.Count)
                {
                    LoadPage(mCurrentPage + 1);
                }
            };
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            LoadPage(0);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Runs on every pause, so leaving the list by any route updates the last-seen mark for
            // this gallery.
            StaticPreferences.SetLastSeenForGallery(mActivity, GalleryType);
        }

        /// <summary>
        /// A post bought on PurchaseMediaActivity is unlocked: the list is loaded again.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Any OK result, whatever the request code, reloads from page 0.
            if (resultCode == (int)Result.Ok)
            {
                LoadPage(0);
            }
        }

        async void LoadPage(int pPage)
        {
            // The flag is raised for refreshes as well as for further pages, so scrolling cannot
            // start another request while any load is running.
            mIsLoadingMore = true;
            mRefreshControl.Refreshing = true;
            // The screen width in pixels goes with the page request, and again with each post's
            // resource request.
            int width = StaticHelper.GetScreenWidthPx();

            var posts = await DataHelper.GetMorePosts(BookItApp.Auth, ServerPostType, pPage, width, PUBLISHED_POSTS);
            var items = posts.Select(FromPost).ToList();

            mActivity?.RunOnUiThread(() =>
            {
                // Page 0 replaces the list and any later page appends to it. For example, a
                // refresh after three pages drops them all and starts over.
                if (pPage == 0)
                {
                    mItems.Clear();
                }
                mItems.AddRange(items);
                mCurrentPage = pPage;
                // The end is marked by an empty page, not by a short one. Reaching the end
                // therefore costs one more request that returns nothing.
                mEndOfPosts = items.Count == 0;
                mIsLoadingMore = false;
                mRefreshControl.Refreshing = false;
                mAdapter.NotifyDataSetChanged();
                if (mItems.Count == 0)
                    mListView.ShowEmptyMessage(BookItCore.AppLocalization.Labels.common_unavailable);
                else
                    mListView.HideEmptyMessage();
            });

            // Resources are requested one post at a time, each awaited before the next, and only
            // items that are BIBasePost get them. Each result is set on its post on the UI thread,
            // and the rows refresh after each one.
            foreach (var post in items.OfType<BIBasePost>())
            {
                var resources = await DataHelper.GetPostResources(BookItApp.Auth, post.PostId, width);
                mActivity?.RunOnUiThread(() =>
                {
                    post.Resources = resources;
                    mAdapter.NotifyDataSetChanged();
                });
            }
        }
    }
}
