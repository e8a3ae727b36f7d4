/*
 * Builds the rows of a promo list. Each row shows a title, a "new" label, description, promo code,
 * a link button and a swipeable pager of the promo's images, or a lock banner and purchase dialog
 * when the promo is locked and unpurchased. GetView stores the row in mView and its pager in the
 * pager field before calling LoadResources, which reads both, so those steps must stay in that
 * order. Decoded bitmaps are cached per post id in mResourceBitmaps, so each post's image bytes
 * are decoded once. Swipes in a row's pager switch off the SwipeRefreshLayout, and the pager's
 * idle state turns it back on.
 */
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Graphics;
using Android.Util;
using System;
using Android.Content;
using System.Linq;
using System.Collections.Generic;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using SharedCore.Domain;
using TelleLio.AndroidNS.fragments;
using BookItCore.AppLocalization;
using TelleLio.AndroidNS.Helpers;
using SharedCore.Helpers;
using TelleLio.AndroidNS.Subclasses;
using Android.Text;
using SharedCore.Enums;
using Android.Text.Style;
using TelleLio.AndroidNS.Listeners;
namespace TelleLio.AndroidNS.Adapters
{
    public class PromosAdapter : BaseAdapter<BIPromo>
    {
        private Activity mContext;
        /// <summary>
        /// Read live by Count, the indexer and GetView.
        /// </summary>
        public List<BIPromo> mItems;
        View mView;
        public int mCurrentPage;
        public bool mEndOfPosts;
        public bool mIsLoadingMore;
        ViewPager pager;
        SwipeRefreshLayout mRefreshControl;
        /// <summary>
        /// Keyed by post id. Entries are added in LoadResources and never removed here, so bitmaps
        /// stay cached until Dispose drops the dictionary.
        /// </summary>
        public Dictionary<long, List<Bitmap>> mResourceBitmaps;
        private PromosFragment mFragment;

        public PromosAdapter(Activity c, PromosFragment pFragment, List<BIPromo> promos, SwipeRefreshLayout pRefreshControl)
        {
            mItems = promos;
            mContext = c;
            mFragment = pFragment;
            mResourceBitmaps = new Dictionary<long, List<Bitmap>>();
            mRefreshControl = pRefreshControl;
        }

        public override BIPromo this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            BIPromo promo = mItems[position];
            View view = convertView;
            if (view == null)
            {
                // Inflated with no parent, so the layout file's root parameters aren't applied;
                // the pager area's size is set later in LoadResources.
                view = mContext.LayoutInflater.Inflate(Resource.Layout.cell_promo, null);
                // Handlers are attached only when a row is first inflated, so a recycled row never
                // gains a second pair. Any scroll of the pager disables pull-to-refresh.
                view.FindViewById<ViewPager>(Resource.Id.viewpager_media).ScrollChange += (sender, e) =>
                {
                    mRefreshControl.Enabled = false;
                };

                view.FindViewById<ViewPager>(Resource.Id.viewpager_media).PageScrollStateChanged += (sender, e) =>
                {
                    // ViewPager scroll state 0 is idle and 1 is dragging; the settling state, 2,
                    // leaves the refresh control as it is.
                    if (e.State == 0)
                    {
                        mRefreshControl.Enabled = true;
                    }
                    if (e.State == 1)
                    {
                        mRefreshControl.Enabled = false;
                    }
                };
            }
            view.FindViewById<ViewGroup>(Resource.Id.rlter).SetCustomFont(mContext);
            // Kept so LoadResources, which takes no view argument, works on the row being bound.
            mView = view;

            // A promo is flagged new when its PostDate is later than the last time the promo
            // gallery was seen. If the gallery was last seen at noon, a promo posted at 1 pm shows
            // the label and one posted at 11 am hides it.
            DateTime lastSeenDate = StaticPreferences.GetLastSeenForGallery(mContext, PostTypeEnum.Promo);
            // Locked content is hidden only when the promo is locked and not yet bought; a
            // purchased locked promo shows like an open one.
            bool isLocked = promo.IsLocked && !promo.IsPurchased;
            bool showNewFlag = false;
            if (lastSeenDate < promo.PostDate)
            {
                showNewFlag = true;
            }

