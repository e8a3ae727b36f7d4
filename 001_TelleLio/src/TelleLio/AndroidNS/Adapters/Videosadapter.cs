/*
 * Binds a list of BIVideo posts to list rows. Each post gets one cell_media_item row with a title,
 * date, promo code, link, description and a swipeable image carousel. When a post is locked and
 * not bought, the row shows a lock overlay that offers a purchase dialog. Tapping the link or the
 * thumbnail goes through TapURl, which hands the address to another activity. Decoded carousel
 * bitmaps are cached per post id so later binds of the same post reuse them. GetView stores the
 * row it binds in mView and pager, and LoadResources reads those fields, so LoadResources has to
 * run right after its row is bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using SharedCore.Domain;
using Java.Lang;
using Android.Support.V4.View;
using TelleLio.AndroidNS.fragments;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Listeners;
using TelleLio.AndroidNS.Subclasses;
using TelleLioCore;
using SharedCore.Enums;
using SharedCore.Helpers;
using Android.Icu.Text;

namespace TelleLio.AndroidNS.Adapters
{
    public class VideosAdapter : BaseAdapter<BIVideo>
    {
        /// <summary>
        /// Activity used to inflate rows, build dialogs, start activities and post work to the UI
        /// thread.
        /// </summary>
        Activity mContext;
        /// <summary>
        /// The caller's list is stored by reference, and Count, the indexer and GetView all read it
        /// directly.
        /// </summary>
        public List<BIVideo> mItems;
        /// <summary>
        /// The row GetView bound most recently; LoadResources works on this row instead of taking
        /// it as a parameter.
        /// </summary>
        View mView;

        public int mCurrentPage;
        public bool mEndOfPosts;
        public bool mIsLoadingMore;

        /// <summary>
        /// Decoded carousel images keyed by PostId; an entry is added once per post and read again
        /// on every later bind of that post.
        /// </summary>
        public Dictionary<long, List<Bitmap>> mResourceBitmaps;
        private VideosFragment mFragment;
        /// <summary>
        /// Carousel of the row bound most recently; each GetView call overwrites it.
        /// </summary>
        private ViewPager pager;
        /// <summary>
        /// Pull-to-refresh control that is switched off while a carousel is being swiped, so
        /// horizontal drags are not taken as refresh gestures.
        /// </summary>
        private SwipeRefreshLayout mRefreshControl;

        public VideosAdapter(Activity c, VideosFragment pFragment, List<BIVideo> vids, SwipeRefreshLayout pRefreshControl)
        {
            mItems = vids;
            mContext = c;
            mFragment = pFragment;
            // The bitmap cache starts empty and fills as rows with resources are bound.
            mResourceBitmaps = new Dictionary<long, List<Bitmap>>();
            mRefreshControl = pRefreshControl;
        }

        public override BIVideo this[int position] => mItems[position];

        public override int Count => mItems.Count;

        public override long GetItemId(int position)
        {
            // The id is just the position, so it does not follow a post when the list changes
            // order.
            return position;
        }

        /// <summary>
        /// Listeners are attached only when a row is first inflated, so a recycled row does not
        /// collect duplicate handlers. Every other field is reset on each bind, because a recycled
        /// row may still show another post.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            BIVideo video = mItems[position];
            View view = convertView;

            if (view == null)
            {
                view = mContext.LayoutInflater.Inflate(Resource.Layout.cell_media_item, null);



                // Refresh is disabled as soon as the pager moves; it is turned back on only when
                // the scroll state returns to idle below.
                view.FindViewById<ViewPager>(Resource.Id.itemMediaPager).ScrollChange += (s, e) =>
                {
                    mRefreshControl.Enabled = false;
                };

                view.FindViewById<ViewPager>(Resource.Id.itemMediaPager).PageScrollStateChanged += (s, e) =>
                {
                    if (e.State == ViewPager.ScrollStateIdle)
                    {
                        mRefreshControl.Enabled = true;
                    }

                    if (e.State == ViewPager.ScrollStateDragging)
                    {
                        mRefreshControl.Enabled = false;
                    }
                };
            }

            mView = view;

            view.FindViewById<ViewGroup>(Resource.Id.parent).SetCustomFont(mContext);

            // Last time the user viewed the video gallery. A post dated after it gets the "new"
            // label, e.g. a post from a day after the last visit.
            DateTime lastView = StaticPreferences.GetLastSeenForGallery(mContext, PostTypeEnum.Video);

            // Locked posts that were already bought count as unprotected and show their full
            // content.
            bool isProtected = video.IsLocked && !video.IsPurchased;

            bool isNew = false;
            if(lastView < video.PostDate)
            {
                isNew = true;
            }

            ThemeTextView newLabel = view.FindViewById<ThemeTextView>(Resource.Id.itemMediaIsNew);
            newLabel.Type = LabelType.SubtitleText;
            newLabel.TextSize = 12f;
            newLabel.Visibility = isNew ? ViewStates.Visible : ViewStates.Gone;

            view.FindViewById<View>(Resource.Id.itemMediaProtectedView).Visibility = isProtected ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.itemMediaLocked).Visibility = isProtected ? ViewStates.Visible : ViewStates.Gone;

            if (isProtected)
            {
                view.FindViewById<View>(Resource.Id.itemMediaProtectedView).Enabled = true;
                view.FindViewById<View>(Resource.Id.itemMediaProtectedView).Clickable = true;

                // The handler is set again on every bind, so the dialog captures the video
                // currently shown in this row. LockPrice must have a value for a locked post,
                // because .Value is read when the dialog is built.
                view.FindViewById<View>(Resource.Id.itemMediaProtectedView).SetOnClickListener(new LocalOnClickListener
                {
                    HandleOnClick = () =>
                    {
                        AlertDialog alert = new AlertDialog.Builder(mContext).Create();
                        alert.SetTitle(AppLocalization.Messages.post_availableForPurchase);
                        alert.SetMessage(string.Format(AppLocalization.Messages.post_purchase_oneTimePrice, StringFormatHelper.GetCurrency(video.LockPrice.Value)));
                        alert.SetButton(AppLocalization.Labels.common_purchase, (c, ev) => 
                        {
                            // Opening for a result through the fragment lets the fragment receive
                            // RESULT_PURCHASED; without a fragment the purchase button does
                            // nothing.
                            if (mFragment != null)
                            {
                                PurchaseMediaActivity.OpenActivityForResult(mContext, mFragment, PurchaseMediaActivity.RESULT_PURCHASED, video, video.VideoTitle, video.LockDescription);
                            }
                        });
                        // The empty handler means Cancel only dismisses the dialog.
                        alert.SetButton2(AppLocalization.Labels.common_cancelBtn, (c, ev) => 
                        {
                        });

                        alert.Show();
                    }
                });
            }

            ThemeTextView videoTitle = view.FindViewById<ThemeTextView>(Resource.Id.itemMediaTitle);
            videoTitle.Text = video.VideoTitle;
            videoTitle.Type = LabelType.SubtitleText;

            // Month, day, then four-digit year, with two digits each for month and day, e.g. month
            // 3 and day 7 give 03/07.
            view.FindViewById<TextView>(Resource.Id.itemMediaDate).Text = video.PostDate.ToString("MM/dd/yyyy");

            TextView codeLabel = view.FindViewById<TextView>(Resource.Id.itemMediaCode);
            codeLabel.Text = video.Code;

            Button linkBtn = view.FindViewById<Button>(Resource.Id.itemMediaURLBtn);

            ImageView thumbnail = view.FindViewById<ImageView>(Resource.Id.itemMediaThumbnail);

            linkBtn.SetAllCaps(false);

            linkBtn.SetTextColor(TelleLioApp.Theme.ActionColor);

            // Same view as above, kept in a field for LoadResources.
            pager = mView.FindViewById<ViewPager>(Resource.Id.itemMediaPager);


            Button showMoreBtn = view.FindViewById<Button>(Resource.Id.itemMediaMoreInfoBtn);
            // The more-info button is disabled here and again in the locked branch, so it stays
            // inactive for every post.
            showMoreBtn.Enabled = false;
            showMoreBtn.Clickable = false;

            if (isProtected)
            {
                // A locked post shows its lock description in the description slot and hides its
                // code and link.
                view.FindViewById<TextView>(Resource.Id.itemMediaDescription).Text = video.LockDescription;
                view.FindViewById<TextView>(Resource.Id.itemMediaDescription).Visibility = ViewStates.Visible;


                codeLabel.Visibility = ViewStates.Gone;
                linkBtn.Visibility = ViewStates.Gone;

                showMoreBtn.Enabled = false;
                showMoreBtn.Clickable = false;
            }
            else
            {
                // Post Code
                codeLabel.TextFormatted = null;
                // TextFormatted is cleared first, so a recycled row does not keep the code of the
                // post it showed before.
                if (!string.IsNullOrWhiteSpace(video.Code))
                {
                    codeLabel.Visibility = ViewStates.Visible;

                    // Builds the uppercased label plus ": " in the subtitle font, followed by the
                    // code in the text font. For example, a label "Code" and code "ABC" display as
                    // "CODE: ABC".
                    Android.Text.SpannableStringBuilder SpanTxt = new Android.Text.SpannableStringBuilder();

                    Android.Text.SpannableString spannableString = new Android.Text.SpannableString(AppLocalization.Labels.push_promoCode.ToUpper() + ": ");
                    // ExclusiveExclusive keeps text inserted at either edge from taking on the
                    // span.
                    spannableString.SetSpan(new ForegroundColorSpan(Color.Black), 0, spannableString.Length(), Android.Text.SpanTypes.ExclusiveExclusive);

                    spannableString.SetSpan(new CustomTypefaceSpan(TelleLioApp.Theme.SubtitleFont), 0, spannableString.Length(), Android.Text.SpanTypes.ExclusiveExclusive);
                    SpanTxt.Append(spannableString);

                    Android.Text.SpannableString spannableString_2 = new Android.Text.SpannableString(video.Code);
                    spannableString_2.SetSpan(new ForegroundColorSpan(Color.Black), 0, spannableString_2.Length(), Android.Text.SpanTypes.ExclusiveExclusive);

                    spannableString_2.SetSpan(new CustomTypefaceSpan(TelleLioApp.Theme.TextFont), 0, spannableString_2.Length(), Android.Text.SpanTypes.ExclusiveExclusive);
                    SpanTxt.Append(spannableString_2);

                    codeLabel.TextFormatted = SpanTxt;
                }

                // Post URL Button
                linkBtn.TextFormatted = null;
                if (!string.IsNullOrWhiteSpace(video.Link))
                {
                    linkBtn.Visibility = ViewStates.Visible;

                    Android.Text.SpannableStringBuilder SpanTxt = new Android.Text.SpannableStringBuilder();

                    // The link is shown lowercased, underlined and in the subtitle font.
                    Android.Text.SpannableString spannableString = new Android.Text.SpannableString(video.Link.ToLower());
                    spannableString.SetSpan(new ForegroundColorSpan(Color.Black), 0, spannableString.Length(), Android.Text.SpanTypes.ExclusiveExclusive);

                    spannableString.SetSpan(new UnderlineSpan(), 0, spannableString.Length(), Android.Text.SpanTypes.ExclusiveExclusive);

                    spannableString.SetSpan(new CustomTypefaceSpan(TelleLioApp.Theme.SubtitleFont), 0, spannableString.Length(), Android.Text.SpanTypes.ExclusiveExclusive);
                    SpanTxt.Append(spannableString);

                    linkBtn.TextFormatted = SpanTxt;

                }
                // Attached even when Link is empty. A null Link makes StartsWith throw inside
                // TapURl, which is caught there and ends in the toast.
                linkBtn.SetOnClickListener(new LocalOnClickListener
                {
                    HandleOnClick = () =>
                    {
                        TapURl(video.Link);
                    }
                });


                //Post Video info
                TextView infoView = view.FindViewById<TextView>(Resource.Id.itemMediaDescription);
                infoView.Visibility = ViewStates.Gone;

                if (!string.IsNullOrWhiteSpace(video.VideoDescription))
                {
                    infoView.Visibility = ViewStates.Visible;
                    infoView.Text = video.VideoDescription;

                }

                thumbnail.Enabled = true;
                thumbnail.Clickable = true;
                // Tapping the thumbnail opens the post's VideoUrl, not its Link.
                thumbnail.SetOnClickListener(new LocalOnClickListener
                {
                    HandleOnClick = () =>
                    {
                        TapURl(video.VideoUrl);
                    }
                });
            }

            // The carousel is set up only when the first resource has bytes. Otherwise the pager
            // is Invisible rather than Gone, so it still takes up its space. With no resources at
            // all, the pager and dots are hidden.
            if (video.Resources.Count > 0)
            {
                // Only the first resource is checked; later resources without FileData are skipped
                // during decoding.
                if (video.Resources.First().FileData == null)
                {
                    pager.Visibility = ViewStates.Invisible;
                    view.FindViewById<TabLayout>(Resource.Id.itemMediaTabDots).Visibility = ViewStates.Gone;
                }
                else
                {
                    pager.Visibility = ViewStates.Visible;
                    // Relies on mView and pager having just been set for this row.
                    LoadResources(video.Resources, video.VideoUrl, video.PostId);
                }
            }
            else
            {
                pager.Visibility = ViewStates.Gone;
                view.FindViewById<TabLayout>(Resource.Id.itemMediaTabDots).Visibility = ViewStates.Gone;
            }
            return view;
        }

        private void TapURl(string url)
        {
            try
            {
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                {
                    url = "http://" + url;
                }
                var uri = Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView);
                intent.SetData(uri);
                mContext.StartActivity(intent);
            }
            catch(System.Exception)
            {
                mContext.ToastMessage("Cannot open link");
            }
        }

        /// <summary>
        /// Sizes the carousel to the first resource, fills the pager from the cache or from freshly
        /// decoded bytes, and shows the dots only when there is more than one resource.
        /// </summary>
        private void LoadResources(List<BIPostResource> pResources, string pVideoURL, long pPostId)
        {
            if (mView == null)
            {
                // Nothing is bound yet, so there is no row to fill.
                return;
            }

            TabLayout tabLayout = mView.FindViewById<TabLayout>(Resource.Id.itemMediaTabDots);
            tabLayout.SetDotControlDrawable(mContext);

            if (pResources.Count > 0)
            {
                TypedValue.ApplyDimension(ComplexUnitType.Dip, pResources.First().Height, mContext.Resources.DisplayMetrics);
                // Width is the full screen width in pixels and height is the first resource's
                // Height, used as a pixel count.
                LinearLayout.LayoutParams parms = new LinearLayout.LayoutParams(mContext.Resources.DisplayMetrics.WidthPixels, pResources.First().Height);

                mView.FindViewById<RelativeLayout>(Resource.Id.itemMediaPagerLayout).LayoutParameters = parms;

                if (mResourceBitmaps.ContainsKey(pPostId))
                {
                    // Cache hit: the stored bitmaps are reused and no bytes are decoded again.
                    pager.Adapter = new MediaPagerAdapter(mContext, mResourceBitmaps[pPostId], "", pResources.First().Height, mContext.Resources.DisplayMetrics.WidthPixels);
                }
                else
                {
                    List<Bitmap> temp = new List<Bitmap>();
                    foreach (var item in pResources)
                    {
                        if (item.FileData != null)
                        {
                            try
                            {
                                BitmapFactory.Options options = new BitmapFactory.Options();
                                // The sample size comes from StaticHelper.CalculateInSampleSize,
                                // using these targets together with the resource's own Width and
                                // Height.
                                options.OutHeight = pResources.First().Height;
                                options.OutWidth = mContext.Resources.DisplayMetrics.WidthPixels;
                                options.InSampleSize = StaticHelper.CalculateInSampleSize(options, item.Width, item.Height);

                                // DecodeByteArray returns null for bytes it cannot decode, hence
                                // the null check before adding.
                                Bitmap bitmap = BitmapFactory.DecodeByteArray(item.FileData, 0, item.FileData.Length, options);
                                // Bitmaps are added through RunOnUiThread into temp, the same list
                                // handed to the pager adapter and to the cache below.
                                mContext.RunOnUiThread(() =>
                                {
                                    if (bitmap != null)
                                    {
                                        temp.Add(bitmap);
                                    }
                                });
                            }
                            catch (System.Exception e)
                            {
                                // A resource that fails to decode is logged and skipped, so the
                                // other images still load.
                                System.Console.WriteLine(e);
                            }
                        }
                    }

                    // The list is cached even when nothing decoded, so later binds of this post do
                    // not try decoding again.
                    mResourceBitmaps.Add(pPostId, temp);
                    pager.Adapter = new MediaPagerAdapter(mContext, temp, "", pResources.First().Height, mContext.Resources.DisplayMetrics.WidthPixels);
                }

                // Links the dot tabs to the pager so there is one dot per page and the current
                // page is highlighted.
                tabLayout.SetupWithViewPager(pager, true);
            }

            // The count includes resources without FileData. For example, three resources with one
            // decodable still show the dots.
            if (pResources.Count < 2)
            {
                tabLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                tabLayout.Visibility = ViewStates.Visible;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base adapter is disposed first, then the references are dropped. After this,
            // Count and GetView fail because mItems is null.
            base.Dispose(disposing);

            mContext = null;
            mItems = null;
            mResourceBitmaps = null;
        }
    }
}