            ThemeTextView newImage = view.FindViewById<ThemeTextView>(Resource.Id.imageview_new);
            newImage.Type = LabelType.SubtitleText;
            newImage.TextSize = 12;
            newImage.Visibility = showNewFlag ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<View>(Resource.Id.vPromoBannerHolder).Visibility = isLocked ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.ivBlurOverlay).Visibility = isLocked ? ViewStates.Visible : ViewStates.Gone;
            // Each bind sets a fresh listener, which replaces the one a recycled row had, so the
            // dialog always refers to the promo now bound.
            if (isLocked)
            {
                view.FindViewById<View>(Resource.Id.vPromoBannerHolder).Enabled = true;
                view.FindViewById<View>(Resource.Id.vPromoBannerHolder).Clickable = true;
                LocalOnClickListener onPromoBanner = new LocalOnClickListener();
                onPromoBanner.HandleOnClick = () => {
                    AlertDialog alert = new AlertDialog.Builder(mContext).Create();
                    alert.SetTitle(Messages.post_availableForPurchase);
                    // LockPrice is cast to decimal and formatted by StringFormatHelper.GetCurrency
                    // before it is placed in the message.
                    alert.SetMessage(String.Format(Messages.post_purchase_oneTimePrice,
                     StringFormatHelper.GetCurrency((decimal)promo.LockPrice)));
                    alert.SetButton(Labels.common_purchase, (c, ev) =>
                    {
                        // Without a fragment, the purchase button only closes the dialog.
                        if(mFragment != null)
                        PurchaseMediaActivity.OpenActivityForResult(mContext, mFragment, PurchaseMediaActivity.RESULT_PURCHASED, promo, promo.PromoTitle, promo.LockDescription);
                    });
                    // Cancel has an empty handler; the dialog button dismisses the dialog by
                    // itself.
                    alert.SetButton2(Labels.common_cancelBtn, (c, ev) => { });
                    alert.Show();
                };
                view.FindViewById<View>(Resource.Id.vPromoBannerHolder).SetOnClickListener(onPromoBanner);
            }

            ThemeTextView title = view.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            title.Text = promo.PromoTitle;
            title.Type = LabelType.SubtitleText;

            // mView is the same row as view here; the field is set so LoadResources can give it an
            // adapter.
            pager = mView.FindViewById<ViewPager>(Resource.Id.viewpager_media);
            TextView codeHolder = view.FindViewById<TextView>(Resource.Id.tvPromoCode);
            Button buttonOpenWebpage = view.FindViewById<Button>(Resource.Id.buttonOpenWebpage);
            buttonOpenWebpage.SetTextColor(BookItApp.Theme.ActionColor);
            // Both start hidden on every bind, because a recycled row may still show the last
            // promo's code or link.
            codeHolder.Visibility = ViewStates.Gone;
            buttonOpenWebpage.Visibility = ViewStates.Gone;

            if (isLocked)
            {
                // A locked promo shows its lock description in the content field instead of the
                // promo description, with no code or link.
                view.FindViewById<TextView>(Resource.Id.textview_contentPromo).Text = promo.LockDescription;
                view.FindViewById<TextView>(Resource.Id.textview_contentPromo).Visibility = ViewStates.Visible;
                codeHolder.Visibility = ViewStates.Gone;
                buttonOpenWebpage.Visibility = ViewStates.Gone;
            }
            else
            {
                // Removing before adding keeps exactly one subscription on a recycled button. A
                // method group makes an equal delegate, so -= finds the one added earlier.
                buttonOpenWebpage.Click -= TvPromoURL_Click;
                buttonOpenWebpage.Click += TvPromoURL_Click;
                TextView contentHolder = view.FindViewById<TextView>(Resource.Id.textview_contentPromo);
                contentHolder.Visibility = ViewStates.Gone;
                if (!string.IsNullOrWhiteSpace(promo.PromoDescription))
                {
                    contentHolder.Visibility = ViewStates.Visible;
                    contentHolder.Text = promo.PromoDescription;
                }

                // Cleared first so a promo without a code doesn't inherit the text of the one
                // shown before.
                codeHolder.TextFormatted = null;
                if (!string.IsNullOrWhiteSpace(promo.Code))
                {
                    codeHolder.Visibility = ViewStates.Visible;
                    SpannableStringBuilder finalText = new SpannableStringBuilder();
                    // The label is upper-cased and followed by ": ", then the code follows in the
                    // body font, both in black: a label "Code" and code SAVE10 give "CODE:
                    // SAVE10".
                    SpannableString codeGreyText = new SpannableString($"{Labels.push_promoCode.ToUpper()}: ");
                    codeGreyText.SetSpan(new ForegroundColorSpan(Color.Black), 0, codeGreyText.Length(), 0);
                    codeGreyText.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, codeGreyText.Length(), 0);
                    finalText.Append(codeGreyText);
                    SpannableString codeText = new SpannableString($"{promo.Code}");
                    codeText.SetSpan(new ForegroundColorSpan(Color.Black), 0, codeText.Length(), 0);
                    codeText.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0, codeText.Length(), 0);
                    finalText.Append(codeText);
                    codeHolder.TextFormatted = finalText;
                }

                buttonOpenWebpage.TextFormatted = null;
                if (!string.IsNullOrWhiteSpace(promo.PromoURL))
                {
                    buttonOpenWebpage.Visibility = ViewStates.Visible;
                    SpannableStringBuilder urlFinalText = new SpannableStringBuilder();

                    // The URL is shown as given. Because the click handler reads this
                    // displayed text, the opened link matches it exactly.
                    SpannableString urlText = new SpannableString($"{promo.PromoURL}");
                    urlText.SetSpan(new ForegroundColorSpan(Color.Black), 0, urlText.Length(), 0);
                    urlText.SetSpan(new UnderlineSpan(), 0, urlText.Length(), 0);
                    urlText.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, urlText.Length(), 0);
                    urlFinalText.Append(urlText);
                    buttonOpenWebpage.TextFormatted = urlFinalText;
                }
            }

            // Images load only when the first resource has bytes. Otherwise the pager is emptied
            // and its dots hidden, so a recycled row doesn't show the last promo's media.
            if (promo.Resources.Count > 0 && promo.Resources.First().FileData != null)
                LoadResources(promo.Resources, promo.PostId);
            else
            {
                pager.Adapter = null;
                view.FindViewById<TabLayout>(Resource.Id.tabDots).Visibility = ViewStates.Gone;
            }

            return view;
        }


        private void TvPromoURL_Click(object sender, EventArgs e)
        {
            // Uses the button's displayed text, which is the URL set in GetView.
            string URL = ((TextView)sender).Text;
            if (!URL.StartsWith("http://") && !URL.StartsWith("https://"))
            {
                URL = "http://" + URL;
            }
            // An ActionView intent lets the system pick an app that can show the link.
            Intent intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(URL));
            mContext.StartActivity(intent);
        }

        void LoadResources(List<BIPostResource> pResources, long pPostId)
        {

            // Returns early when GetView hasn't bound a row yet.
            if (mView == null)
                return;

            TabLayout tabLayout = mView.FindViewById<TabLayout>(Resource.Id.tabDots);
            tabLayout.SetDotControlDrawable(mContext);
            if (pResources.Count > 0)
            {
                TypedValue.ApplyDimension(ComplexUnitType.Dip, pResources.First().Height, mContext.Resources.DisplayMetrics);
                // The pager area spans the full screen width in pixels and uses the first
                // resource's Height as its pixel height.
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(mContext.Resources.DisplayMetrics.WidthPixels, pResources.First().Height);
                mView.FindViewById<RelativeLayout>(Resource.Id.viewpagerHolder).LayoutParameters = layoutParams;

                // A post already decoded reuses its cached bitmaps, so scrolling back to a row
                // doesn't decode again.
                if (mResourceBitmaps.ContainsKey(pPostId))
                {
                    pager.Adapter = new MediaPagerAdapter(mContext, mResourceBitmaps[pPostId], "", pResources.First().Height, mContext.Resources.DisplayMetrics.WidthPixels);
                }
                else
                {
                    List<Bitmap> temp = new List<Bitmap>();
                    foreach (BIPostResource objResource in pResources)
                    {
                        if (objResource.FileData != null)
                        {
                            try
                            {
                                // The target size is written into the options and passed to
                                // StaticHelper.CalculateInSampleSize together with the resource's
                                // own width and height. Its result becomes the subsampling factor,
                                // where 2 decodes at half the width and half the height.
                                Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();
                                options.OutHeight = pResources.First().Height;
                                options.OutWidth = mContext.Resources.DisplayMetrics.WidthPixels;
                                options.InSampleSize = StaticHelper.CalculateInSampleSize(options, objResource.Width, objResource.Height);
                                Bitmap bitmap = BitmapFactory.DecodeByteArray(objResource.FileData, 0, objResource.FileData.Length, options);
                                // RunOnUiThread runs the action at once when called on the UI
                                // thread and otherwise queues it. Whether temp is filled before
                                // the pager adapter is built therefore depends on the calling
                                // thread.
                                mContext.RunOnUiThread(() => {
                                    if (bitmap != null)
                                        temp.Add(bitmap);
                                });
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine(e);
                            }
                        }
                    }
                    // Reached only when the key is absent, so Add never meets a duplicate key; the
                    // list is cached even if some resources were skipped.
                    mResourceBitmaps.Add(pPostId, temp);
                    pager.Adapter = new MediaPagerAdapter(mContext, temp, "", pResources.First().Height, mContext.Resources.DisplayMetrics.WidthPixels);
                }
                // Links the dot tabs to the pager; the true argument lets them follow later
                // changes to the pager's adapter.
                tabLayout.SetupWithViewPager(pager, true);
            }

            // Dots show only for two or more resources. The count includes resources without
            // bytes, which weren't decoded.
            if (pResources.Count < 2)
            {
                tabLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                tabLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The base class is disposed first, then the references to the activity, items and bitmap
        /// cache are dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            mContext = null;
            mItems = null;
            mResourceBitmaps = null;
        }
    }
}
